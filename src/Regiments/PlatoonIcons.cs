/*
 * Scene-wide store of platoon icon sprites and veterancy colours, reached through the static
 * active property. Odin's SerializedMonoBehaviour lets the two dictionaries be filled in the
 * inspector. Lookups map display types, display modifiers and veterancy levels to the assigned
 * assets.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    public class PlatoonIcons : SerializedMonoBehaviour
    {
        private static SingletonAccessor<PlatoonIcons> ia = new SingletonAccessor<PlatoonIcons>(false);
        public static PlatoonIcons active
        {
            get
            {
                return ia.instance;
            }
        }

        public Dictionary<eDisplayType, Sprite> iconsByType = new Dictionary<eDisplayType, Sprite>();
        public Dictionary<eDisplayMod, Sprite> modifierIcons = new Dictionary<eDisplayMod, Sprite>();

        public Sprite enemyAllegiance, allyAllegiance, unidentifiedIcon,
                unidentifiedCoyIcon, airUnitIcon;

        [Header("XP Level")] public Sprite rank0, rank1, rank2, rank3;
        public Color color0, color1, color2, color3;

        [Header("Other")] public Sprite bkg, bkgCoy;

        public Sprite allegianceAlly, allegianceEny;

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a type with no entry rather than
        /// returning null.
        /// </summary>
        public Sprite GetByType(eDisplayType type)
        {
            return iconsByType[type];
        }

        /// <summary>
        /// Same rule as GetByType: a modifier with no entry throws.
        /// </summary>
        public Sprite GetByModifier(eDisplayMod type)
        {
            return modifierIcons[type];
        }

        /// <summary>
        /// Regular veterancy has no badge and gets null, so rank1 to rank3 map to Tested, Veteran
        /// and Elite; callers must handle the null. Values outside the enum throw.
        /// </summary>
        public Sprite GetXPSprite(eVeterancy xpLvl)
        {
            switch(xpLvl)
            {
                case eVeterancy.Green:
                    return rank0;
                case eVeterancy.Regular:
                    return null;
                case eVeterancy.Tested:
                    return rank1;
                case eVeterancy.Veteran:
                    return rank2;
                case eVeterancy.Elite:
                    return rank3;
                default:
                    throw new Exception("XP level out of range");
            }
        }

        /// <summary>
        /// Mirrors GetXPSprite: Regular gets a fully transparent colour so it draws nothing, and
        /// the other levels use the colour with the same index as their sprite.
        /// </summary>
        public Color GetXPColor(eVeterancy xpLvl)
        {
            switch(xpLvl)
            {
                case eVeterancy.Green:
                    return color0;
                case eVeterancy.Regular:
                    return Color.clear;
                case eVeterancy.Tested:
                    return color1;
                case eVeterancy.Veteran:
                    return color2;
                case eVeterancy.Elite:
                    return color3;
                default:
                    throw new Exception("XP level out of range");
            }
        }
    }
}
