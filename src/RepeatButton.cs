/*
 * Turns touches on this object's collider into messages sent to a control object, using its own
 * name and ID. Each frame, CheckLeftMouseKey raycasts every touch from the GUI camera and sends
 * OnPress+name while a finger rests on it, OnUp+name when a finger that began on it slides off,
 * and OnButtonUp+name when a touch ends over it. An object named PadOne, for example, reaches
 * OnPressPadOne and OnButtonUpPadOne. Receivers are optional.
 */
using UnityEngine;


public class RepeatButton : MonoBehaviour
{
    public int ID;
    
    GameObject Control;
    Camera MyCamera;

    bool Touched = false;


    void Start()
    {
        // The object tagged PlayerControl receives the messages; without one, the map config's
        // object is used.
        Control = GameObject.FindGameObjectWithTag("PlayerControl");
        if (Control == null)
        {
            Control = GameManager.Instance.mapConfig.gameObject;
        }
        MyCamera = GameManager.GetGuiCamera();
    }

    void CheckLeftMouseKey()
    {
        if (IsClickedOnButton())
        {
            // Touched is set only by a touch that begins on the button, so a finger sliding onto
            // it sends OnPress but no later OnUp.
            Touched = true;
        }

        // The end of a touch is checked first, so that frame sends only OnButtonUp and no OnPress.
        if (IsRelisedButton())
        {
            Touched = false;
            OnReleaseAsButton();
            return;
        }

        // another touch or still button pressed
        if (IsOverButton())
        {
             OnLongPress();
        }
        else
        {
            // OnUp is sent once, when a finger that started on the button slides off.
            if (Touched) OnRelease();
            Touched = false;
        }
    }

    bool IsRelisedButton()
    {
        foreach (Touch tap in Input.touches)
        {
            if (tap.phase == TouchPhase.Ended || tap.phase == TouchPhase.Canceled)
            {
                if (IsFingerOver(tap.position))
                {
                    return true;
                }
            }
        }
        return false;
    }

    bool IsClickedOnButton()
    {
        foreach (Touch tap in Input.touches)
        {
            if (tap.phase == TouchPhase.Began)
            {
                if (IsFingerOver(tap.position))
                {
                    return true;
                }
            }
        }
        return false;
    }

    void Update()
    {
        CheckLeftMouseKey();
    }

    bool IsOverButton()
    {
        foreach (Touch tap in Input.touches)
        {
            if (tap.phase == TouchPhase.Began || tap.phase == TouchPhase.Moved || tap.phase == TouchPhase.Stationary)
            {
                if (IsFingerOver(tap.position))
                {
                    return true;
                }
            }
        }
        return false;
    }

    bool IsFingerOver(Vector3 position)
    {
        RaycastHit hit;
        Ray ray = MyCamera.ScreenPointToRay(position);
        Debug.DrawRay(MyCamera.transform.position, ray.direction);
        if (Physics.Raycast(ray, out hit))
        {
            // Only the nearest hit counts, so any collider in front of the button blocks it.
            return ReferenceEquals(hit.collider.gameObject, gameObject);
        }
        return false;
    }

    void OnLongPress()
    {
        if (Control && enabled)
        {
            Control.SendMessage("OnPress" + name, ID, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnRelease()
    {
        Control.SendMessage("OnUp" + name, ID, SendMessageOptions.DontRequireReceiver);
    }

    void OnReleaseAsButton()
    {
        Control.SendMessage("OnButtonUp" + name, ID, SendMessageOptions.DontRequireReceiver);
    }
    void OnHover(bool isPressed)
    {
        if (Control && enabled)
        {
            if (isPressed)
                Control.SendMessage("OnHover" + name, ID, SendMessageOptions.DontRequireReceiver);
            else
            {
                Control.SendMessage("OnHoverUp" + name, ID, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
