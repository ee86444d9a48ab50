/*
 * Tracks one pooled effect instance per unit for a timed platoon buff and counts down its
 * remaining time. UpdateTime is driven from outside with elapsed time. From 5 seconds left the
 * particle systems are stopped, and at zero every instance goes back to the pool. RemoveUnit
 * releases a single unit's instance early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.Platoons
{
    /// <summary>
    /// Manages the GFX effect played when a platoon has platoon rush buff applied.
    /// </summary>
    public class PltBuffGFXRecord : MonoBehaviour
    {
        /// <summary>
        /// Pairs a unit with its spawned instance and caches the instance's ParticleSystem, which
        /// is null when the prefab has none; StopParticles checks for that case.
        /// </summary>
        private class InstanceRecord
        {
            public UnitCore unit;
            public GameObject instance;
            public ParticleSystem psys;

            public InstanceRecord(UnitCore unit, GameObject instance)
            {
                this.unit = unit ?? throw new ArgumentNullException("unit");
                this.instance = instance ?? throw new ArgumentNullException("instance");
                this.psys = instance.GetComponent<ParticleSystem>();
            }
        }

        private GameObject prefab;
        private List<InstanceRecord> records;

        public float timeRemaining;

        public PltBuffGFXRecord(GameObject prefab, float timeRemaining)
        {
            this.prefab = prefab ?? throw new ArgumentNullException("prefab");
            this.records = new List<InstanceRecord>();
            this.timeRemaining = timeRemaining;
        }

        public void UpdateTime(float deltaTime)
        {
            this.timeRemaining -= deltaTime;

            // Stop is called on every update once 5 or fewer seconds remain, not just once, and
            // both checks can fire in the same update.
            if (this.timeRemaining <= 5f)
            {
                StopParticles();
            }

            if (this.timeRemaining <= 0)
            {
                Clear();
            }
        }

        public void AddUnit(UnitCore unit)
        {
            // The instance is placed at the unit's position and parented to its main transform, so
            // it moves with the unit.
            GameObject instance = PoolsManager.Instantiate(prefab, unit.position, Quaternion.identity, unit.mainTransform, true);
            InstanceRecord record = new InstanceRecord(unit, instance);
            this.records.Add(record);
        }

        public void RemoveUnit(UnitCore unit)
        {
            for (int i = 0; i < this.records.Count; i++)
            {
                // Only the first record for the unit is released, so a unit added twice keeps its
                // second instance.
                if (this.records[i].unit != unit) { continue; }

                //found the unit
                PoolsManager.ReleaseInstance(prefab, this.records[i].instance);
                this.records.RemoveAt(i);
                return;
            }
        }

        public void StopParticles()
        {
            for (int i = 0; i < this.records.Count; i++)
            {
                if (this.records[i].psys != null) { this.records[i].psys.Stop(); }
            }
        }

        public void Clear()
        {
            for (int i = 0; i < this.records.Count; i++)
            {
                PoolsManager.ReleaseInstance(prefab, this.records[i].instance);
            }

            // Clear leaves the time unchanged, so every later update at or below zero clears the
            // list again.
            this.records.Clear();
        }
    }
}
