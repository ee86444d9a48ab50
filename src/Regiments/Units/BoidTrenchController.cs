/*
 * Adds completion handling to the fade managed by TrenchControllerBase. After Hide, the object
 * deactivates once fadeVal reaches fadeTarget. After Release, it fades toward 0 and then goes back
 * to the pool. While a release is pending, Show and Hide are ignored so the object cannot be
 * revived. An object that is disabled partway through a release is still released.
 */
using meldefen.Regiments;
using UnityEngine;

namespace meldefen.Regiments.Units
{
    public class BoidTrenchController : TrenchControllerBase
    {
        bool releaseOnComplete;
        bool disableOnComplete;

        public int prefabID;

        protected override void Update()
        {
            base.Update();

            // The comparison uses exact equality, so the action fires only once fadeVal equals
            // fadeTarget.
            if (releaseOnComplete &&  this.fadeVal == this.fadeTarget)
            {
                DoRelease();
            }
            else if (disableOnComplete && this.fadeVal == this.fadeTarget)
            {
                gameObject.SetActive(false);
                disableOnComplete = false;
            }
        }

        private void OnDisable()
        {
            if (releaseOnComplete)
            {
                DoRelease();
            }
        }

        public override void Show(Vector3 pos, Quaternion rot)
        {
            // Ignoring Show keeps a pending release from being cancelled.
            if (releaseOnComplete)
            {
                return;
            }

            base.Show(pos, rot);

            this.disableOnComplete = false;
            this.releaseOnComplete = false;
        }

        public override void Hide()
        {
            if (this.releaseOnComplete)
            {
                return;
            }

            base.Hide();

            this.disableOnComplete = true;
            releaseOnComplete = false;
        }

        public void Release()
        {
            // An inactive object gets no Update and so could never see its fade finish, so it is
            // released immediately.
            if (!this.gameObject.activeSelf)
            {
                DoRelease();
            }
            else
            {
                this.fadeTarget = 0f;
                this.disableOnComplete = false;
                this.releaseOnComplete = true;
            }
        }

        private void DoRelease()
        {
            // Clearing the flags and the fade target means a later reuse from the pool starts
            // without any pending action.
            PoolsManager.ReleaseInstance(prefabID, this.gameObject);
            this.releaseOnComplete = false;
            this.disableOnComplete = false;

            this.fadeTarget = 0f;
        }
    }
}
