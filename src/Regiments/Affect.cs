/*
 * Bundles a set of stat modifiers under a localization ID, an affect type and a negative flag, and
 * lets callers look up one modifier by its type. Both lookups scan the list in order and stop at
 * the first match.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Collections.Generic;
using meldefen.Localization;

namespace meldefen.Regiments
{
    public class Affect
    {
        public string locID { get; protected set; }
        public eAffectType affType { get; protected set; }
        public bool isNegative;

        protected List<Modifier> deltas = new List<Modifier>();

        public Affect(string locID, eAffectType affType, List<Modifier> deltas, bool isNegative = false)
        {
            this.locID = locID;
            // Stores the caller's list reference, so later changes to that list show up in this
            // affect.
            this.deltas = deltas;
            this.affType = affType;
            this.isNegative = isNegative;
        }

        public bool ModifierExists(eModifierType type)
        {
            for (int i = 0; i < deltas.Count; i++)
                if (deltas[i].type == type)
                    return true;

            return false;
        }

        /// <summary>
        /// Returns the first modifier of this type, or null when none matches, so callers should
        /// check ModifierExists or test for null.
        /// </summary>
        public Modifier GetModifier(eModifierType type)
        {
            for (int i = 0; i < deltas.Count; i++)
                if (deltas[i].type == type)
                    return deltas[i];

            return null;
        }
    }
}
