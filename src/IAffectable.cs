/*
 * Contract for objects taking timed or permanent affects, exposing modifier values and a side.
 */
using meldefen.Regiments;
using UnityEngine;

public interface IAffectable
{
    public void AddAffect(eAffectType affect, float duration = float.PositiveInfinity);

    public void RemoveAffect(eAffectType affect);

    public float GetModifierValue(eModifierType modifier);

    public eSides side { get; }
}
