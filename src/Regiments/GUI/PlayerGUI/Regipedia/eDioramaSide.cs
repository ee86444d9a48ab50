/*
 * Names the two diorama sides, WP and NATO, numbered zero and one.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
    public enum eDioramaSide
    {
        WP, NATO
    }
}
