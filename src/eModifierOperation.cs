/// <summary>
/// Lists four operations, Add to OverrideMax, valued 0 to 3.
/// </summary>
public enum eModifierOperation {
    Add,
    Multiply,
    OverrideMin,
    OverrideMax,
}
