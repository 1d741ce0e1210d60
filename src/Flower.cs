/*
 * Plays a one-shot bloom: setting play restarts animationClip on every part and turns particle
 * emission on, once only. Meanwhile the flower's material colour eases each frame toward the
 * colour chosen by SetColor.
 */
using UnityEngine;

public class Flower : MonoBehaviour {

	public AnimationClip animationClip;
	public GameObject[] parts;
	public bool play;
	public ParticleSystem particles;
	private Material material;
    public GameObject flower;

	public Color[] colors = new Color[4];
	private Color color = Color.white;
	private bool played;

	// Use this for initialization
	void Start () {
		material = flower.renderer.material;
		flower.renderer.material = material;

		particles.enableEmission = false;

		for (int i=0; i<parts.Length; i++)
		{
			// Each part gets a speed of 0.5–0.9 (int Random.Range excludes 10), so parts open out
			// of step.
			parts[i].animation[animationClip.name].speed = (Random.Range(5,10)*0.1f);
		}	
	}
	
	// Update is called once per frame
	void Update () {
		if(play && !played)
		{
				play = !play;
			for (int i=0; i<parts.Length; i++)
			{
				parts[i].animation.Stop ();
				parts[i].animation.Play (animationClip.name);
				particles.enableEmission = true;
				played = true;
			}
		}
		material.color = Color.Lerp(material.color, color, Time.deltaTime);
	}

	public void SetColor(int ID) {
		// Once the bloom has played, the target colour is locked.
		if (!played)
			color = colors[ID];
	}
}
