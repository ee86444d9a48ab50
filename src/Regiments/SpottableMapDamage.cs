/*
 * Defers a map damage effect until the linked spottable is seen by the player. Make creates a
 * holder object at the point under a shared gameplay folder and calls Init, which applies the
 * damage at once if already visible and otherwise waits for Spotted. Applying the damage, or a
 * null spottable, ends in Clear, which unsubscribes and destroys the holder.
 */
using UnityEngine;

namespace meldefen.Regiments {
    public class SpottableMapDamage : MonoBehaviour {
        public static SpottableMapDamage Make(Vector3 point, MapDamageData mdd, ISpottable spottable) {
            if (NullChecks.IsNull(spottable))
                return null;

            GameObject spotObjectsFolder = LazyInit.FindOrInitObjectInGameplayFolder("SpottableMapDamage");
            // The holder's position is the point later passed to ApplyMapDamage.
            GameObject headObject = new GameObject("SpottableMapDamageInst") { transform = { position = point } };

            headObject.transform.SetParent(spotObjectsFolder.transform);
            var smd = headObject.AddComponent<SpottableMapDamage>();

            smd.Init(mdd, spottable);
            return smd;
        }

        public void Init(MapDamageData mdd, ISpottable spottable) {
            this.mdd = mdd;
            this.spottable = spottable;

            // Make already rejects null, but Init is public and can be called directly.
            if (NullChecks.isNull(spottable)) {
                Clear();
                return;
            }
            
            if (spottable.IsVisibleToPlr()) {
                OnSpotted();
                return;
            }

            // The subscription is removed after the first hit, so the damage is applied only once.
            spottable.Spotted += OnSpotted;
        }

        void Clear() {
            if (NullChecks.isNotNull(spottable))
                spottable.Spotted -= OnSpotted;

            // Destroying the holder ends this instance's role.
            Destroy(gameObject);
        }

        void OnSpotted() {
            MapDamageManager.active.ApplyMapDamage(transform.position, mdd, false);
            Clear();
        }

        MapDamageData mdd;
        ISpottable spottable;
    }
}
