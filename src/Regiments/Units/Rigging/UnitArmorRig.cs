/*
 * Asset with integer armor values per facing, separate HEAT values for front turret and front
 * hull, and two flags.
 */
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging
{
    [CreateAssetMenu(menuName = "Rigs/UnitArmorRig")]
    public class UnitArmorRig : ScriptableObject
    {
        public bool sepHeatValues;
        public int frontTurret = 1;
        public int frontTurretHEAT = 1;

        public int frontHull = 1;
        public int frontHullHEAT = 1;

        public int sideHull = 1;

        public int rear = 1;
        public bool hasDefinedTurret = true;
    }
}
