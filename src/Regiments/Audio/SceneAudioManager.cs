/*
 * Empty shared base type for scene-scoped audio managers.
 */
namespace meldefen.Regiments.Audio
{
    public abstract class SceneAudioManager : SceneBehaviour
    {
    }
}
