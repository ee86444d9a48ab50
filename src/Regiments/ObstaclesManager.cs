/*
 * Gathers registered obstacles and platoons every frame, copies them into fixed-size native
 * buffers, runs a parallel job over the platoons, and writes each platoon's result back into its
 * mobility fields. When a platoon is inside an obstacle with a valid index, that obstacle's
 * ReduceBy is called with the platoon. Unregister only queues individual obstacles, and Update
 * removes them after the job and the write-back, so the obstacle indices the job produced still
 * point at the same entries of indivObstacles. The buffers are allocated in Awake and disposed in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments
{
    public class ObstaclesManager : MonoBehaviour
    {
        // store
        // dingle objects (individually colliding actors, static objects, platoons).
        public List<IObstacle> indivObstacles;
        public List<MobilityObstacleArray> obstacles;
        /// <summary>
        /// Filled by Unregister(IObstacle) and emptied at the end of each Update, after the job
        /// output has been applied.
        /// </summary>
        private List<IObstacle> obstaclesToRemove;

        // platoons here, so that we can run an update over all of them and know our updates execute
        // before AI control calculations
        public List<PlatoonCore> platoons;


        /// <summary>
        /// Scene-wide instance that obstacles and platoons use to register themselves.
        /// </summary>
        public static ObstaclesManager active => ia.instance;
        /// <summary>
        /// Entry i mirrors indivObstacles[i] for the current frame; only the first obstacleCount
        /// entries are meaningful.
        /// </summary>
        public NativeArray<ObstaclesManagerJobs.ObstacleData> obstaclesNatData;
        public NativeArray<ObstaclesManagerJobs.PltData> platoonsNatData;
        /// <summary>
        /// Written by the job per platoon: entry i belongs to platoons[i], and its maxObstacleID
        /// indexes indivObstacles.
        /// </summary>
        public NativeArray<ObstaclesManagerJobs.OutputData> outputNatData;

        private ObstaclesManagerJobs.ObstacleUpdateJob updateJob;
        private static SceneSingletonAccessor<ObstaclesManager> ia = new SceneSingletonAccessor<ObstaclesManager>();

        private void Awake()
        {
            indivObstacles = new List<IObstacle>();
            obstaclesToRemove = new List<IObstacle>();
            obstacles = new List<MobilityObstacleArray>();
            platoons = new List<PlatoonCore>();

            // All three buffers get this capacity, so it bounds how many obstacles and platoons
            // are copied by index each frame.
            var maxSize = 5000; // hardcoded big amount yolo

            // buffers for transferring data to burst jobs
            obstaclesNatData = new NativeArray<ObstaclesManagerJobs.ObstacleData>(maxSize, Allocator.Persistent);
            platoonsNatData = new NativeArray<ObstaclesManagerJobs.PltData>(maxSize, Allocator.Persistent);
            outputNatData = new NativeArray<ObstaclesManagerJobs.OutputData>(maxSize, Allocator.Persistent);

            // Built once with references to the persistent buffers; later frames only update the
            // counts before scheduling.
            updateJob = new ObstaclesManagerJobs.ObstacleUpdateJob(platoonsNatData, obstaclesNatData, outputNatData);
        }

        private void OnDestroy()
        {
            if (obstaclesNatData != null)
                obstaclesNatData.Dispose();

            if (platoonsNatData != null)
                platoonsNatData.Dispose();

            if (outputNatData != null)
                outputNatData.Dispose();
        }

        private void Update()
        {
            // Order matters: the job must finish before UpdatePlatoonsData reads outputNatData,
            // and removals must wait until after that read.
            UpdateJobData();
            UpdatePlatoonsData();

            for (int i = 0; i < obstaclesToRemove.Count; i++)
            {
                indivObstacles.ExplRemove(obstaclesToRemove[i]);
            }
            obstaclesToRemove.Clear();
        }

        private void UpdateJobData()
        {
            JobHandle jobHandle;

            for (int i = 0; i < indivObstacles.Count; i++)
            {
                // Overwrites the buffer from index 0; stale entries past the count stay in place,
                // and the counts set below limit what the job reads.
                obstaclesNatData[i] = new ObstaclesManagerJobs.ObstacleData(indivObstacles[i]);
            }

            for (int i = 0; i < platoons.Count; i++)
            {
                platoonsNatData[i] = new ObstaclesManagerJobs.PltData(platoons[i]);
            }

            updateJob.obstaclesCount = indivObstacles.Count;
            updateJob.pltCount = platoons.Count;

            // One iteration per platoon in batches of 4; Complete blocks the main thread, so the
            // output is ready before this method returns.
            jobHandle = updateJob.ScheduleParallel(platoons.Count, 4, default);
            jobHandle.Complete();
        }

        private void UpdatePlatoonsData()
        {
            for (int i = 0; i < platoons.Count; i++)
            {
                // Same index as the platoon, because the job writes one output per platoon index.
                var output = outputNatData[i];
                platoons[i].mobility.isObstructed = output.isInside;
                platoons[i].mobility.maxObstacleID = output.maxObstacleID;
                platoons[i].mobility.obstacleVal = output.obstacleVal;
                platoons[i].mobility.isInActualObstacle = output.hasActualObstacle;

                // maxObstacleID of -1 means no obstacle was chosen, so nothing is reduced.
                if(output.isInside && output.maxObstacleID != -1)
                {
                    indivObstacles[output.maxObstacleID].ReduceBy(platoons[i]);
                }
            }
        }

        #region Public
        public void Register(IObstacle obstacle)
        {
            // Takes effect at once and is included in the next UpdateJobData.
            this.indivObstacles.ExclAdd(obstacle);
        }

        public void Unregister(IObstacle obstacle)
        {
            // Deferred: the obstacle stays in indivObstacles until the end of the current or next
            // Update.
            this.obstaclesToRemove.Add(obstacle);
        }

        public void Register(MobilityObstacleArray obstacle)
        {
            this.obstacles.ExclAdd(obstacle);
        }

        public void Unregister(MobilityObstacleArray obstacle)
        {
            this.obstacles.ExplRemove(obstacle);
        }

        public void Register(PlatoonCore platoon)
        {
            this.platoons.ExclAdd(platoon);
        }

        public void Unregister(PlatoonCore platoon)
        {
            // Platoons, unlike individual obstacles, are removed immediately.
            this.platoons.ExplRemove(platoon);
        }

        #endregion
    }
}
