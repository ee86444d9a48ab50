/*
 * A trench that deactivates its GameObject once the fade-out started by Hide has finished.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units.Rigging;

namespace meldefen.Regiments.Units
{
    public class UnitTrenchController : TrenchControllerBase
    {
        bool disableOnComplete = false;

        protected override void Update()
        {
            base.Update();
            // An exact comparison works because Mathf.MoveTowards returns the target value itself
            // once within one step.
            if (disableOnComplete && fadeVal == fadeTarget)
            {
                gameObject.SetActive(false);
                disableOnComplete = false;
            }
        }

        public override void Show(Vector3 pos, Quaternion rot)
        {
            base.Show(pos, rot);
            // This cancels a pending deactivation, so showing again during a fade-out keeps the
            // object active.
            disableOnComplete = false;
        }

        public override void Hide()
        {
            base.Hide();
            disableOnComplete = true;
        }
    }
}
