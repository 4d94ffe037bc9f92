/*
 * On a pointer press over a UI element, restarts the ripple object and places its circle where the
 * press happened. Nothing plays if an attached Button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RippleEffect : MonoBehaviour, IPointerDownHandler
{
    private Button _button;
    private RectTransform _clickArea;

    public RectTransform MovingCircle;
    public GameObject RippleEffectRoot;

    public void Awake()
    {
        RippleEffectRoot.SetActive(false);
        _button = GetComponent<Button>();
        _clickArea = (RectTransform)transform;
    }

    private void OnButtonClick()
    {
        Vector2 localCursor;
        // Uses the current mouse position with a null camera, not the event's position. A point
        // outside the element skips the ripple.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_clickArea, Input.mousePosition, null, out localCursor))
        {
            return;
        }

        // Turning the object off and on again makes its components run their enable step again,
        // even if the ripple was still showing.
        RippleEffectRoot.SetActive(false);
        RippleEffectRoot.SetActive(true);

        // Set position
        var parent = MovingCircle.parent;
        // Reparenting for a moment lets the point in _clickArea's local space be assigned
        // directly. SetParent keeps the world position, so the circle stays at that point under
        // its own parent.
        MovingCircle.SetParent(_clickArea);
        MovingCircle.localPosition = localCursor;
        MovingCircle.SetParent(parent);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Without a Button component the ripple always plays.
        if (_button != null && !_button.interactable)
        {
            return;
        }

        OnButtonClick();
    }

}
