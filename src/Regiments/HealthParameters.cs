/*
 * Asset holding per-unit and buffer hit points. With the defaults of 15 and 20, totals shows 65
 * for a 3-platoon pool; the 4-platoon figure scales the buffer by a global multiplier.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    [CreateAssetMenu(menuName = "Gameplay/Unit//HealthParameters")]
    public class HealthParameters : ScriptableObject
    {
        [Range(0, 20)] public int HPPerUnit = 15;
        [Range(0, 40)] public int BufferHP = 20;

        string totals
        {
            get
            {
                return $"For 3-plt: {HPPerUnit*3 + BufferHP} \nFor 4-plt: {HPPerUnit*4 + Mathf.RoundToInt(BufferHP * GLOBALS.LARGE_PLT_BUFFER_HP_MULT)}";
            }
        }
    }
}
