using meldefen.Regiments.GUI.WorldGUI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.UserActions
{
    /// <summary>
    /// Shows line-of-sight rings around the cursor, or around the first selected platoon while
    /// ranges are on, and refreshes one mesh per frame to spread the cost.
    /// </summary>
    public class DisplayRadialLOSUserAction : UserAction
    {
        private enum eState
        {
            Idle,
            Active
        }

        // NOTE: RATHER than having meshes covering whole map, better use timeout-like system -
        // After X seconds meshes would decrementaly hide one by one. For an 8km radius mesh there
        // are like 8.000 points. Assuming ~30 meshes, there will be like 150.000 visible points.
        public MeshRenderer blipMr;
        public LOSToolRanges losRanges;
        public GameObject radialMeshPrefab;
        [Header("In step counts, not meters!")]
        public List<IntRange> ranges;
        public float fallBackVisionRange = 500f;
        public float step = 20;
        private eState state;
        List<LOSToolRadialMesh> radialMeshes;
        // Update counter
        private int counter;
        // Epsilon movement, max is 15m in both dims
        private Vector3 prevPos;
        // Snapping to a grid is super ugly while moving, but once stopped looks way better
        private Vector3 snapPos;
        private bool requestFullUpdate;

        protected override void Start()
        {
            base.Start();
            losRanges.Setup();
            losRanges.Hide();

            radialMeshes = new List<LOSToolRadialMesh>();
            // Max vision range is hardcoded. Not great/bad
            float maxVisRange = VisionConsts.MaxVisionLimit;
            // Ranges are in step units, so with step 20 a range of 10 to 25 builds a mesh covering
            // 200 m to 500 m.
            for (int i = 0; i < ranges.Count; i++)
            {
                IntRange r = ranges[i];
                radialMeshes.Add(
                    MakeRadialMesh(r.floor * step, r.ceil * step)
                    );
            }
            radialMeshes.ForEach(r => r.Hide());
            StartCoroutine(MeshUpdateCoroutine());
        }

        private void OnDisable()
        {
            // The meshes are disposed here as well as in OnDestroy, which covers both the disable
            // and the destroy path.
            if (!radialMeshes.IsNullOrEmpty())
                radialMeshes.ForEach(r => r.Dispose());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!radialMeshes.IsNullOrEmpty())
                radialMeshes.ForEach(r => r.Dispose());
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();
            bool selectionIsActive = DisplayRangesUserAction.active.isDisplaying && player.selection.Count > 0;
            // While ranges are displayed, the source is the first selected platoon; otherwise it
            // is the cursor's terrain point.
            Vector3 pos = selectionIsActive ? player.selection.list[0].position : CursorData.active.terrainPosition;
            pos = pos.PositiveY();
            // Eye height is the treetop fly level for a selected helicopter and 6 m otherwise.
            pos += Vector3.up *
                (selectionIsActive && player.selection.list[0].parameters.isHelicopter
                ? GLOBALS.TREETOP_FLY_LEVEL : 6f);
            // Peform a full meshes update
            if (prevPos.DistTo(pos) > 15f) requestFullUpdate = true;
            prevPos = pos;
            // Meshes are built at a position snapped to a 5 m grid, while the blip follows the
            // unsnapped position.
            snapPos = pos.SnapToXZGrid(5, 5);

            if (Input.GetKey(SettingsManager.active.controlsSettings.Hotkey_LOSTool) && !inputState.isInputDisabled
                && CursorData.active.isInPlayField)
            {
                Display(pos, true);
            }
            else if (DisplayRangesUserAction.active.isDisplaying) // Also display whenever range is on
            {
                // Without the hotkey the radial meshes still show while ranges are displayed, but
                // the LOS range rings are hidden.
                Display(pos, false);
            }
            else
            {
                Hide();
            }
        }

        private void Display(Vector3 pos, bool showRangeRings)
        {
            if (showRangeRings)
                losRanges.Show(pos.GetAlignedPosition());
            else
                losRanges.Hide();
            radialMeshes.ForEach(r => r.UpdatePos(pos));
            blipMr.enabled = true;
            blipMr.transform.position = pos.GetAlignedPosition();
            state = eState.Active;
        }

        private void Hide()
        {
            losRanges.Hide();
            blipMr.enabled = false;
            radialMeshes.ForEach(r => r.Hide());
            // Resetting the counter makes the next activation start its refresh cycle from mesh 0.
            counter = 0;
            state = eState.Idle;
        }

        // NOTE: ATM the update is fairly crap achieving only ~40-45fps. Because full
        // frame update consists of: SceneUpdate() + [32]RadialMesh.OnPosUpdate().
        // There are two solutions for this:
        // * Increase Update Interval
        // + everything is updated at once, limiting the possibility of the
        // map updating while player is looking at it.
        // ~ for whatever reason the FPS during update remained the same.. strange.
        // * Use coroutine to make 2-value Update,
        // + is really good, but rapid transition is too ugly, ie. a ring appears, then 1 sec later
        // the other one does..
        // Hence a Coro-based Update, with carefully set delay between frames.
        private IEnumerator MeshUpdateCoroutine()
        {
            // Runs for the object's lifetime at one step per frame; while Idle it only yields.
            while (true)
            {
                if (state == eState.Active)
                {
                    float visRange = GetVisionRange();
                    if (requestFullUpdate)
                    {
                        for (int i = 0; i < radialMeshes.Count; i++)
                        {
                            UpdateMesh(i, visRange);
                        }
                        counter = 0;
                        requestFullUpdate = false;
                    }
                    else
                    {
                        UpdateMesh(counter, visRange);
                        // This moves round-robin, one mesh per frame, so with 30 meshes each is
                        // refreshed every 30 frames; an empty ranges list would divide by zero
                        // here.
                        counter = ++counter % radialMeshes.Count;
                    }
                }
                yield return null;
            }
        }

        private void UpdateMesh(int index, float visRange)
        {
            radialMeshes[index].Show();
            radialMeshes[index].UpdateMesh(snapPos + Vector3.up * 6f, visRange);
        }

        private LOSToolRadialMesh MakeRadialMesh(float from, float to)
        {
            var go = radialMeshPrefab.Instantiate();
            go.transform.SetParent(this.transform);
            var result = go.GetComponent<LOSToolRadialMesh>();
            result.Setup(from, to, step);
            return result;
        }

        private float GetVisionRange()
        {
            float result = 0f;
            for (int i = 0; i < player.selection.Count; i++)
            {
                PlatoonCore plt = player.selection.list[i];
                // Null entries in the selection are skipped.
                if (plt.isNull()) continue;
                result = Mathf.Max(result, plt.vision.platoonSensor.GetMaxVisionRange());
            }

            // The result is never below the fallback range times the override modifier, so an
            // empty selection still gets a usable range, and never above the global vision limit.
            return Mathf.Clamp(result, fallBackVisionRange * GLOBALOVERRIDES.VISRANGE_MOD,
                VisionConsts.MaxVisionLimit);
        }
    }
}
