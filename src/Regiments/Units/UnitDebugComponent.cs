using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Units {
    /// <summary>
    /// added and removed at runtime to enable text showing on units in gameplay scene
    /// </summary>
    public class UnitDebugComponent : MonoBehaviour 
    {
        UnitCore unit;

        Text text;

        /// <summary>
        /// Needs a Text on the same GameObject and a UnitCore among its parents.
        /// </summary>
        void Start()
        {
            text = GetComponent<Text>();
            unit = GetComponentInParent<UnitCore>();
        }
        
		void Update () {
            text.text = "\n";
        }
    }
}
