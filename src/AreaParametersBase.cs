/*
 * Empty abstract base so that area parameter assets share one Odin-serialized ScriptableObject
 * type.
 */
using Sirenix.OdinInspector;

public abstract class AreaParametersBase : SerializedScriptableObject
{
}
