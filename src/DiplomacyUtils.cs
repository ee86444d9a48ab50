/*
 * Extension giving the opposing side for Blue or Red; any other eSides value throws.
 */
using meldefen.Regiments;
using System;

public static class DiplomacyUtils
{

    public static eSides GetOppositeSide(this eSides side)
    {
        if (side == eSides.Blue)
        {
            return eSides.Red;
        }
        else if (side == eSides.Red)
        {
            return eSides.Blue;
        }
        else throw new Exception("Can't find opposite side for side: " + side.ToString());
    }
}
