using System.Collections.Generic;
using UnityEngine;

namespace meldefen
{
    /// <summary>
    /// A helper class for a common "update component value" situation.
    /// This class gathers values between its lateUpdate calls,
    /// calls on an abstract updater function with the remembered value
    /// and empties the stored records.
    /// This class can be inherited for a specific setore of values.
    /// </summary>
    public abstract class ValueGateBase : MonoBehaviour
    {
        public enum eMode { Min, Max }
        public eMode mode;

        List<float> receivedValues = new List<float>();

        /// <summary>
        /// LateUpdate runs after all Update calls, so values added during Update are counted in the
        /// same frame.
        /// </summary>
        void LateUpdate()
        {
            if (receivedValues.Count == 0)
            {
                NoValuesHandler();
                return;
            }
            float newValue = GetGateValue();
            UpdateGateValue(newValue);
            // Values are cleared only after use; the empty branch returns early because the list
            // is already empty.
            receivedValues.Clear();
        }

        protected abstract void UpdateGateValue(float value);
        protected abstract void NoValuesHandler();

        /// <summary>
        /// Only called with at least one value, so the infinity seeds are never returned.
        /// </summary>
        protected virtual float GetGateValue()
        {
            if (mode == eMode.Max) return FindMax();
            else return FindMin();
        }

        public void AddValue(float value)
        {
            receivedValues.Add(value);
        }

        float FindMax()
        {
            float max = float.NegativeInfinity;
            for (int i = 0; i < receivedValues.Count; i++)
            {
                max = Mathf.Max(max, receivedValues[i]);
            }
            return max;
        }

        float FindMin()
        {
            float min = float.PositiveInfinity;
            for (int i = 0; i < receivedValues.Count; i++)
            {
                min = Mathf.Min(min, receivedValues[i]);
            }
            return min;
        }
    }
}
