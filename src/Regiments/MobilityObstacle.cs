/*
 * Represents breachable obstacle lines: a MonoBehaviour owns the whole array with its durability,
 * visuals, visibility and sounds, while plain child objects mark each section as an obstacle and
 * navigation blocker. The factory builds the holder object, its instanced prop, breached-prop and
 * side-coloured footprint arrays, computes evenly spaced section positions, then calls Init, which
 * registers the array and every child with the obstacle manager and navmesh. Platoons wear the
 * array down through any child; when durability reaches zero everything is unregistered, visuals
 * swap to the breached props, and breach effects, map damage and repeated sounds play. Spotting by
 * the Blue side reveals the visuals and applies dirt the first time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using meldefen.Mapping;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Audio;

namespace meldefen.Regiments
{
    using Object = UnityEngine.Object;

    /// <summary>
    /// a single section of an obstacle array blocking maneuver
    /// </summary>
    public class MobilityObstacle : IObstacle
    {
        public MobilityObstacleArray parentObstacle;
        private int navSourceId;
        public eSides side { get; protected set; }
        public Vector3 position { get; protected set; }
        public float radius { get; protected set; }
        /// <summary>
        /// Each section counts as a real blocking obstacle.
        /// </summary>
        public bool isActualObstacle => true;

        public MobilityObstacle(MobilityObstacleArray parentObstacle, Vector3 position, float radius, eSides side)
        {
            this.parentObstacle = parentObstacle;
            this.position = position;
            this.radius = radius;
            this.side = side;
        }

        /// <summary>
        /// Wear applied to any section goes to the shared parent, so all sections breach together.
        /// </summary>
        public void ReduceBy(PlatoonCore plt) { parentObstacle.ReduceBy(plt); }

        public void AddNavObstacle()
        { this.navSourceId = UNavMeshManager.active.AddNavSource(position, Vector3.one * radius * 2.1f, 8); }

        public void RemoveNavObstacle()
        { UNavMeshManager.active.RemoveNavSource(navSourceId); }
    }

    public class MobilityObstacleArray : MonoBehaviour, ISpottable
    {
        public float durability;
        public eSides side;

        /// <summary>
        /// Reduce drives durability with MoveTowards toward zero, so breaching lands on exactly
        /// zero and this equality check holds.
        /// </summary>
        public bool isBreached => durability == 0;
        public int instanceID => cachedInstanceID;
        public ObstacleParameters parameters;
        protected List<Vector3> checkPositions;
        protected VisibleEntity visEntity;
        protected bool isSpotted = false;
        /// <summary>
        /// True while the array has been seen within the last timer period; the timer clears it and
        /// SetVisibility refreshes it.
        /// </summary>
        public bool isSeenRecently = false;

        protected InstancedPropArray propArray;
        protected InstancedPropArray breachedPropArray;
        protected InstancedPropArray footprintArray;
        protected GameObject breachPSPrefab;

        private int cachedInstanceID;
        private MBTimer recentTimer;

        /// <summary>
        /// One child per check position, in the same order, which Reduce relies on when indexing
        /// both lists with one counter.
        /// </summary>
        protected List<MobilityObstacle> childObstacles;

        /// <summary>
        /// Must run once after the component is added; OnEnable has already created the timer by
        /// then because AddComponent on an active object enables it immediately.
        /// </summary>
        public void Init(eSides side, ObstacleParameters parameters, List<Vector3> checkPositions, InstancedPropArray propArray, InstancedPropArray breachedPropArray, InstancedPropArray footprintArray)
        {

            cachedInstanceID = GetInstanceID();
            this.side = side;
            this.checkPositions = checkPositions;
            this.parameters = parameters;
            // Durability starts at the parameter value and is kept on the instance so each array
            // wears down separately.
            this.durability = parameters.durability;

            this.propArray = propArray;
            this.breachedPropArray = breachedPropArray;
            this.footprintArray = footprintArray;
            this.breachPSPrefab = parameters.breachPSPrefab;

            childObstacles = new List<MobilityObstacle>();

            ObstaclesManager.active.Register(this);
            for (int ii = 0; ii < checkPositions.Count; ii++)
            {
                var child = new MobilityObstacle(this, checkPositions[ii], parameters.radius, side);
                child.AddNavObstacle();
                childObstacles.Add(child);
                ObstaclesManager.active.Register(child);
            }

            visEntity = new VisibleEntity(this, eTargetType.Land, side);
            VisibilityManager.active.Register(visEntity);

            breachedPropArray.enabled = false;
            // Intact props and footprint are shown only to viewers who can already see the array:
            // its own side, a spotted array, or the global visibility override.
            propArray.enabled = footprintArray.enabled = IsVisibleToPlr();

            if (IsVisibleToPlr())
            {
                isSpotted = true;
                isSeenRecently = true;
                ApplyMapDirt();
            }
        }

        private void OnEnable()
        {
            // The elapsed handler clears isSeenRecently and the timer auto-restarts, so the flag
            // lapses one period after it was last refreshed.
            recentTimer = TimerManager.active.GetPersistentTimer(10, "mobobst");
            recentTimer.TimerElapsed += () => { isSeenRecently = false; };
            recentTimer.autoRestart = true;
            recentTimer.Start();
        }

        private void OnDisable()
        {
            // Events are cleared before the timer goes back to the manager so the handler no
            // longer touches this object.
            if (recentTimer != null)
            {
                recentTimer.ClearEvents();
                TimerManager.active.RemovePersistentTimer(recentTimer);
            }
        }

        private void Update()
        {
            // Under the global visibility override an unspotted array spots itself as if Blue had
            // direct line of sight.
            if (!isSpotted && GLOBALOVERRIDES.ALL_PRESENTATIONS_VISIBLE)
                SetVisibility(eSides.Blue, eVisibility.DirectLOS);
        }

        public void Debug_Breach() { Reduce(100); }

        public void SetDurability(float value)
        {
            durability = value;
        }

        public bool Reduce(float value)
        {
            // Once breached, further wear is ignored and returns false, so breach handling runs
            // only on the call that reaches zero.
            if (isBreached) return false;

            // Durability 10 with value 4 becomes 6; with value 100 it becomes 0 instead of going
            // negative.
            durability = Mathf.MoveTowards(durability, 0, value);

            if (durability <= 0)
            {
                ObstaclesManager.active.Unregister(this);
                for (int ii = 0; ii < checkPositions.Count; ii++)
                {
                    ObstaclesManager.active.Unregister(childObstacles[ii]);
                    childObstacles[ii].RemoveNavObstacle();
                }

                VisibilityManager.active.Unregister(visEntity);

                // A breached array is treated as spotted and seen, and its visibility entity is no
                // longer tracked.
                isSpotted = true;
                isSeenRecently = true;

                propArray.enabled = false;
                footprintArray.enabled = false;
                breachedPropArray.enabled = true;

                return true;
            }

            // True only for the call that completed the breach, which lets callers fire one-off
            // effects.
            return false;
        }

        public void ReduceBy(PlatoonCore plt)
        {
            // Retreating platoons cause no wear.
            if (plt.isRetreating) return;

            // Wear scales with unit count and frame time, so breaching speed is per second and
            // independent of frame rate.
            float wear = GLOBALS.BREACH_BASE_VAL * plt.unitCount * Time.deltaTime;

            // Checks are ordered: an engineer in special mode gets 3x, engineer armour 4x in any
            // mode, and a mechanized platoon in special mode 1.5x; only the first matching rule
            // applies.
            if (plt.mode.currentMode == ePltMode.Special && plt.parameters.displayType == eDisplayType.Engineer) wear *= 3;
            else if (plt.parameters.displayType == eDisplayType.EngArmor) wear *= 4;
            else if (plt.mode.currentMode == ePltMode.Special && plt.parameters.isMechanized) wear *= 1.5f;

            if (GLOBALOVERRIDES.RAMBO_MODE && plt.isPlayerPlatoon)
            {
                wear *= 20;
            }

            // Effects play only on the frame the array breaches, not on every wear call.
            if (Reduce(wear))
            {
                PlayBreachEffects(plt);
            }
        }

        private void PlayBreachEffects(PlatoonCore plt)
        {
            var pos = plt.GetPosition();
            var rot = WPUtils.LookRotation(pos - transform.position);

            var breachPS = PoolsManager.Instantiate(breachPSPrefab, transform, instantiateInWorldSpace: true);
            // The particle system is placed 90 percent of the way from the platoon to the obstacle
            // centre and faces away from the platoon.
            breachPS.transform.position = Vector3.Lerp(pos, transform.position, 0.9f);
            breachPS.transform.rotation = rot;

            // Breach damages the map in a 20-unit radius at the obstacle centre with particles and
            // fires enabled.
            MapDamageManager.active.ApplyMapDamage(transform.position, new MapDamageData(new MapDamageValues(1, 1, 0, 1), 20, true, true, true, false));

            StartCoroutine(PlaySoundEffects());
        }

        private void ApplyMapDirt()
        {
            // Dirt is laid under every section at the obstacle's radius, without particles, fires
            // or prop reactions.
            checkPositions.ForEach(p => MapDamageManager.active.ApplyMapDamage(p, new MapDamageData(new MapDamageValues(0, 0.5f, 1, 0), parameters.radius, false, false, false, false)));
        }

        private System.Collections.IEnumerator PlaySoundEffects()
        {
            // Plays the breach sound playCount times, each followed by a playDelay wait; the yield
            // instance is reused across iterations.
            var wfs = new WaitForSeconds(parameters.playDelay);
            for (int ii = 0; ii < parameters.playCount; ii++)
            {
                SoundEffectsManager.active.PlaySound(parameters.breachSound, transform.position, true);
                yield return wfs;
            }
        }

        #region ISpottable

        public event Action Spotted;
        public bool IsSpotted() => isSpotted || GLOBALOVERRIDES.ALL_PRESENTATIONS_VISIBLE;
        public bool IsVisibleToPlr() => isSpotted || side == GameQueries.activePlayer.side || GLOBALOVERRIDES.ALL_PRESENTATIONS_VISIBLE;
        public Vector3 GetPosition() => transform.position;

        public void SetVisibility(eSides sensorSide, eVisibility visibility)
        {
            // Only sightings by the Blue side matter, and Spotted fires just on the first one.
            if (visibility != eVisibility.NoLOS && sensorSide == eSides.Blue && !isSpotted) Spotted?.Invoke();

            if (visibility != eVisibility.NoLOS && sensorSide == eSides.Blue)
            {
                // Revealing shows the breached props if already breached, otherwise the intact
                // props and footprint.
                if (isBreached)
                {
                    breachedPropArray.enabled = true;
                    propArray.enabled = false;
                    footprintArray.enabled = false;
                }
                else
                {
                    breachedPropArray.enabled = false;
                    propArray.enabled = true;
                    footprintArray.enabled = true;
                }

                // Dirt is applied once, at the first Blue sighting; Init already applied it when
                // the array started visible.
                if (!isSpotted)
                {
                    ApplyMapDirt();
                }

                isSeenRecently = true;
                isSpotted = true;
                // Restarting the timer keeps isSeenRecently true for another full period after
                // each sighting.
                recentTimer.Start();
            }
        }

        void ISpottable.SetIdentification(eIdentification identification)
        {

        }
        #endregion
    }

    public static class MobilityObstacleFactory
    {
        /// <summary>
        /// Finds or creates the shared folder object that every constructed obstacle holder is
        /// parented to.
        /// </summary>
        public static Transform parentFolder => LazyInit.FindOrInitObjectByName("_Obstacles").transform;

        public static MobilityObstacleArray Construct(Matrix4x4 trs, ObstacleParameters parameters, eSides side)
        {
            // Null parameters are rejected before any object is created.
            if (parameters == null) throw new ArgumentException();

            // The transform is snapped to terrain height first, so props, footprint and sections
            // all start from the grounded pose.
            trs = MapHeightQueries.GetAlignedPosition(trs);
            Vector3 pos = trs._T(); Quaternion rot = trs._R();

            var holder = new GameObject("MobilityObstacle_" + WPUtils.GetRandomID());
            holder.layer = GLOBALS.LAYER_OBSTACLES_BIT_OFFSET;
            holder.transform.SetPositionAndRotation(pos, rot);
            holder.transform.SetParent(parentFolder);

            var propParams = parameters.prop;
            var propOffsets = GetPropPositions(parameters, trs);
            var propTRSes = GetAlignedTRSes(holder, propParams, propOffsets);

            var propArray = holder.AddComponent<InstancedPropArray>();
            propArray.SetAssets(propParams.renderDatas, propParams.castShadow, propParams.layer, propTRSes, propParams.maxRenderDist, propParams.doFrustrumCulling, propParams.camMarker);

            var breachedParams = parameters.breachedProp;
            var breachedPropArray = holder.AddComponent<InstancedPropArray>();
            // Breached props reuse the intact prop transforms so they appear exactly where the
            // intact ones stood.
            breachedPropArray.SetAssets(breachedParams.renderDatas, breachedParams.castShadow, breachedParams.layer, propTRSes, breachedParams.maxRenderDist, propParams.doFrustrumCulling, breachedParams.camMarker);

            WPUtils.Instantiate(parameters.labelPrefab, holder.transform).transform.position = holder.transform.position;

            var templateParams = side == eSides.Blue ? parameters.blueFootprint : parameters.redFootprint;

            var templateArray = holder.AddComponent<InstancedPropArray>();
            // The footprint is one instance scaled to 1.5 times the obstacle radius on X and Z and
            // left unscaled in Y.
            Matrix4x4 scaling = holder.transform.localToWorldMatrix.CopySetS(new Vector3(parameters.radius * 1.5f, 1, parameters.radius * 1.5f));
            templateArray.SetAssets(templateParams.renderDatas, false, templateParams.layer, scaling.AsList(), templateParams.maxRenderDist, propParams.doFrustrumCulling, templateParams.camMarker);

            var obstaclePositions = GetObstaclePositions(parameters, trs);
            // Section positions are snapped to the terrain before Init uses them as obstacle and
            // navigation centres.
            MapHeightQueries.AlignPoints(obstaclePositions);

            var result = holder.AddComponent<MobilityObstacleArray>();
            result.Init(side, parameters, obstaclePositions, propArray, breachedPropArray, templateArray);

            return result;
        }

        public static List<Vector3> GetObstaclePositions(ObstacleParameters parameters, Matrix4x4 trs)
        {
            // Sections are spaced half a radius apart along local X: radius 10 with three sections
            // gives local X of -5, 0 and 5 before the transform is applied.
            return GetSectionPositions(parameters.sectionCount, parameters.radius / 2).Select(p => trs.MultiplyPoint3x4(p)).ToList();
        }

        public static List<Vector3> GetPropPositions(ObstacleParameters parameters, Matrix4x4 trs)
        {
            // Each visual section expands into six prop spots and the flattened list is moved into
            // world space.
            return GetSectionPositions(parameters.visSectionCount, parameters.visRadius)
                .Select(p => GetPlacePositions(p, parameters.visRadius)).ToFlatList().Select(p => trs.MultiplyPoint3x4(p)).ToList();
        }

        private static List<Vector3> GetSectionPositions(int count, float radius)
        {
            var result = new List<Vector3>();

            for (int ii = 0; ii < count; ii++)
            {
                // Positions are centred on zero: count 3 gives -1, 0 and 1 times radius, count 4
                // gives -1.5, -0.5, 0.5 and 1.5.
                var pos = Vector3.right * (ii - (count - 1f) / 2) * radius;
                result.Add(pos);
            }

            return result;
        }

        private static List<Vector3> GetPlacePositions(Vector3 sectionPos, float radius)
        {
            // Six spots per section: the centre, half a radius to the right, and four corners at
            // half a radius forward or back and a quarter radius left or right.
            return new List<Vector3>() { sectionPos + Vector3.forward * 0 + Vector3.right * 0,
            sectionPos + Vector3.forward * 0 + Vector3.right * radius / 2,
            sectionPos + Vector3.forward * radius / 2 + Vector3.right * radius / 4,
            sectionPos + Vector3.forward * radius / 2 - Vector3.right * radius / 4,
            sectionPos + Vector3.back * radius / 2 + Vector3.right * radius / 4,
            sectionPos + Vector3.back * radius / 2 - Vector3.right * radius / 4};
        }

        private static List<Matrix4x4> GetAlignedTRSes(GameObject go, MultiPropParameters propParams, List<Vector3> positions)
        {
            List<Matrix4x4> result = new List<Matrix4x4>();

            for (int ii = 0; ii < positions.Count; ii++)
            {
                var pos = positions[ii];
                pos = MapHeightQueries.GetAlignedPosition(pos, out var hit);

                // Each prop keeps the holder's heading but is tilted to match the ground normal
                // under its grounded position.
                var rot = Quaternion.FromToRotation(Vector3.up, hit.normal) * go.transform.rotation;
                var scale = propParams.visualSize;
                Matrix4x4 trs = Matrix4x4.TRS(pos, rot, scale);
                result.Add(trs);
            }

            return result;
        }
    }
}
