/*
 * Keeps operation points as a float and exposes the floor as the spendable amount, so 9.9 points
 * cannot pay a price of 10 unless the FREE_OPs override applies to the player commander.
 */
using UnityEngine;

namespace meldefen.Regiments.Commanders {
    public class OperationPointsController : CommanderInfrastructureBase {
        float realOPs;

        public int currentOPs {
            get { return Mathf.FloorToInt(this.realOPs); }
        }

        public void Set(float amount) {
            this.realOPs = amount;
        }

        public void Add(float amount) {
            this.realOPs += amount;
        }

        public bool IsAffordable(int price) {
            return price <= currentOPs || (GLOBALOVERRIDES.FREE_OPs && this.commander is PlayerCommander);
        }

        public void Deduct(float amount) {
            this.realOPs -= amount;
        }
    }
}
