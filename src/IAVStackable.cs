using meldefen.Regiments.Units.WeaponSystems;
using UnityEngine;
/// <summary>
/// Something several weapon systems can attack at once, with the attacker count used for range
/// compensation.
/// </summary>
public interface IAVStackable
{
    public float attackedByCount { get; }

    /// <summary>
    /// Adds the weapon system as an attacker to this range compensating AVUnit/Vehicle/Helicopter.
    /// The range compensation then uses this attacker as a source for it's compensation calculation 
    /// </summary>

    public void AddAttacker(UnitWeaponSystem attacker);

    public void RemoveAttacker(UnitWeaponSystem attacker);
}
