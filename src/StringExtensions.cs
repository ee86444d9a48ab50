/*
 * String helpers that parse to double or float with a fixed en-US culture, throwing
 * ArgumentException rather than returning a flag when parsing fails. Other helpers wrap a string
 * in parentheses, square brackets, or rich-text tags for color, size, bold and italic.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class StringExtensions
{ 
    public static bool            IsNullOrEmpty(this string str)
    {
        return string.IsNullOrEmpty(str);
    }

    public static double          ToDouble(this string str)
    {
        double result;
        // Fixing the culture makes '.' the decimal point and ',' a group separator on any device
        // locale, so "1,234.5" yields 1234.5; a null string fails TryParse and throws as well.
        if(!double.TryParse(str, NumberStyles.Any, new CultureInfo("en-US"), out result))
        {
            throw new ArgumentException("Invalid string format");
        }
        return result;
    }

    public static float           ToFloat(this string str)
    {
        float result;
        if(!float.TryParse(str, NumberStyles.Any, new CultureInfo("en-US"), out result))
        {
            throw new ArgumentException("Invalid string format");
        }
        return result;
    }

    public static string          Parentheses(this string str)
    {
        return "(" + str + ")";
    }

    public static string          SqrBrkts(this string str)
    {
        return "[" + str + "]";
    }

    public static string          TagColor(this string str, Color color)
    {
        return "<color=#" + color.ToHex() + ">" + str + "</color>";
    }

    /// <summary>
    /// hexColor is passed without a leading '#', since the tag already adds one.
    /// </summary>
    public static string          TagColor(this string str, string hexColor)
    {
        return "<color=#" + hexColor + ">" + str + "</color>";
    }

    public static string          TagSize(this string str, float size)
    {
        return "<size=" + size + ">" + str + "</size>";
    }

    public static string          TagBold(this string str)
    {
        return "<b>" + str + "</b>";
    }

    public static string          TagItalic(this string str)
    {
        return "<i>" + str + "</i>";
    }
}
