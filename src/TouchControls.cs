/*
 * Tracks whether a pointer is on this UI element and exposes that as the public pressed flag. A
 * press or enter sets the flag and an exit or release clears it. Each frame the element is scaled
 * to 1.2 while pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TouchControls : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{

    public bool pressed;
    private void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
        if (pressed)
        {
            transform.localScale = Vector3.one * 1.2f;
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }


    public void OnPointerDown(PointerEventData data)
    {
        pressed = true;
    }

    public void OnPointerEnter(PointerEventData data)
    {
        // Entering counts as a press, so sliding a finger onto the button activates it without a
        // new touch.
        pressed = true;
    }

    public void OnPointerExit(PointerEventData data)
    {
        pressed = false;
    }

    public void OnPointerUp(PointerEventData data)
    {
        pressed = false;
    }
}
