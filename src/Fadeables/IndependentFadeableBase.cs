/*
 * Base for faders that start fully hidden and advance their own fade value every frame. Overrides
 * of Awake or Update that skip the base call lose this behaviour.
 */
namespace meldefen.Fadeables
{
    public abstract class IndependentFadeableBase : FaderBase
    {
        protected virtual void Awake()
        {
            fadeT = 0f;
            targetT = 0f;
        }

        protected virtual void Update()
        {
            UpdateT();
        }
    }
}
