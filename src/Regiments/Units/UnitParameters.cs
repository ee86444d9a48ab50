/*
 * A designer-created asset, reached through the Gameplay/Platoon/UnitParameters menu, that holds
 * one unit type's configuration. It groups the crew, archetype and description with the rig assets
 * for visuals, weapons, armor, movement, death and audio. It also holds the health, countermeasure
 * and sensor settings, plus stealth, HQ radius, retreat effect and night-vision options.
 */
using UnityEngine;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Vision;

namespace meldefen.Regiments.Units
{
    [CreateAssetMenu(menuName = "Gameplay/Platoon/UnitParameters")]
    public class UnitParameters : ScriptableObject
    {
        public enum eUnitArchetype
        {
            Land,
            Helo,
            Static,
            Squad
        }

        /// <summary>
        /// The Range attribute limits inspector editing only; values set from code are not clamped.
        /// </summary>
        [Range(0, 10)]
        public int crewCount = 3;

        public UnitDescription description;
        public eUnitArchetype unitArchetype;

        public UnitVisualRigBase visualRig;

        [Space(5)]
        public UnitWeaponRig weaponRig;
        public int mainAmmoCountPerUnit;

        [Space(5)]
        public UnitArmorRig armorRig;
        public HealthParameters healthParams;

        public CountermeasuresParameters CMParams;

        [Space(5)]
        public SensorParameters commonSensor;

        /// <summary>
        /// The slider spans -500 to 500 in the inspector and is not enforced at runtime.
        /// </summary>
        [Range(-500, 500)]
        public float stealtMod;

        public float HQRadius;

        [Space(5)]
        public UnitMovementRig movementRig;

        public UnitDeathRig deathRig;
        public UnitAudioRig audioRig;

        public GameObject retreatEffect;
        /// <summary>
        /// The bool is stored separately from retreatEffect, so an effect can be assigned while
        /// this flag stays false.
        /// </summary>
        public bool attachRetreatEffect;

        public eNightVision nightVision = eNightVision.Basic;
    }
}
