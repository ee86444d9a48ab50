/*
 * Base for scene sites that generate content from their transform. On scene setup it optionally
 * waits one frame and then generates with the transform's local-to-world matrix. Subclasses
 * implement the matrix overload, and the parameterless Generate can also be called directly.
 */
using UnityEngine;
using System.Collections;

namespace meldefen.Mapping
{
    public abstract class SiteBase : SceneBehaviour
    {
        public override bool IS_UPDATE_RECEIVER
        {
            get { return false; }
        }

        public bool autoPlaceOnSetup = true;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            if (autoPlaceOnSetup)
            {
                // With autoPlaceOnSetup off, nothing is generated until Generate is called.
                StartCoroutine(DelayedGenerate());
            }
        }

        IEnumerator DelayedGenerate()
        {
            // Generation runs on the next frame, after this setup call has returned.
            yield return null;
            Generate();
        }

        protected abstract void Generate(Matrix4x4 trs);

        public void Generate()
        {
            Generate(this.transform.localToWorldMatrix);
        }
    }
}
