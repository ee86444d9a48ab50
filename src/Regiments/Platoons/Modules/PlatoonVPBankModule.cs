/*
 * Tracks VPs banked by one platoon. AddPoints caps the total at 100, and DrainPoints lowers it
 * with no floor. Each unit removed from that platoon cuts the total by one unit's share of its
 * maximum size. Setup must run first, since it stores the platoon and subscribes to the global
 * event.
 */
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.Platoons.Modules
{
    public class PlatoonVPBankModule : MonoBehaviour
    {
        public float bankedVPs { get; protected set; }
        PlatoonCore plt;

        public void Setup(PlatoonCore plt)
        {
            this.plt = plt;
            PlatoonEvents.UnitRemoved += UnitDeathHandler;
        }

        void OnDisable()
        {
            PlatoonEvents.UnitRemoved -= UnitDeathHandler;
        }

        void UnitDeathHandler(UnitCore unit, UnitDeathEventData uded)
        {
            if (uded == null)
                return;
            if (uded.loss.platoon != plt)
                return;
            float unitFrac = 1f / plt.maxUnitCount;
            // For example, 40 banked with a maximum of 4 units loses 10, leaving 30.
            bankedVPs -= bankedVPs * unitFrac;
            bankedVPs = Mathf.Max(0f, bankedVPs);
        }

        public void AddPoints(float value)
        {
            bankedVPs += value;
            if (bankedVPs > 99.99f)
                bankedVPs = 100f;
        }

        public void DrainPoints(float value)
        {
            bankedVPs -= value;
        }

        void OnDrawGizmos()
        {
            GizmoText.DrawText($"VP: {bankedVPs.ToString("0.0000")}", plt.GetPosition(), Color.green, 12, 12f);
        }
    }
}
