/*
 * Shows a unit's ground or water movement effects according to the surface beneath it. Init
 * gathers PresentationElements and ParticleEmissionFader components from the given effect objects
 * and switches all effects off. OnEnable starts a polling coroutine. Each pass of that coroutine
 * sphere-casts from the sky to classify the surface, then switches on only the matching effect
 * set. Sampling needs allowSampling, which Show sets and Hide clears, plus the base class's
 * _isSetUpDone. With a unit attached, it also needs the platoon to be visible to the player and at
 * a nonzero draw lodLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.GFX;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units.Rigging;
using System.Linq;
using meldefen.Regiments.InstancedDrawers;

namespace meldefen.Regiments.Units
{
    public class MoveEffectsController : SceneBehaviour
    {
        public List<PresentationElements> groundEffects;
        public List<PresentationElements> waterEffects;
        public List<ParticleEmissionFader> faders;

        public bool allowSampling;
        public float sampleRadius;

        protected UnitCore unit;
        /// <summary>
        /// SetUnit and ClearUnit keep this in step with unit; the coroutine reads unit.platoon only
        /// behind a true hasUnit.
        /// </summary>
        protected bool hasUnit;

        public enum eTerrType
        {
            Normal,
            Water
        }

        public eTerrType terrType;

        public void SetUnit(UnitCore unit)
        {
            this.unit = unit;
            hasUnit = true;
        }

        public void ClearUnit()
        {
            this.unit = null;
            hasUnit = false;
        }

        public void Init(List<GameObject> groundEffects, List<GameObject> waterEffects, float sampleRadius)
        {
            this.sampleRadius = sampleRadius;
            // Each list keeps the input order, with one entry per given object taken from that
            // object or its children.
            this.groundEffects = groundEffects.Select(e => e.GetComponentInChildren<PresentationElements>()).ToList();
            this.waterEffects = waterEffects.Select(e => e.GetComponentInChildren<PresentationElements>()).ToList();
            faders = new List<ParticleEmissionFader>();
            // Faders from both effect kinds share one list, so FadeEffects reaches all of them in
            // one pass.
            faders.AddRange(this.groundEffects.Select(e => e.GetComponentsInChildren<ParticleEmissionFader>()).ToList().Flatten());
            faders.AddRange(this.waterEffects.Select(e => e.GetComponentsInChildren<ParticleEmissionFader>()).ToList().Flatten());
            this.groundEffects.ForEach(e => e.ForceSwitch(false));
            this.waterEffects.ForEach(e => e.ForceSwitch(false));
        }

        public void Reparent(Transform newParent)
        {
            for (int i = 0; i < groundEffects.Count; i++)
            {
                groundEffects[i].transform.SetParent(newParent);
            }
            for (int i = 0; i < waterEffects.Count; i++)
            {
                waterEffects[i].transform.SetParent(newParent);
            }
        }

        public void Hide()
        {
            // Clearing allowSampling freezes terrType at its last value until Show is called.
            allowSampling = false;
            SetVisibility(groundEffects, false);
            SetVisibility(waterEffects, false);
        }

        public void Show()
        {
            allowSampling = true;
        }

        void OnEnable()
        {
            // On enable, ground effects start visible and water effects hidden; the coroutine's
            // first pass, after its initial wait, corrects this.
            if (!groundEffects.IsNullOrEmpty())
            {
                SetVisibility(groundEffects, true);
            }
            if (!waterEffects.IsNullOrEmpty())
            {
                SetVisibility(waterEffects, false);
            }

            StartCoroutine(TerrainCheck());
        }

        /// <summary>
        /// This only starts the particle fade-outs; the PresentationElements switch state is left
        /// unchanged.
        /// </summary>
        public void FadeEffects()
        {
            faders.ForEach(f => f.FadeOut());
        }

        IEnumerator TerrainCheck()
        {
            // The random jitter is fixed once per coroutine run: short waits are 0.22–0.25 s and
            // long waits 0.43–0.48 s.
            WaitForSeconds wfs = new WaitForSeconds(0.2f + Random.Range(0.02f, 0.05f));
            WaitForSeconds longWfs = new WaitForSeconds(0.4f + Random.Range(0.03f, 0.08f));
            terrType = eTerrType.Normal;
            yield return wfs;
            while (true)
            {
                bool isVisible = hasUnit && unit.platoon.IsVisibleToPlr() && unit.platoon.draw.lodLevel != 0;
                if ((allowSampling && _isSetUpDone) && (hasUnit ? isVisible : true))
                {
                    // A hit counts as water; a miss counts as normal ground.
                    if (CustomRaycast.SpherecastFromSky(transform.position, sampleRadius, 16, 250))
                    {
                        terrType = eTerrType.Water;
                    }
                    else
                    {
                        terrType = eTerrType.Normal;
                    }
                }

                // When sampling is skipped, visibility is still refreshed using the previous
                // terrType.
                SetVisibility(groundEffects, isVisible && terrType == eTerrType.Normal);
                SetVisibility(waterEffects, isVisible && terrType == eTerrType.Water);
                // High-LOD platoons poll at the short interval; everything else, including having
                // no unit, uses the long one.
                yield return hasUnit && unit.platoon.isHighLOD ? wfs : longWfs;
            }
        }

        void SetVisibility(List<PresentationElements> presentations, bool state)
        {
            for (int i = 0; i < presentations.Count; i++)
            {
                presentations[i].Switch(state);
            }
        }
    }
}
