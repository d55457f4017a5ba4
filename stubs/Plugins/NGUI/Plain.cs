// Stand-in for NGUI 3's smaller components as the project uses them (UIAtlas, UIFont, UIButton, UIToggle, UISlider, UITable, UIScrollView, UIDragScrollView, UIDragDropContainer, SpringPanel, TypewriterEffect): plain, they keep their values.
using UnityEngine;

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour { }

public class SpringPanel : MonoBehaviour { }

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}

public class UIToggle : MonoBehaviour
{
    public bool value;
}

public class UISlider : MonoBehaviour
{
    public float value = 1f;
}

public class UITable : MonoBehaviour
{
    public bool repositionNow;
}

public class UIButton : MonoBehaviour
{
    /// <summary>
    /// A button takes touches while it and its collider are enabled.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && (c == null || c.enabled);
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Bounds of the widgets below the scroll view, in its own space.
    /// </summary>
    public Bounds bounds
    {
        get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
    }

    public void InvalidateBounds() { }
}

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    public float fadeInTime = 0f;
    public float delayOnPeriod = 0f;
    public float delayOnNewLine = 0f;

    public void ResetToBeginning() { }
}
