/*
 * Names four diorama kinds, numbered from zero in declaration order.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
    public enum eDioramaType
    {
        Unit, Squad, Air, Helo
    }
}
