/*
 * A horizontally paged carousel of minigame items built on a UI grid. AddItem instantiates each
 * item from a prefab, gives it its own material and label, appends it to itemList and relays out
 * the grid. When a drag ends, DragFinished reads the panel's x offset and works out a page index,
 * using pages 816 units apart and a 250-unit threshold, then enables the spring panel to snap
 * there. Update eases the focused item toward full scale and every other item toward 0.8. Awake
 * must run before DragFinished or ResetPosition, because it fetches the spring panel and hooks the
 * drag callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ULorraTixSlider : UIGrid
{
	public UIDraggablePanel draggablePanel;

	public GameObject gridItem;

	public Shader shader;

	public SpringPanel springPanel;

	public ULorraTixSliderItem tempItem;

	public bool hideText;

	private int current;

	public List<ULorraTixSliderItem> itemList = new List<ULorraTixSliderItem>();

	public int Current
	{
		get
		{
			return this.current;
		}
		set
		{
			this.current = value;
		}
	}

	public void AddItem(Minigame type, Texture2D texture, string name, bool isChecked)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(this.gridItem) as GameObject;
		ULorraTixSliderItem component = gameObject.GetComponent<ULorraTixSliderItem>();
		// A new material per item lets each one show its own texture.
		Material material = new Material(this.shader);
		material.mainTexture = texture;
		material.SetColor("_EmisColor", new Color(1f, 1f, 1f, 1f));
		component.transform.parent = base.transform;
		component.Type = type;
		component.texture.material = material;
		component.draggablePanel = this.draggablePanel;
		component.transform.localScale = Vector3.one;
		component.label.text = name;
		if (this.hideText)
		{
			component.label.gameObject.SetActive(false);
		}
		else
		{
			component.label.gameObject.SetActive(true);
		}
		component.checkbox.isChecked = isChecked;
		this.itemList.Add(component);
		// The first item added becomes the focused one; until then Update does nothing.
		if (this.tempItem == null)
		{
			this.tempItem = component;
		}
		this.Reposition();
	}

	/// <summary>
	/// Sets each checkbox's visibility and checked state to the same value, so hiding the
	/// checkboxes also unchecks them.
	/// </summary>
	public void UseCheckBoxes(bool val)
	{
		using (List<ULorraTixSliderItem>.Enumerator enumerator = this.itemList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ULorraTixSliderItem current = enumerator.Current;
				if (current.checkbox.gameObject.activeSelf != val)
				{
					current.checkbox.gameObject.SetActive(val);
				}
				if (current.checkbox.isChecked != val)
				{
					current.checkbox.isChecked = val;
				}
			}
		}
	}

	public void Clear()
	{
		if (this.itemList.Count > 0)
		{
			using (List<ULorraTixSliderItem>.Enumerator enumerator = this.itemList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ULorraTixSliderItem current = enumerator.Current;
					// DestroyImmediate removes the items now, so Reposition below no longer lays
					// them out.
					UnityEngine.Object.DestroyImmediate(current.gameObject);
				}
			}
			this.itemList.Clear();
			this.Reposition();
			this.draggablePanel.ResetPosition();
		}
	}

	public void ResetPosition()
	{
		// Page i sits at x = -816 * i; for example Current 2 gives a target of -1632. Current must
		// be a valid index into itemList.
		this.springPanel.target = new Vector3(-816 * this.current, 0f, 0f);
		this.springPanel.enabled = true;
		this.tempItem = this.itemList[this.Current];
		this.DragFinished();
	}

	private void Awake()
	{
		// Overwrites any inspector value with the spring panel on the draggable panel.
		this.springPanel = this.draggablePanel.GetComponent<SpringPanel>();
		this.draggablePanel.onDragFinished = new UIDraggablePanel.OnDragFinished(this.DragFinished);
	}

	private void Update()
	{
		if (this.tempItem == null)
		{
			return;
		}
		using (List<ULorraTixSliderItem>.Enumerator enumerator = this.itemList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ULorraTixSliderItem current = enumerator.Current;
				if (current != this.tempItem)
				{
					// Scaling the blend by deltaTime * 10 makes the easing speed independent of
					// frame rate.
					current.transform.localScale = Vector3.Lerp(current.transform.localScale, new Vector3(0.8f, 0.8f, 0.8f), Time.deltaTime * 10f);
				}
				else
				{
					this.tempItem.transform.localScale = Vector3.Lerp(this.tempItem.transform.localScale, new Vector3(1f, 1f, 1f), Time.deltaTime * 10f);
				}
			}
		}
	}

	public void DragFinished()
	{
		if (this.itemList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < this.itemList.Count; i++)
		{
			float x = this.draggablePanel.transform.localPosition.x;
			// A drag more than 250 units past the first page snaps back to index 0.
			if (x > 250f)
			{
				this.current = 0;
				this.tempItem = this.itemList[0];
				this.springPanel.target = new Vector3(0f, 0f, 0f);
				this.springPanel.enabled = true;
			}
			else if (Mathf.Abs(x) - Mathf.Abs((float)(816 * (this.itemList.Count - 1))) > 250f)
			{
				// Past the last page by more than 250: with 3 items the last page is at -1632, so
				// x = -1900 clamps to index 2.
				this.current = this.itemList.Count - 1;
				this.tempItem = this.itemList[this.itemList.Count - 1];
				this.springPanel.target = new Vector3(-816 * this.current, 0f, 0f);
				this.springPanel.enabled = true;
			}
			else
			{
				// Moved back toward a lower page by more than 250: Current 2 with x = -1300 is 332
				// short, so floor(1300 / 816) gives index 1.
				if (Mathf.Abs(x) < 816 * this.current && 816 * this.current - Mathf.Abs(x) > 250f)
				{
					this.current = (int)Mathf.Floor(Mathf.Abs(x / 816f));
					this.tempItem = this.itemList[this.current];
					this.springPanel.target = new Vector3(-816 * this.current, 0f, 0f);
					this.springPanel.enabled = true;
					return;
				}
				if (Mathf.Abs(x) > 816 * this.current && Mathf.Abs(x) - 816 * this.current > 250f)
				{
					// Moved forward by more than 250: Current 0 with x = -300 gives ceil(0.37) =
					// 1, clamped to the last index.
					this.current = (int)Mathf.Ceil(Mathf.Abs(x / 816f));
					if (this.current > this.itemList.Count - 1f)
					{
						this.current = this.itemList.Count - 1;
					}
					this.tempItem = this.itemList[this.current];
					this.springPanel.target = new Vector3(-816 * this.current, 0f, 0f);
					this.springPanel.enabled = true;
					return;
				}
				// Within 250 units of the current page, the panel springs back to that same page.
				if (Mathf.Abs(x) < 816 * this.current && 816 * this.current - Mathf.Abs(x) < 250f)
				{
					this.tempItem = this.itemList[this.current];
					this.springPanel.target = new Vector3(-816 * this.current, 0f, 0f);
					this.springPanel.enabled = true;
				}
				else if (Mathf.Abs(x) > 816 * this.current && Mathf.Abs(x) - 816 * this.current < 250f)
				{
					this.tempItem = this.itemList[this.current];
					this.springPanel.target = new Vector3(-816 * this.current, 0f, 0f);
					this.springPanel.enabled = true;
				}
			}
		}
	}
}
