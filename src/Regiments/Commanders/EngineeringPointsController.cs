/*
 * Holds a commander's engineering points as an integer that never drops below zero; the maximum
 * stored by SetParams is not applied by the add, remove or set methods.
 */
using UnityEngine;

namespace meldefen.Regiments.Commanders {
    public class EngineeringPointsController : CommanderInfrastructureBase {
        int MaxEPs;     // just hold it here in separate for some point later


        public int currentEPs {
            get;
            protected set;
        }

        public void SetParams(int maxEPs) {
            MaxEPs = maxEPs;
        }

        public void AddEPs(int value) {
            this.currentEPs = Mathf.Max(this.currentEPs + value, 0);
        }

        public void RemoveEPs(int value) {
            this.currentEPs = Mathf.Max(this.currentEPs - value, 0);
        }

        public void SetEPs(int value) {
            this.currentEPs = Mathf.Max(value, 0);
        }
    }
}
