/*
 * Float helpers for sign clamping, linear remapping, even rounding and snapping to a grid step,
 * the latter by dividing by the step, rounding per eSnapType and multiplying back.
 */
using System;
using UnityEngine;

public static class FloatExtensions {
    public static float OnlyPositive(this float val) {
        return Mathf.Max(0, val);
    }

    public static float OnlyNegative(this float val) {
        return Mathf.Min(0, val);
    }

    /// <summary>
    /// Returns the negated absolute value, so 3 becomes -3 and -3 stays -3.
    /// </summary>
    public static float ToNegative(this float val) {
        if (val > 0)
            return -val;
        return val;
    }


    /// <summary>
    /// Linear map without clamping: 5 in 0..10 mapped to 100..200 gives 150, while 15 gives 250;
    /// equal fromMin and fromMax make the division return infinity or NaN.
    /// </summary>
    public static float Remap(this float from, float fromMin, float fromMax, float toMin, float toMax) {
        var fromAbs = from - fromMin;
        var fromMaxAbs = fromMax - fromMin;
      
        var normal = fromAbs / fromMaxAbs;
 
        var toMaxAbs = toMax - toMin;
        var toAbs = toMaxAbs * normal; 
 
        var to = toAbs + toMin;
        return to;
    }

    public static bool Approximately(this float val, float otherVal) {
        return MathfExtra.Approximately(val, otherVal, Mathf.Epsilon);
    }
    
    public static float Randomize(this float value, float percentage = 50f) {
        return WPUtils.RandomizeValue(value, percentage);
    }
    
    public static int ToNearestEven(this float value) {
        // Halves, rounds and doubles: 3 gives 4, and 5 also gives 4 because RoundToInt takes 2.5
        // to the even 2.
        return Mathf.RoundToInt(value / 2f) * 2;
    }
    
    public static float SnapTo(this float value, int gridStep, eSnapType snapType = eSnapType.Round) {
        switch (snapType) {
            case eSnapType.Floor:
                // For value 7 and step 5, Floor gives 5, Round gives 5 and Ceil gives 10.
                return Mathf.Floor(value / gridStep) * gridStep;
            case eSnapType.Round:
                return Mathf.Round(value / gridStep) * gridStep;
            case eSnapType.Ceil:
                return Mathf.Ceil(value / gridStep) * gridStep;
        }

        // Reached only for an eSnapType value outside the three named members, such as a cast
        // integer.
        throw new Exception();
    }
    
    public static float SnapTo(this float value, float gridStep, eSnapType snapType = eSnapType.Round) {
        switch (snapType) {
            case eSnapType.Floor:
                return Mathf.Floor(value / gridStep) * gridStep;
            case eSnapType.Round:
                return Mathf.Round(value / gridStep) * gridStep;
            case eSnapType.Ceil:
                return Mathf.Ceil(value / gridStep) * gridStep;
        }

        throw new Exception();
    }

    public static int SnapToInt(this float value, int gridStep, eSnapType snapType = eSnapType.Round) {
        // Rounding the snapped float removes small float error such as 9.9999 before returning an
        // int.
        return Mathf.RoundToInt(value.SnapTo(gridStep, snapType));
    }
    
    
    public enum eSnapType { Floor, Round, Ceil }
}
