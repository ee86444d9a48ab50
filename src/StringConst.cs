/*
 * Holds a newline constant: a single line-feed character with no carriage return.
 */
using UnityEngine;

public static class StringConst {
    public const string NewLine = "\n";
}
