/// <summary>
/// Flag values; Normal is 0, so HasFlag(eLogLevel.Normal) is always true.
/// </summary>
[System.Flags]
public enum eLogLevel {
    Normal = 0,
    Warning = 1,
    Error = 2,
    None = 4,
}
