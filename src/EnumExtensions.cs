/*
 * Parses a string into an enum value of T, returning false instead of throwing when the string is
 * not a defined name.
 */
using System;
using System.ComponentModel;

public static class EnumExtensions {
    public static bool TryParse<T>(string valueToParse, out T returnValue) {
        returnValue = default(T);
        // IsDefined with a string matches member names exactly, case included, so numeric strings
        // are rejected here.
        if (!Enum.IsDefined(typeof(T), valueToParse)) {
            return false;
        }

        var convertor = TypeDescriptor.GetConverter(typeof(T));
        returnValue = (T) convertor.ConvertFromString(valueToParse);
        return true;
    }
}
