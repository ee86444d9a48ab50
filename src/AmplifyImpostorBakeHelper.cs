/*
 * Stores the inputs and outputs of an impostor bake as serialized fields: a list of source
 * objects, each with a normalize flag, the generated impostor objects, and two shaders. Its only
 * behaviour is switching itself off in a built player at run time.
 */
using System.Collections.Generic;
using UnityEngine;
namespace meldefen
{
    public class AmplifyImpostorBakeHelper : MonoBehaviour
    {
        public List<Record> inputGOs;
        public List<GameObject> impostors;
        public Shader ampImpStdShader;
        public Shader correctImpShader;

        [System.Serializable]
        public class Record
        {
            public GameObject meshObject;
            public bool doNormalize = true;
        }

        private void OnEnable()
        {
            // True only in a built player while playing, so the object stays active in the editor
            // in both edit and play mode.
            if (!Application.isEditor && Application.isPlaying)
                gameObject.SetActive(false);
        }
    }
}
