/*
 * Serializable data for a Regipedia list entry. Air records pair unit parameters with a weapon
 * package, and squad records carry a squad rig with an optional localisation override. The
 * RegipediaShowList component marks itself as either a list or a separator. It holds the icons,
 * the record lists, the diorama side, the camo, the decals and a separator colour.
 */
using System.Collections.Generic;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Dismounts.Rigging;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
    [System.Serializable]
    public class RegipediaAirUnitShowRecord
    {
        public AirUnitParameters unitParams;
        public AirPackageParametersBase weaponPackage;
    }
    
    [System.Serializable]
    public class RegipediaSquadShowRecord
    {
        public bool overrideLocID;
        public string locID;
        public bool useHvyTeamFlavourText;
        public UnitSquadRigBase squadRig;
        public BoidVisualRig hwpVisualRig;

        /// <summary>
        /// Returns the record's own locID only when overrideLocID is set. Otherwise it reads the
        /// rig's locID, so squadRig must be assigned whenever the override is off.
        /// </summary>
        public string GetLocID()
        {
            if(!overrideLocID) return squadRig.locID;
            return locID;
        }
    }

    
    public class RegipediaShowList : MonoBehaviour
    {
        public enum eListType
        {
            List,
            Separator
        }

        public eListType listType;
        public string listName;
        public string locID;
        
        public Sprite natIcon;
        public Sprite iconShadow;
        public Sprite airTypeIcon;
        public Sprite infTypeIcon;

        public List<RegipediaAirUnitShowRecord> airUnitRecords;
        public List<RegipediaUnitShowRecord> showRecords;
        public List<RegipediaSquadShowRecord> squadRecords;

        public eDioramaSide dioramaSide;
        public CamoParameters camo;
        public DecalParameters decals;
        public Color sepColor;

        /// <summary>
        /// Private shorthands derived from listType; with only two enum members, exactly one of
        /// them is true.
        /// </summary>
        bool isList => listType == eListType.List;
        bool isSep => listType == eListType.Separator;
    }
}
