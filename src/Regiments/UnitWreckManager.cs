using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments;
using System;
using UnityEngine;
using meldefen.Regiments.Aircraft;

namespace meldefen.Regiments
{
    /// Wrapper objects for the settings necessary to spawn a wreck in the wreck manager
    /// -----------------------------
    public class UnitWreckRecord
    {
        // The camo parameters for the unit
        public CamoParameters camoParams;

        // The visual rig for the unit
        public UnitLandMPSVisualRig visualRig;

        // The core game object of the unit (used for culling)
        public GameObject coreGO;

        // The hull transform of the unit
        public Transform hullTr;

        // The turret transform of the unit
        public Transform turretTr;

        // Whether the unit has a trench
        public bool hasTrench;

        // The game object of the unit's trench (if any) (used for culling)
        public GameObject trenchGO;

        // The TRS matrix of the unit's trench
        public Matrix4x4 trenchTRS;

        // Whether the unit was blown up when it was wrecked
        public bool wasBlownUp;

        // How long the wreck has been in play
        public float timeAlive;

        public UnitWreckRecord(CamoParameters camoParams, UnitLandMPSVisualRig visualRig, GameObject go, Transform hullTr, Transform turretTr, Transform trenchTr, Matrix4x4 trenchTRS, bool wasBlownUp) {
            // Camo parameters and the visual rig are required; the game object and the transforms
            // may be null.
            this.camoParams = camoParams ?? throw new ArgumentNullException(nameof(camoParams));
            this.visualRig = visualRig ?? throw new ArgumentNullException(nameof(visualRig));
            this.coreGO = go;
            this.hullTr = hullTr;
            this.turretTr = turretTr;
            // The trench flag comes from whether a trench transform was passed; when it is null,
            // trenchGO is null too.
            this.hasTrench = trenchTr != null;
            this.trenchGO = hasTrench ? trenchTr.gameObject : null;
            this.wasBlownUp = wasBlownUp;
            this.trenchTRS = trenchTRS;
        }
    }

    /// <summary>
    /// Wrapper objects for the settings necessary to spawn a wreck in the wreck manager for static units.
    /// </summary>
    public class StaticWreckRecord
    {
        // The camo parameters for the unit
        public CamoParameters camoParams;

        // The visual rig for the unit
        public UnitStaticMPSVisualRig visualRig;

        // The core game object of the unit (used for culling)
        public GameObject coreGO;

        // The hull transform of the unit
        public Transform hullTr;

        // The turret transform of the unit
        public Transform turretTr;

        // Whether the unit has a trench
        public bool hasTrench;

        // The game object of the unit's trench (if any) (used for culling)
        public GameObject trenchGO;

        // The TRS matrix of the unit's trench
        public Matrix4x4 trenchTRS;

        // How long the wreck has been in play
        public float timeAlive;

        public StaticWreckRecord(CamoParameters camoParams, UnitStaticMPSVisualRig visualRig, GameObject go, Transform hullTr, Transform turretTr, Transform trenchTr, Matrix4x4 trenchTRS) {
            // Same rules as the unit record: camo parameters and rig are required, and the trench
            // flag comes from trenchTr.
            this.camoParams = camoParams ?? throw new ArgumentNullException(nameof(camoParams));
            this.visualRig = visualRig ?? throw new ArgumentNullException(nameof(visualRig));
            this.coreGO = go;
            this.hullTr = hullTr;
            this.turretTr = turretTr;
            // Without a trench transform, hasTrench is false and trenchGO is null.
            this.hasTrench = trenchTr != null;
            this.trenchGO = hasTrench ? trenchTr.gameObject : null;
            this.trenchTRS = trenchTRS;
        }
    }

    /// <summary>
    /// Wrapper objects for the settings necessary to spawn a wreck in the wreck manager for a helicopter unit.
    /// </summary>
    public class HeloWreckRecord
    {
        // The visual rig for the unit
        public UnitHeloMPSVisualRig visualRig;

        // The core game object of the unit (used for culling)
        public GameObject coreGO;

        // The given position of the spawn
        public Vector3 position;

        // The given rotation of the spawn
        public Quaternion rotation;
        // How long the wreck has been in play
        public float timeAlive;

        public HeloWreckRecord(UnitHeloMPSVisualRig visualRig, GameObject coreGO, Vector3 position, Quaternion rotation) {
            // Only the rig is required; coreGO may be null.
            this.visualRig = visualRig ?? throw new ArgumentNullException(nameof(visualRig));
            this.coreGO = coreGO;
            this.position = position;
            this.rotation = rotation;
        }
    }

    /// <summary>
    /// Wrapper objects for the settings necessary to spawn a wreck in the wreck manager for an air unit.
    /// </summary>
    public class AirUnitWreckRecord
    {
        // The visual rig for the unit
        public AirUnitVisualRig visualRig;

        // The given position of the spawn
        public Vector3 position;


        public AirUnitWreckRecord(AirUnitVisualRig visualRig, Vector3 position) {
            // The rig is required; this record has no game object to cull.
            this.visualRig = visualRig ?? throw new ArgumentNullException(nameof(visualRig));
            this.position = position;
        }
    }

    /// <summary>
    /// Wrapper objects for the settings necessary to spawn a wreck, structural piece, in the wreck manager.
    /// </summary>
    public class WreckPieceRecord
    {
        // The prefab of the piece
        public GameObject prefabRef;


        // The given position of the spawn
        public Vector3 pos;


        // The given rotation of the spawn
        public Quaternion rot;
     
        public WreckPieceRecord(GameObject prefabRef, Vector3 pos, Quaternion rot) {
            // The prefab is required, since the piece is spawned from it.
            this.prefabRef = prefabRef ?? throw new ArgumentNullException(nameof(prefabRef));
            this.pos = pos;
            this.rot = rot;
        }
    }
}
