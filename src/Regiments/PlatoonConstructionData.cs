/*
 * Carries the settings used to spawn one platoon: its parameters, a map-aligned position, and many
 * optional values. Each OptionalField records whether it was ever assigned, so a value that was
 * never given can be told apart from a default. ApplyArticle fills fields from a shop article.
 * CopyToSlave passes the settings a company shares from the leader's data to a slave's data.
 */
using System;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Dismounts.Rigging;
using UnityEngine;

namespace meldefen.Regiments
{
    public class PlatoonConstructionData
    {
        [Serializable]
        public class OptionalField<T>
        {
            /// <summary>
            /// Becomes true on the first assignment, even of a default such as 0 or null, and is
            /// never cleared.
            /// </summary>
            public bool isSet { get; protected set; }

            private T _value;
            public T value
            {
                get
                {
                    return _value;
                }
                set
                {
                    isSet = true;
                    _value = value;
                }
            }
        }

        public enum ePltType
        {
            Standard,
            Lead,
            Slave
        }
        
        public PlatoonParameters pltParams;
        public Vector3 position;

        public OptionalField<string> callsign = new OptionalField<string>();

        public OptionalField<int> callsignID = new OptionalField<int>();

        protected OptionalField<Quaternion> rotField = new OptionalField<Quaternion>();
        /// <summary>
        /// Identity when no rotation was given. Use isRotationSet to tell that case apart from an
        /// explicitly set identity rotation.
        /// </summary>
        public Quaternion rotation
        {
            get
            {
                if (rotField.isSet)
                {
                    return rotField.value;
                }
                else
                {
                    return Quaternion.identity;
                }
            }
        }

        public bool isRotationSet
        {
            get
            {
                return rotField.isSet;
            }
        }

        public OptionalField<int> controlGroup = new OptionalField<int>();

        public OptionalField<int> unitCount = new OptionalField<int>();

        public OptionalField<int> maxUnitCount = new OptionalField<int>();

        public OptionalField<float> ammo01 = new OptionalField<float>();

        public OptionalField<float> poolHP = new OptionalField<float>();
        public OptionalField<float> bufferHP = new OptionalField<float>();

        public OptionalField<float> supplyPoints = new OptionalField<float>();

        public OptionalField<eVeterancy> XPLvl = new OptionalField<eVeterancy>();

        public OptionalField<eVoiceReportNationality> voiceNation = new OptionalField<eVoiceReportNationality>();

        public CamoParameters camoParams;
        public DecalParameters decalParams;
        public BoidVisualRig vehCrewBoidRig;
        public BoidVisualRig nbc_vehCrewBoidRig;

        public TaskForce taskForce;
        public StackBase pltStack;

        public int pointsInvested;
        public eTrenchState trenchState;

        public ePltMode pltMode;
        public eFireMode fireMode;
        public eSupressionState maxSupState;

        public bool forceDisableAttacks;

        public bool disableCapPoints;

        public bool isShopSpawn;

        // COMPANY
        public ePltType pltType;

        /// <summary>
        /// The leader platoon of a Slave-type platoon; CompanyConstructor.Construct sets it.
        /// </summary>
        public PlatoonCore leader;
        public PlatoonConstructionData(PlatoonParameters pltParams, Vector3 position)
        {
            this.pltParams = pltParams;
            // The stored position is the result of map height alignment, not the raw argument.
            this.position = MapHeightQueries.GetAlignedPosition(position, false);
        }

        /// <summary>
        /// Chains to the first constructor, then writes through rotField so that isRotationSet
        /// becomes true.
        /// </summary>
        public PlatoonConstructionData(PlatoonParameters pltParams, Vector3 position, Quaternion rotation) : this(pltParams, position)
        {
            this.pltParams = pltParams;
            this.rotField.value = rotation;
        }

        public void ApplyArticle(PlatoonArticle pltArticle)
        {
            XPLvl.value = pltArticle.initXPlevel;
            maxUnitCount.value = pltArticle.maxUnitCount;
            // The unit count starts at the article's maximum, so the platoon spawns full.
            unitCount.value = pltArticle.maxUnitCount;

            // Voice and camo/decals are replaced only when the article's override flags are set;
            // otherwise earlier values stay.
            if (pltArticle.overrideVoice)
            {
                voiceNation.value = pltArticle.voiceNation;
            }

            if (pltArticle.overrideCamoDecals)
            {
                camoParams = pltArticle.camoOverride;
                decalParams = pltArticle.decalOverride;
            }
        }

        /// <summary>
        /// Copies the settings a company shares into a slave's data. Position, rotation, callsign
        /// and unit counts are not copied here.
        /// </summary>
        public void CopyToSlave(PlatoonConstructionData otherPCD)
        {
            otherPCD.trenchState = trenchState;
            otherPCD.fireMode = fireMode;
            otherPCD.pltMode = pltMode;
            otherPCD.forceDisableAttacks = forceDisableAttacks;
            otherPCD.disableCapPoints = disableCapPoints;
            otherPCD.isShopSpawn = isShopSpawn;
            otherPCD.maxSupState = maxSupState; 
            otherPCD.camoParams = camoParams;
            otherPCD.decalParams = decalParams;
            otherPCD.vehCrewBoidRig = vehCrewBoidRig;
            otherPCD.nbc_vehCrewBoidRig = nbc_vehCrewBoidRig;
            // These two lines assign the OptionalField objects themselves, so leader and slave
            // data share one instance of each. A value set later through either one is seen by
            // both.
            otherPCD.voiceNation = voiceNation;
            otherPCD.XPLvl = XPLvl;
        }
    }
}
