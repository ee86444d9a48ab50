/*
 * Builds the mission's script chain from the parameters passed to Setup, activates it after scene
 * setup and tears it down when the scene unloads. Setup must run before OnSceneSetUp, because the
 * chain is made there.
 */
using System.Collections;
using System.Collections.Generic;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.MissionScript {
    public class ScriptProcessor : SceneBehaviour {
        private ScriptChainParametersBase scriptChainParameters;
        private ScriptChainBase scriptChain;

        public void Setup(ScriptChainParametersBase scriptChainParameters) {
            this.scriptChainParameters = scriptChainParameters;
        }

        protected override void OnSceneSetUp() {
            base.OnSceneSetUp();
            scriptChain = scriptChainParameters.MakeScriptChain();
            StartCoroutine(ActivationCoroutine());

        }

        protected virtual IEnumerator ActivationCoroutine() {
            yield return null;
            // Together the two yields make Activate run two frames after the coroutine starts.
            yield return null; //Wait til the next frame, since there can be pool instantiations in scene setup.
            scriptChain.Activate();
        }

        protected override void OnSceneUnloading() {
            base.OnSceneUnloading();
            scriptChain.OnDestroy();
        }
    }
}
