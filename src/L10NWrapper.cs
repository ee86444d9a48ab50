/*
 * Holds one or more localization strings in a serializable object, with extension methods that
 * build it from a string or an array of strings.
 */
using System;
using System.Linq;

using UnityEngine;

namespace meldefen
{
    /// <summary>
    /// Normal has one string
    /// </summary>
    [Serializable]
    public class L10NLocID
    {
        public string[] items;
        public L10NLocID(string items)
        {
            this.items = new string[] { items };
        }

        public L10NLocID(string[] items)
        {
            // ToArray copies the array, so later changes to the caller's array do not reach this
            // object.
            this.items = items.ToArray();
        }

        public string GetPrintoutString()
        {
            string output = "";
            // The items are joined with no separator. An empty array gives an empty string.
            items.ForEach(i => output += i);
            return output;
        }
    }

    public static class L10NLocIDExtensions
    {
        public static L10NLocID ToLocID(this string str) => new L10NLocID(str);
        public static L10NLocID ToLocID(this string[] str) => new L10NLocID(str);
     }
}
