/*
 * Gives a UI button press feedback by adding an EventTrigger at Start. On pointer down it shrinks
 * the button to 90% of its starting scale, and on pointer up it restores that scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonScr : MonoBehaviour
{
    Vector3 StartScale;
    
    void Start()
    {
        StartScale = transform.localScale;
        EventTrigger eventTrigger = gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry onPointerDown = new EventTrigger.Entry();
        onPointerDown.eventID = EventTriggerType.PointerDown;
        onPointerDown.callback.AddListener((data) => { PressButton(); });
        eventTrigger.triggers.Add(onPointerDown);

        EventTrigger.Entry onPointerUp = new EventTrigger.Entry();
        onPointerUp.eventID = EventTriggerType.PointerUp;
        onPointerUp.callback.AddListener((data) => { ReleaseButton(); });
        eventTrigger.triggers.Add(onPointerUp);
    }

    public void PressButton()
    {
        if (GetComponent<Button>().interactable)
        {
            // Only interactable buttons shrink. Release always restores the scale, so a disabled
            // button cannot get stuck small.
            transform.localScale = StartScale * 0.9f;
        }
    }
    public void ReleaseButton()
    {
        transform.localScale = StartScale;
    }
}
