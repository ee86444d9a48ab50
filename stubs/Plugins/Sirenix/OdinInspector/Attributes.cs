// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector): they only shape the editor's
// inspector, so here they carry their arguments and do nothing.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public partial class BoxGroupAttribute : Attribute
    {
        public string GroupID;
        public BoxGroupAttribute(string group) { GroupID = group; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public partial class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public partial class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public partial class ButtonAttribute : Attribute { }
}
