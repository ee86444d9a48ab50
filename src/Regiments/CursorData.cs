/*
 * Samples what is under the mouse each frame and publishes it through the CursorData.active
 * singleton: whether the pointer is over blocking UI, which platoons and air units it is over, and
 * the terrain point, cover and mobility beneath it. CursorData only holds the results. The nested
 * CursorDataUpdater fills them; it is created in OnSceneSetUp, dropped in OnSceneUnloading, and
 * driven from Update only while allowUpdates is set. Each pass casts rays into fixed buffers,
 * builds the platoon list, derives the hover state, then the terrain data, in that order because
 * each step reads what the earlier ones wrote. CursorQueries holds static hit tests against
 * platoon labels and selection boxes, and the updater uses them while CursorQueries in turn reads
 * CursorData.active.
 */
using meldefen.Mapping;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace meldefen.Regiments
{
    /// <summary>
    /// The CursorData class tells you the status of the mouse cursor (over UI, over plt, over terrain etc.)
    /// </summary>
    public class CursorData : GlobalBehaviour
    {
        /// <summary>
        /// Returns the instance held by ia; CursorQueries.IsPltLabelFocused reads
        /// screenSpacePosition through it.
        /// </summary>
        public static CursorData active { get { return ia.instance; } }

        static SingletonAccessor<CursorData> ia = new SingletonAccessor<CursorData>(false);

        private CursorDataUpdater updater;
        /// <summary>
        /// Gates Update: false until OnSceneSetUp creates the updater and false again once
        /// OnSceneUnloading clears it, so Update never calls into a null updater.
        /// </summary>
        private bool allowUpdates;

        public bool isOverUI { get; protected set; }

        // Platoon list
        public bool isOverPlayerPlt { get; protected set; }
        public bool isOverAlliedPlt { get; protected set; }
        public bool isOverEnemyPlt { get; protected set; }
        public int unitHitCount { get; protected set; }
        /// <summary>
        /// Rebuilt every frame: platoons whose label is under the cursor first, then those hit by
        /// the unit sphere cast; nothing removes duplicates, so one platoon can appear several
        /// times.
        /// </summary>
        public List<PlatoonCore> platoons { get; protected set; }
        /// <summary>
        /// First entry of platoons whatever its side, or null when the list is empty.
        /// </summary>
        public PlatoonCore firstPlatoon { get; protected set; }
        public PlatoonCore playerPlatoon { get; protected set; }
        public PlatoonCore enemyPlatoon { get; protected set; }
        public List<AirUnitCore> airUnits { get; protected set; }

        // Terrain
        public bool isOverTerrain { get; protected set; }
        public bool isOverSpecialTerrain { get; protected set; }
        public bool isOverImpassableTerrain { get; protected set; }
        public bool isInPlayField { get; protected set; }
        public int terrainHitCount { get; protected set; }
        /// <summary>
        /// Set to the terrain hit closest to the camera; when no terrain is hit it keeps the value
        /// from an earlier frame.
        /// </summary>
        public Vector3 terrainPosition { get; protected set; } // only has meaningful value if not over UI
        /// <summary>
        /// Flips the bottom-left mouse origin to a top-left one: on a 1080-pixel-high screen a
        /// mouse y of 80 becomes 1000. The Vector2 is widened to a Vector3 with z of 0.
        /// </summary>
        public Vector3 screenSpacePosition { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }
        public eCover cover { get; protected set; }
        public eMobility mobility { get; protected set; }

        protected override void Awake()
        {
            base.Awake();

            // Created once here; the updater clears and refills them each frame instead of
            // reallocating.
            platoons = new List<PlatoonCore>();
            airUnits = new List<AirUnitCore>();
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            allowUpdates = true;
            updater = new CursorDataUpdater(this);
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            allowUpdates = false;
            updater = null;
        }

        private void Update()
        {
            if (!allowUpdates) return;
            updater.Update();
        }

        // This class handles all of the updates
        protected class CursorDataUpdater
        {
            /// <summary>
            /// Owner whose properties this updater writes every frame.
            /// </summary>
            private CursorData data;
            private Camera mainCam;

            // Raycasts
            private RaycastHit[] terrainHits;
            private RaycastHit[] unitHits;
            private RaycastHit coverHit;
            private RaycastResult graphicRaycastHit;
            private Bounds playBounds;

            public CursorDataUpdater(CursorData data)
            {
                this.data = data;
                // Play bounds and the main camera are fetched once, when the updater is built at
                // scene setup.
                this.playBounds = MapInfo.GetPlayBounds();

                // Fixed 1000-entry buffers reused by the non-allocating casts; only the first
                // unitHitCount and terrainHitCount entries belong to the current frame.
                unitHits = new RaycastHit[1000];
                terrainHits = new RaycastHit[1000];
                mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);
            }

            /// <summary>
            /// UpdatePlatoonList reads unitHits from DoRaycasts, StateUpdate reads the platoon list
            /// and the UI hit, and TerrainDataUpdate reads the isOverUI that StateUpdate sets.
            /// </summary>
            public void Update()
            {
                DoRaycasts();
                UpdatePlatoonList();
                StateUpdate();
                TerrainDataUpdate();
            }

            // This function carries out the raycasts that will be used in other functions. 
            // They are stored in the arrays at the top of this script. 
            private void DoRaycasts()
            {
                data.unitHitCount = CustomRaycast.SpherecastAllCamToCursorNonAlloc(GLOBALS.LAYER_UNIT_ACTIVE_BIT_MASK, unitHits, 7);
                data.terrainHitCount = CustomRaycast.RaycastAllCamToCursorNonAlloc(
                    GLOBALS.LAYER_TERRAIN_BIT_MASK, terrainHits);

                // Takes the UI element the input module's pointer currently hits; StateUpdate
                // turns it into isOverUI.
                graphicRaycastHit = AccessibleInputModule.active.GetPointerEventData().pointerCurrentRaycast;
            }

            // This function creates the list of platoons.
            private void UpdatePlatoonList()
            {
                data.platoons.Clear();
                data.airUnits.Clear();

                // Label focus is tested with onlyPlayer false, so labels of every side count.
                foreach (PlatoonCore plt in GameQueries.GetAllPlatoons())
                {
                    // Check if platoon's label is focused
                    if (CursorQueries.IsPltLabelFocused(plt, false))
                    {
                        data.platoons.Add(plt);
                    }
                }

                // Check if any platoons are hit
                for (int i = 0; i < data.unitHitCount; i++)
                {
                    PlatoonCore toHit;
                    // A unit collider yields its platoon if it has one; only colliders without a
                    // PlatoonCore are tried as air units.
                    if (unitHits[i].collider.gameObject.TryGetComponentFull<PlatoonCore>(out toHit))
                    {
                        data.platoons.Add(toHit);
                    }
                    else
                    {
                        AirUnitCore toHitAir;
                        if (unitHits[i].collider.gameObject.TryGetComponentFull<AirUnitCore>(out toHitAir))
                        {
                            data.airUnits.Add(toHitAir);
                        }
                    }
                }
            }

            // This function updates all the info to do with terrain.
            // Some of the functions return Vector3.zero, so whatever is calling the function should check the boolean
            // to see if the result is valid
            private void TerrainDataUpdate()
            {
                // isOverUI is already current here because StateUpdate ran just before.
                data.isOverTerrain = data.terrainHitCount != 0 && !data.isOverUI;

                if (data.isOverTerrain)
                {
                    // Starts from the first hit and keeps whichever hit point is nearest the main
                    // camera, e.g. hits 40 and 25 units away leave the 25-unit point.
                    data.terrainPosition = terrainHits[0].point;
                    Vector3 mainCamPos = mainCam.transform.position;
                    for (int i = 1; i < data.terrainHitCount; i++)
                    {
                        if (Vector3.Distance(terrainHits[i].point, mainCamPos) <
                            Vector3.Distance(data.terrainPosition, mainCamPos))
                        {
                            data.terrainPosition = terrainHits[i].point;
                        }
                    }
                }

                // The bounds test uses the _XZ() form of the terrain point.
                data.isInPlayField = data.isOverTerrain && 
                    playBounds.Contains(data.terrainPosition._XZ()) && !data.isOverUI;

                // Outside the play field mobility and cover fall back to Normal and None, which
                // also makes isOverSpecialTerrain false there.
                if (!data.isInPlayField)
                {
                    data.mobility = eMobility.Normal;
                    data.cover = eCover.None;
                }
                else
                {
                    eMobility mobility;
                    eCover cover;
                    MobilityMap.active.GetData(data.terrainPosition, out mobility, out cover);
                    data.mobility = mobility;
                    data.cover = cover;
                }

                data.isOverSpecialTerrain = data.mobility != eMobility.Normal || data.cover != eCover.None;
                // Impassable means the navmesh manager found no Land position within 1 unit of
                // terrainPosition; it is evaluated even when no terrain was hit, against the last
                // stored position.
                data.isOverImpassableTerrain = !UNavMeshManager.active.TryGetPosition(data.terrainPosition, out Vector3 _, 1f, eNavQueryType.Land);
            }

            /// <summary>
            /// Update cursor state, like what the cursor is hovering / raycasting.
            /// </summary>
            private void StateUpdate()
            {
                // Null checks _needed_
                data.isOverUI = graphicRaycastHit.gameObject != null && 
                    graphicRaycastHit.gameObject.layer == GLOBALS.LAYER_UI_BIT_OFFSET && // UI layer
                    !graphicRaycastHit.gameObject.CompareTag("UI_DontBlock"); 

                // Every hover field is reset each frame so a platoon the cursor has left is not
                // still reported.
                data.firstPlatoon = null;
                data.playerPlatoon = null;
                data.enemyPlatoon = null;

                data.isOverAlliedPlt = false;
                data.isOverPlayerPlt = false;
                data.isOverEnemyPlt = false;

                // first n' npc plt
                if (data.platoons.Count > 0)
                {
                    data.firstPlatoon = data.platoons[0];
                }

                // player or controllable plt
                for (int i = 0; i < data.platoons.Count; i++)
                {
                    PlatoonCore plt = data.platoons[i];
                    if (!NullChecks.IsNull(plt) && plt.isPlayerPlatoon && !plt.isSlave)
                    {
                        data.playerPlatoon = plt;
                        data.isOverPlayerPlt = true;
                        break;
                    }
                }

                // enemy plt
                for (int i = 0; i < data.platoons.Count; i++)
                {
                    PlatoonCore plt = data.platoons[i];
                    if (!NullChecks.IsNull(plt) 
                        && plt.side != GameQueries.activePlayer.side && plt.presentation.shouldRender)
                    {
                        data.enemyPlatoon = plt;
                        data.isOverEnemyPlt = true;
                        break;
                    }
                }

                // allied plt
                for (int i = 0; i < data.platoons.Count; i++)
                {
                    PlatoonCore plt = data.platoons[i];
                    if (!NullChecks.IsNull(plt) && plt.side == GameQueries.activePlayer.side)
                    {
                        data.isOverAlliedPlt = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stateless helpers; IsPltLabelFocused needs CursorData.active to exist.
    /// </summary>
    public static class CursorQueries
    {
        /// <summary>
        /// Check if this platoon's label is currently focused by the cursor
        /// </summary>
        public static bool IsPltLabelFocused(PlatoonCore plt, bool onlyPlayer = true)
        {
            // onlyPlayer defaults to true, so non-player platoons only match when the caller
            // passes false.
            if (onlyPlayer && !plt.isPlayerPlatoon) return false;

            if (NullChecks.isNull(plt) || plt.pltLabel == null) return false;

            // The cursor position is top-left based; the true argument lets Rect.Contains accept
            // rects with negative width or height.
            Vector3 cursorPos = CursorData.active.screenSpacePosition;

            if (plt.pltLabel.selectableArea.GetScreenSpaceRect().Contains(cursorPos, true))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if this platoon is currently focused by the cursor
        /// </summary>
        public static bool IsPltFocused(PlatoonCore plt, Rect selectionRect, bool onlyPlayer = true)
        {
            // Returns on the first match of three tests in order: the platoon position inside
            // selectionRect, any unit position inside it, then the label rect overlapping it;
            // slaves and platoons without a label never match.
            if (onlyPlayer && !plt.isPlayerPlatoon) return false;

            if (NullChecks.isNull(plt) || plt.pltLabel == null || plt.isSlave) return false;

            Camera mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);

            Vector3 pltScreenPos = mainCam.WorldToScreenPoint_CorrectY(plt.GetPosition());

            // Check if the platoon transform's position is within selection box
            if (selectionRect.Contains(pltScreenPos, true))
            {
                return true;
            }

            // Check for units within selection box
            foreach (UnitCore unit in plt.enumerableUnits)
            {
                Vector3 unitScreenPos = mainCam.WorldToScreenPoint_CorrectY(unit.position);

                if (selectionRect.Contains(unitScreenPos, true))
                {
                    return true;
                }
            }

            Rect labelScreenbox = plt.pltLabel.selectableArea.GetScreenSpaceRect();

            if (labelScreenbox.Overlaps(selectionRect, true))
            {
                return true;
            }

            return false;
        }
    }
}
