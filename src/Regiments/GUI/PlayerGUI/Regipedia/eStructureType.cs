/*
 * Names five structure kinds, from Separator through UnitLeaf, numbered from zero.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
    public enum eStructureType
    {
        Separator, Leaf, Header1, Header2, UnitLeaf
    }
}
