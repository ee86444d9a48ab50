/*
 * On scene activation, hides the fallback rendering object found through its structure marker, if
 * there is one, then generates the scene-wide rendering objects from input and parents them under
 * a named folder object, which is found or created.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;


namespace meldefen.Regiments
{

    public class SceneRenderingInfraManager : GlobalBehaviour
    {
        [SerializeField]
        SceneRenderingInfraInput input;


        protected override void OnSceneActivated()
        {
            base.OnSceneActivated();
            var fallbackInfra = StructMarkerManager.GetGO(eStructureMarkers.FallbackSceneRenderInfra, true);
            if (fallbackInfra != null) fallbackInfra.SetActive(false);
            var folderGO = LazyInit.FindOrInitObjectByName("___Scene Rendering Infra");
            input.GenerateScenewideInfrastructure().ForEach(go => go.transform.SetParent(folderGO.transform));
        }

    }

}
