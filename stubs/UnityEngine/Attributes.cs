// Stand-in for the UnityEngine inspector and editor attributes (Unity engine): markers only;
// SerializeField also makes Instantiate copy a non-public field.
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute { }

    public sealed class HideInInspector : Attribute { }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public sealed class ExecuteInEditMode : Attribute { }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order) { }
    }
}
