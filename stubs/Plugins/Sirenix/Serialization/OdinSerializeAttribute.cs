// Stand-in for Odin's [OdinSerialize] (Sirenix.Serialization): marks a field for Odin's serializer.
using System;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public partial class OdinSerializeAttribute : Attribute { }
}
