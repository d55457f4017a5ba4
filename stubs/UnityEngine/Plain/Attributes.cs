// Stand-in for the UnityEngine attributes the project's classes carry (inspector and menu hints, RequireComponent).
using System;

namespace UnityEngine
{
    public sealed partial class SerializeField : Attribute
    {
    }

    public sealed partial class HideInInspector : Attribute
    {
    }

    public sealed partial class ExecuteInEditMode : Attribute
    {
    }

    public sealed partial class AddComponentMenu : Attribute
    {
        /// <summary>
        /// Unity keeps the menu name (componentMenu) and ContextMenu keeps its item name; this stub
        /// drops both.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }

    public sealed partial class ContextMenu : Attribute
    {
        public ContextMenu(string name)
        {
        }
    }

    public sealed partial class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
