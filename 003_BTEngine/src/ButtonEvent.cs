/*
 * On click, dispatches this button's name under event id -998 and then hides the button.
 */
using UnityEngine;

public class ButtonEvent : MonoBehaviour
{
    public string _buttonName = string.Empty;

    public void OnButtonClick()
    {
        EventDispatcher.Dispatch(-998, _buttonName);
        gameObject.SetActive(false);
    }
}
