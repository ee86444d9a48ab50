/*
 * Setup stores the pulse settings, pre-instantiates 300 hidden signature markers, each carrying a
 * random decoration prefab, and starts an endless pulse coroutine. Each pulse plays a sound, then
 * walks the markers in step with the global platoon list, one per frame. A marker is shown near
 * its platoon when that platoon qualifies. It is hidden when the platoon does not qualify or when
 * there are fewer platoons than markers.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using meldefen.Mapping;

namespace meldefen.Regiments.TacAids
{
    public class ReconPulseManager : MonoBehaviour
    {
        public GameObject signaturePrefab;
        private List<ReconPulseSignature> signaturesList;

        /// <summary>
        /// When true, the pulse loop skips the distance check.
        /// </summary>
        bool isInfiniteRange;
        float range;
        float maxMiss;
        float pulsePeriod;

        float nonDetectChance;
        public bool isLOS = false;

        public List<GameObject> addPrefabs;
        public SoundParameters sound;

        public void Setup(GameObject signaturePrefab, List<GameObject> addPrefabs, SoundParameters sound, float maxMiss, float pulsePeriod, float nonDetectChance)
        {
            Setup(signaturePrefab, addPrefabs, sound, Vector3.zero, 20000f, maxMiss, pulsePeriod, nonDetectChance);
            // Set after the delegated Setup, because that overload resets it to false.
            isInfiniteRange = true;
        }

        public void Setup(GameObject signaturePrefab, List<GameObject> addPrefabs, SoundParameters sound, Vector3 position, float range, float maxMiss, float pulsePeriod, float nonDetectChance)
        {
            this.sound = sound;
            this.signaturePrefab = signaturePrefab;
            this.addPrefabs = addPrefabs;
            transform.position = position;
            this.nonDetectChance = nonDetectChance;

            this.range = range;
            isInfiniteRange = false;
            this.maxMiss = maxMiss;
            this.pulsePeriod = pulsePeriod;

            signaturesList = new List<ReconPulseSignature>();

            // The marker count is fixed at 300, so platoons at list index 300 or beyond are never
            // marked.
            for (int ii = 0; ii < 300; ii++)
            {
                GameObject inst = WPUtils.Instantiate(signaturePrefab, transform, false);
                ReconPulseSignature signature = inst.GetComponentInChildren<ReconPulseSignature>();
                signature.Hide();

                // Each marker gets one decoration from addPrefabs, moved to the marker's own
                // position.
                GameObject addInst = WPUtils.Instantiate(addPrefabs.GetRandom(), inst.transform, false);
                addInst.transform.position = inst.transform.position;

                inst.SetActive(false);

                signaturesList.Add(signature);
            }

            StartCoroutine(PulseCoroutine());
        }

        private IEnumerator PulseCoroutine()
        {
            // A full cycle takes 1 s, plus roughly one frame per marker, plus pulsePeriod.
            WaitForSeconds wfs = new WaitForSeconds(pulsePeriod);

            while (true)
            {
                yield return new WaitForSeconds(1f);

                SoundEffectsManager.active.PlaySound(sound, transform.position);
                List<PlatoonCore> currentActivePlts = GameQueries.allPlatoons;

                // Marker i always follows whichever platoon is at index i at that moment. Yielding
                // each step spreads the checks over many frames, so the list can change during a
                // pass.
                for (int ii = 0; ii < signaturesList.Count; ii++)
                {
                    if (ii >= currentActivePlts.Count)
                    {
                        signaturesList[ii].gameObject.SetActiveLazy(false);
                        yield return null;
                        continue;
                    }

                    PlatoonCore plt = currentActivePlts[ii];
                    // Marks only Blue platoons that are alive, unspotted and in range. Each also
                    // has a nonDetectChance of being skipped.
                    if (plt.isNull() || plt.side != eSides.Blue ||
                        Random.value < nonDetectChance || !isInfiniteRange && plt.DistanceTo(transform.position) > range || plt.IsSpotted())
                    {
                        signaturesList[ii].gameObject.SetActiveLazy(false);
                        yield return null;
                        continue;
                    }

                    ReconPulseSignature signature = signaturesList[ii];
                    signature.gameObject.SetActiveLazy(true);
                    Vector3 pos = plt.position.RandomizeCircular(maxMiss);

                    if (!MapInfo.IsPointOnMap(pos))
                        continue;

                    // The pulse period is passed so the marker's fade spans the interval until the
                    // next pulse; Set stretches it by 1.5.
                    signature.Set(plt, pos, pulsePeriod);

                    yield return null;
                }

                yield return wfs;
            }
        }
    }
}
