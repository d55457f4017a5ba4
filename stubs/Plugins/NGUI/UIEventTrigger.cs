// Stand-in for NGUI 3's UIEventTrigger: runs its lists on the UI event messages sent to its object.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDoubleClick = new List<EventDelegate>();
    public List<EventDelegate> onDragStart = new List<EventDelegate>();
    public List<EventDelegate> onDrag = new List<EventDelegate>();
    public List<EventDelegate> onDragEnd = new List<EventDelegate>();

    /// <summary>
    /// Nested triggers run here and put the previous current back, unlike NGUI, which skips an
    /// event while current is set and clears it afterwards.
    /// </summary>
    void Run(List<EventDelegate> list)
    {
        UIEventTrigger prev = current;
        current = this;
        EventDelegate.Execute(list);
        current = prev;
    }

    public void OnPress(bool pressed)
    {
        Run(pressed ? onPress : onRelease);
    }

    public void OnClick()
    {
        Run(onClick);
    }

    public void OnDoubleClick()
    {
        Run(onDoubleClick);
    }

    public void OnDragStart()
    {
        Run(onDragStart);
    }

    public void OnDrag(Vector2 delta)
    {
        Run(onDrag);
    }

    public void OnDragEnd()
    {
        Run(onDragEnd);
    }
}
