/*
 * Re-renders the assigned reflection probe when RebakeProbe is called; the method is protected and
 * virtual, so only this class or subclasses can call it.
 */
using UnityEngine;

namespace meldefen.Regiments.Menu
{
    public class MainMenuReflectionProbeBaker : SceneBehaviour
    {
        public ReflectionProbe reflProbe;

        protected virtual void RebakeProbe()
        {
            reflProbe.RenderProbe();
        }
    }
}
