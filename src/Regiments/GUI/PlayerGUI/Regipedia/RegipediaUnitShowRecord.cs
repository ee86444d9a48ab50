/*
 * Holds serializable data for one entry of a show list. An entry is either a unit, with its
 * parameters and optional camo, decal and crew overrides, or a separator labelled by
 * separatorUnitType. The helper properties test the record type and the override flags.
 */
using meldefen.Regiments.Dismounts.Rigging;
using meldefen.Regiments.Units;
using System;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia {

	[Serializable]
	public class RegipediaUnitShowRecord {

		public enum eShowRecordType { Unit, Separator }

		[Flags]
		public enum eAdjFlags : byte {
			None = 0,
			NoTurRot = 1 << 0,
			NoGunRot = 1 << 1,
			SmallerTurRot = 1 << 2,
			SmallerGunRot = 1 << 4,
		}

		public eShowRecordType recordType;

		public UnitParameters unitParams;
		public UnitSquadRig squadRig;

		public bool overrideCamoDecals = false;
		public eAdjFlags adjFlags;
		
		public CamoParameters camo;
		public DecalParameters decals;

		public bool overrideVehCrews = false;
		public BoidVisualRig vehCrewBoidRig;

		public eDisplayType separatorUnitType;

		public bool isUnit => recordType == eShowRecordType.Unit;
		private bool isUnitOvCD => recordType == eShowRecordType.Unit && overrideCamoDecals == true;
		private bool isUnitOvCrew => recordType == eShowRecordType.Unit && overrideVehCrews == true;
		public bool isSep => recordType == eShowRecordType.Separator;
	}
}
