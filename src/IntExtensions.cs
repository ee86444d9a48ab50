/// <summary>
/// Parity tests by remainder; -3 % 2 is -1, so IsOdd checks for nonzero.
/// </summary>
public static class IntExtensions {
    public static bool IsEven(this int value) {
        return value % 2 == 0;
    }

    public static bool IsOdd(this int value) {
        return value % 2 != 0;
    }
}
