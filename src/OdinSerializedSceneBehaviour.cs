/*
 * Base behaviour that turns the scene loading controller's static events into overridable hooks:
 * OnSceneSetUp, OnSceneActive and OnSceneUnloading. Each handler unsubscribes itself before
 * calling its hook, so a hook runs at most once per subscription. OnDestroy removes any handlers
 * that have not fired, so subclasses overriding Awake or OnDestroy must call the base methods.
 */
using meldefen.Regiments.SceneManagement;
using Sirenix.OdinInspector;

public class OdinSerializedSceneBehaviour : SerializedMonoBehaviour
{

    protected virtual void Awake()
    {
        MapLoadingController.SceneActivated += SceneActive_Internal;
        MapLoadingController.SceneSetUp += SceneSetUp_Internal;
        MapLoadingController.SceneUnloading += SceneUnloading_Internal;
    }

    protected virtual void OnDestroy()
    {
        MapLoadingController.SceneActivated -= SceneActive_Internal;
        MapLoadingController.SceneSetUp -= SceneSetUp_Internal;
        MapLoadingController.SceneUnloading -= SceneUnloading_Internal;
    }

    private void SceneActive_Internal()
    {
        MapLoadingController.SceneActivated -= SceneActive_Internal;

        OnSceneActive();
    }

    private void SceneSetUp_Internal()
    {
        MapLoadingController.SceneSetUp -= SceneSetUp_Internal;

        OnSceneSetUp();
    }

    private void SceneUnloading_Internal()
    {
        MapLoadingController.SceneUnloading -= SceneUnloading_Internal;

        OnSceneUnloading();
    }
    protected virtual void OnSceneActive() { }
    protected virtual void OnSceneSetUp() { }
    protected virtual void OnSceneUnloading() { }
}
