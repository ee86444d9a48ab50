/*
 * Keeps the scene's registries of visible entities, sensors, platoon identificators and
 * obscurants, and spreads vision work over frames. Each Update copies the obscurant list into a
 * fixed native array for code that reads obscurData and obscurCount, then, outside deployment,
 * steps round-robin through sensors and identificators, six of each per frame. DoArtyCast and
 * DoArtyCasts answer whether one platoon, or any platoon of a side, has line of sight to a point,
 * reusing one LOS caster and result buffer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Unity.Collections;
using meldefen.Mapping;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Vision;

namespace meldefen.Regiments
{

    public class VisibilityManager : SceneBehaviour
    {
        private static SceneSingletonAccessor<VisibilityManager> ia = new SceneSingletonAccessor<VisibilityManager>();
        public static VisibilityManager active => ia.instance;


        /// <summary>
        /// With 3 sensors each one updates twice a frame; with 30 sensors a full cycle takes five
        /// frames.
        /// </summary>
        public const float maxSensorUpdatesPerFrame = 6;
        public const float maxPltIdentifiactorsUpdatesPerFrame = 6;

        private int visPassCnt;
        private int identPassCnt;


        public List<VisibleEntity> visibleEntities { get; protected set; }
        public event Action<VisibleEntity> VisEntAdded;
        public event Action<VisibleEntity> VisEntRemoved;

        public List<ISensor> sensors { get; protected set; }
        public List<PlatoonIdentificator> identificators { get; protected set; }
        public List<ObscurantsData> obscurantDatas { get; protected set; }

        /// <summary>
        /// Allocated with 200 entries in Awake, and only the first obscurCount entries are current,
        /// so at most 200 registered obscurants fit.
        /// </summary>
        public NativeArray<ObscurantsData> obscurData;
        public int obscurCount;

        private LOSMapCaster p2pCaster;
        private LOSCastResult p2pResult;




        protected override void Awake()
        {
            base.Awake();
            visibleEntities = new List<VisibleEntity>(); ;
            sensors = new List<ISensor>();
            identificators = new List<PlatoonIdentificator>();
            obscurantDatas = new List<ObscurantsData>(200);

            obscurData = new NativeArray<ObscurantsData>(200, Allocator.Persistent, NativeArrayOptions.ClearMemory);

            p2pCaster = new LOSMapCaster();
            p2pResult = new LOSCastResult();

        }

        /// <summary>
        /// Frees the native memory and the caster that Awake allocates once.
        /// </summary>
        private void OnDisable()
        {
            obscurData.Dispose();
            p2pCaster.Dispose();
        }


        private void Update()
        {
            // Nothing runs until scene setup has finished.
            if (!isSetUpDone) return;

            obscurCount = obscurantDatas.Count;
            for (int i = 0; i < obscurantDatas.Count; i++)
            {
                obscurData[i] = obscurantDatas[i];
            }

            if (!GameQueries.isInDeployment)
            {
                SensorsUpdate();
                IdentsUpdate();
            }

        }


        private void SensorsUpdate()
        {
            if (sensors.Count > 0)
            {
                for (int i = 0; i < maxSensorUpdatesPerFrame; i++)
                {
                    // The cursor moves before use and wraps with the current count, so removals
                    // cannot leave it out of range: with the cursor at 4 and 10 sensors, this
                    // updates 5 to 9 and then 0, leaving the cursor at 0.
                    visPassCnt = (visPassCnt + 1) % sensors.Count;
                    sensors[visPassCnt].UpdateVisibility();
                }
            }
        }

        private void IdentsUpdate()
        {
            if (identificators.Count > 0)
            {
                for (int i = 0; i < maxPltIdentifiactorsUpdatesPerFrame; i++)
                {
                    identPassCnt = (identPassCnt + 1) % identificators.Count;
                    identificators[identPassCnt].UpdateIdent();
                }
            }
        }



        public void Register(VisibleEntity entity)
        {
            visibleEntities.ExclAdd(entity);
            // Subscribers are notified after the list has been updated.
            VisEntAdded?.Invoke(entity);
        }


        public void Unregister(VisibleEntity entity)
        {
            visibleEntities.ExplRemove(entity);
            VisEntRemoved?.Invoke(entity);
        }


        public void RegisterSensor(ISensor sensor)
        {
            sensors.ExclAdd(sensor);
        }


        public void UnregisterSensor(ISensor sensor)
        {
            sensors.ExplRemove(sensor);
        }


        public void RegisterIdentificator(PlatoonIdentificator pltIdent)
        {
            identificators.ExclAdd(pltIdent);
        }

        public void UnregisterIdentificator(PlatoonIdentificator pltIdent)
        {
            identificators.ExplRemove(pltIdent);
        }


        public void RegisterObscurant(ObscurantsData obscurData)
        {
            // Plain List.Add is used here, so registering the same value twice stores it twice.
            obscurantDatas.Add(obscurData);
        }

        public void UnregisterObscurant(ObscurantsData obscurData)
        {
            obscurantDatas.ExplRemove(obscurData);
        }


        public bool DoArtyCast(PlatoonCore plt, Vector3 to)
        {
            // At or beyond the platoon's max vision range the result is false, and no cast is
            // made.
            float maxDist = plt.parameters.sensorParams.maxVisionRange;
            float flatDist = plt.DistanceTo(to);
            if (flatDist >= maxDist) return false;
            else
            {
                // Both ends are raised by LOS_RAISED_HEIGHT, so the ray runs above each point.
                p2pCaster.CastNonAlloc(plt.position.PositiveY() + Vector3.up * VisionConsts.LOS_RAISED_HEIGHT, to.PositiveY() + Vector3.up * VisionConsts.LOS_RAISED_HEIGHT, maxDist, ref p2pResult);

                // Cover counts as extra distance: with a range of 800 and a distance of 600, a
                // reduction of 150 gives 750 and the point is seen, while 250 gives 850 and it is
                // not.
                if (p2pResult.hasHardBlock || flatDist + p2pResult.visReduction >= maxDist) return false; //if line is hardblocked or cover longer then visRange
                else return true;
            }
        }

        public bool DoArtyCasts(eSides side, Vector3 to)
        {
            foreach (var plt in GameQueries.GetPlatoonsFor(side))
            {
                // Supply platoons and platoons shown as MDTransport never count as observers.
                if (plt.parameters.isSupply || plt.parameters.displayType == eDisplayType.MDTransport) continue;

                // Stops at the first platoon that sees the point; false only when no eligible
                // platoon does.
                if (DoArtyCast(plt, to)) return true;
            }
            return false;
        }
    }
}
