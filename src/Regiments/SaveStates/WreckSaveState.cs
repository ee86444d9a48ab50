/*
 * Turns the wrecks held by WreckManager into serializable records of visual-rig and camo GUIDs
 * plus transforms, and Load rebuilds unit, static and helicopter wrecks from them. Save adds to
 * the lists created by the constructor, so a new instance starts empty. Deconflict runs on the
 * records alone. It removes unit wrecks that overlap an earlier wreck or sit near a surviving
 * platoon's unit position.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using System.Linq;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.SaveStates
{
    [Serializable]
    public class WreckSaveState : SaveStateBase
    {
        /// <summary>
        /// turretTRS and trenchTRS are meaningful only when hasTurret or hasTrench is set.
        /// </summary>
        [Serializable]
        public class UnitWreckSaveRecord
        {
            public string visualRigGuid;
            public string camoParamsGuid;
            public Matrix4x4 TRS;
            public bool wasBlownUp;
            public bool hasTurret;
            public Matrix4x4 turretTRS;
            public bool hasTrench;
            public Matrix4x4 trenchTRS;
        }
        /// <summary>
        /// Same layout as the unit record, without the blown-up flag.
        /// </summary>
        [Serializable]
        public class StaticWreckSaveRecord
        {
            public string visualRigGuid;
            public string camoParamsGuid;
            public Matrix4x4 TRS;
            public bool hasTurret;
            public Matrix4x4 turretTRS;
            public bool hasTrench;
            public Matrix4x4 trenchTRS;
        }
        /// <summary>
        /// Helicopter wrecks store a position and rotation instead of a matrix.
        /// </summary>
        [Serializable]
        public class HeloWreckSaveRecord
        {
            public string visualRigGuid;
            public Vector3 position;
            public Quaternion rotation;
        }
        [Serializable]
        public class AirUnitWreckSaveRecord
        {
            public string visualRigGuid;
            public Vector3 position;
        }
        [Serializable]
        public class WreckPieceSaveRecord
        {
            public string prefabGuid;
            public Vector3 position;
            public Quaternion rotation;
        }

        public List<UnitWreckSaveRecord> unitWrecks;
        public List<StaticWreckSaveRecord> staticWrecks;
        public List<HeloWreckSaveRecord> heloWrecks;
        public List<AirUnitWreckSaveRecord> airUnitWrecks;
        public List<WreckPieceSaveRecord> wreckPieceRecords;

        /// <summary>
        /// All lists start non-null, so Save can add to them and Load can loop over them at once.
        /// </summary>
        public WreckSaveState()
        {
            unitWrecks = new List<UnitWreckSaveRecord>();
            staticWrecks = new List<StaticWreckSaveRecord>();
            heloWrecks = new List<HeloWreckSaveRecord>();
            airUnitWrecks = new List<AirUnitWreckSaveRecord>();
            wreckPieceRecords = new List<WreckPieceSaveRecord>();
        }

        public void Save ()
        {
            foreach (var wreck in WreckManager.active.unitWrecks)
            {
                var unitWreckRecord = new UnitWreckSaveRecord();
                unitWreckRecord.visualRigGuid = GUIDManager.SOtoGuid(wreck.visualRig);
                unitWreckRecord.camoParamsGuid = GUIDManager.SOtoGuid(wreck.camoParams);
                unitWreckRecord.wasBlownUp = wreck.wasBlownUp;

                // all wrecks need to have their transform scrubbed of Y-axis irregularities
                unitWreckRecord.TRS = wreck.hullTr.localToWorldMatrix.GetAlignedPosition();
                if (wreck.turretTr == null)
                {
                    unitWreckRecord.hasTurret = false;
                }
                else
                {
                    unitWreckRecord.hasTurret = true;
                    // if the wreck was blown up, we apply the same transform correction to the turret as well
                    unitWreckRecord.turretTRS = wreck.wasBlownUp ? wreck.turretTr.localToWorldMatrix.GetAlignedPosition() : wreck.turretTr.localToWorldMatrix;
                }
                if (!wreck.hasTrench)
                {
                    unitWreckRecord.hasTrench = false;
                }
                else
                {
                    unitWreckRecord.hasTrench = true;
                    // The trench transform is stored exactly as given, with no alignment step.
                    unitWreckRecord.trenchTRS = wreck.trenchTRS;
                }

                unitWrecks.Add(unitWreckRecord);
            }

            foreach (var wreck in WreckManager.active.staticWrecks)
            {
                var staticWreckRecord = new StaticWreckSaveRecord();
                staticWreckRecord.visualRigGuid = GUIDManager.SOtoGuid(wreck.visualRig);
                staticWreckRecord.camoParamsGuid = GUIDManager.SOtoGuid(wreck.camoParams);
                staticWreckRecord.TRS = wreck.hullTr.localToWorldMatrix.GetAlignedPosition();
                if (wreck.turretTr == null)
                {
                    staticWreckRecord.hasTurret = false;
                }
                else
                {
                    staticWreckRecord.hasTurret = true;
                    // Static turrets keep their unaligned world matrix in every case.
                    staticWreckRecord.turretTRS = wreck.turretTr.localToWorldMatrix;
                }
                if (!wreck.hasTrench)
                {
                    staticWreckRecord.hasTrench = false;
                }
                else
                {
                    staticWreckRecord.hasTrench = true;
                    staticWreckRecord.trenchTRS = wreck.trenchTRS;
                }

                staticWrecks.Add(staticWreckRecord);
            }

            foreach (var heloWreckRec in WreckManager.active.heloWrecks)
            {
                var heloRec = new HeloWreckSaveRecord();
                heloRec.visualRigGuid = GUIDManager.SOtoGuid(heloWreckRec.visualRig);
                heloRec.position = heloWreckRec.position;
                heloRec.rotation = heloWreckRec.rotation;
                heloWrecks.Add(heloRec);
            }

            foreach (var airUnitWreck in WreckManager.active.airUnitWrecks)
            {
                var airUnitRec = new AirUnitWreckSaveRecord();
                airUnitRec.visualRigGuid = GUIDManager.SOtoGuid(airUnitWreck.visualRig);
                airUnitRec.position = airUnitWreck.position;
                airUnitWrecks.Add(airUnitRec);
            }
        }

        public void Load()
        {
            foreach (var record in unitWrecks)
            {
                // Records whose rig GUID is not registered are skipped; the camo GUID is not
                // checked before lookup.
                if (GUIDManager.active.SObjDictionary.ContainsKey(record.visualRigGuid))
                {
                    var rig = GUIDManager.GuidToSO<UnitLandMPSVisualRig>(record.visualRigGuid);
                    var camoParams = GUIDManager.GuidToSO<CamoParameters>(record.camoParamsGuid);
                    WreckManager.active.LoadUnitWreck(rig, camoParams, record.TRS, record.hasTurret, record.turretTRS, record.hasTrench, record.trenchTRS, record.wasBlownUp);
                }
            }
            foreach (var record in staticWrecks)
            {
                if (GUIDManager.active.SObjDictionary.ContainsKey(record.visualRigGuid))
                {
                    var rig = GUIDManager.GuidToSO<UnitStaticMPSVisualRig>(record.visualRigGuid);
                    var camoParams = GUIDManager.GuidToSO<CamoParameters>(record.camoParamsGuid);
                    WreckManager.active.LoadStaticWreck(rig, camoParams, record.TRS, record.hasTurret, record.turretTRS, record.hasTrench, record.trenchTRS);
                }
            }
            foreach (var record in heloWrecks)
            {
                if (GUIDManager.active.SObjDictionary.ContainsKey(record.visualRigGuid))
                {
                    var rig = GUIDManager.GuidToSO<UnitHeloMPSVisualRig>(record.visualRigGuid);
                    WreckManager.active.MakeHeloWreck(rig, record.position, record.rotation);
                }
            }
        }

        public void Deconflict(List<PlatoonSaveState> pltSaves)
        {
            // first, we remove CLOSE records. 
            var tree = new RTree<UnitWreckSaveRecord>();

            var removeRecords = new List<UnitWreckSaveRecord>();
            foreach (var record in unitWrecks)
            {
                // Bounds takes a size, so each box extends 1.5 units each way. Wrecks at x 0 and x
                // 2 overlap, so the second one is marked. The first of any overlapping group
                // survives.
                var bounds = new Bounds(record.TRS._T(), 3f * Vector3.one);
                var near = tree.Intersects(bounds);
                if (near.Count > 0) { removeRecords.Add(record); }
                // Marked records still enter the tree, so later wrecks are tested against them
                // too.
                tree.Add(bounds, record);
            }

            // we also remove those that are too close to units that survived the save
            foreach (Vector3 pos in pltSaves.Select(p => p.unitPos_refOnly).ToFlatList())
            {
                // A box of size 6 reaches 3 units each way, so any wreck box within 4.5 units per
                // axis of a surviving unit is removed.
                var bounds = new Bounds(pos, 6f * Vector3.one);
                removeRecords.AddRange(tree.Intersects(bounds));
            }

            // remove them
            removeRecords.ForEach(r => unitWrecks.Remove(r));
        }
    }
}
