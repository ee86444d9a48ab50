/*
 * Color helpers: a constant gradient, a deterministic color per integer index, per-channel
 * comparison, and copy-with-change setters that each return a new Color and leave the input
 * untouched.
 */
using UnityEngine;

public static class ColorExtensions {
    public static Gradient MakeFlatGradient(Color color) {
        var gradient = new Gradient();
        
        // Two identical keys at 0 and 1 make the gradient the same color and alpha everywhere.
        gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(color, 0.0f), new GradientColorKey(color, 1.0f) },
            new GradientAlphaKey[] { new GradientAlphaKey(color.a, 0.0f), new GradientAlphaKey(color.a, 1.0f) }
        );

        return gradient;
    }
    
    public static Color MakePseudorandomColor(this int index) {
        // Each channel steps by its own amount per index and wraps into 0..1; index 0 gives (0.5,
        // 0, 0.8) and index 1 gives (0.6, 0.2, 0.1), with alpha 1.
        var h = Mathf.Repeat(0.5f + index * 0.1f, 1f);
        var s = Mathf.Repeat(0f + index * 0.2f, 1f);
        var v = Mathf.Repeat(0.8f + index * 0.3f, 1f);
        return new Color(h, s, v);
    }

    public static bool Approximately(this Color value, Color otherColor, float epsilon) {
        bool r = MathfExtra.Approximately(value.r, otherColor.r, epsilon);
        bool g = MathfExtra.Approximately(value.g, otherColor.g, epsilon);
        bool b = MathfExtra.Approximately(value.b, otherColor.b, epsilon);
        bool a = MathfExtra.Approximately(value.a, otherColor.a, epsilon);
        // The colors match only if every channel, alpha included, passes MathfExtra.Approximately
        // with the same epsilon.
        return r && g && b && a;
    }

    #region SETTERS_GETTERS
    public static Vector4 ToVector(this Color color) {
        return new Vector4(color.r, color.g, color.b, color.a);
    }

    public static Vector3 ToVector3(this Color color) {
        return new Vector3(color.r, color.g, color.b);
    }

    public static string ToHex(this Color color) {
        // Gives eight hex digits in RGBA order, without a leading #.
        return ColorUtility.ToHtmlStringRGBA(color);
    }
    
    public static string ToShortString(this Color color) {
        // Color channels get two decimals, alpha only one.
        return color.r.ToString("0.00")+", "+color.g.ToString("0.00")+", "+color.b.ToString("0.00")+", "+color.a.ToString("0.0");
    }

    public static Color _OnlyR(this Color color) {
        return new Color(color.r, 0, 0, 0);
    }

    public static Color _OnlyG(this Color color) {
        return new Color(0, color.g, 0, 0);
    }

    public static Color _OnlyB(this Color color) {
        return new Color(0, 0, color.b, 0);
    }

    public static Color _RGB0(this Color color) {
        return new Color(color.r, color.g, color.b, 0);
    }

    public static Color _RGB1(this Color color) {
        return new Color(color.r, color.g, color.b, 1);
    }

    /// <summary>
    /// Takes RGB from newColor but keeps this color's alpha.
    /// </summary>
    public static Color _SwitchRGB(this Color color, Color newColor) {
        return new Color(newColor.r, newColor.g, newColor.b, color.a);
    }

    public static Color _SwitchAlpha(this Color color, float a = 1f) {
        return new Color(color.r, color.g, color.b, a);
    }

    public static Color _SwitchR(this Color color, float val) {
        return new Color(val, color.g, color.b, color.a);
    }
    
    public static Color _SwitchG(this Color color, float val) {
        return new Color(color.r, val, color.b, color.a);
    }
    
    public static Color _SwitchB(this Color color, float val) {
        return new Color(color.r, color.g, val, color.a);
    }

    public static Color _AdjHSV(this Color color, float h, float s, float v) {
        Color.RGBToHSV(color, out var colH, out var colS, out var colV);
        // The factors multiply the current hue, saturation and value rather than adding to them,
        // so 1,1,1 returns the color unchanged; the original alpha is put back because HSVToRGB
        // returns alpha 1.
        return Color.HSVToRGB(colH*h, colS*s, colV*v)._SwitchAlpha(color.a);
    }
    
    /// <summary>
    /// Scales RGB only; alpha keeps its value.
    /// </summary>
    public static Color _Mult(this Color color, float value) {
        return new Color(color.r*value, color.g*value, color.b*value, color.a);
    }
    #endregion
}
