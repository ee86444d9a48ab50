/*
 * Shared base for the scene's reporters, adding nothing to SceneBehaviour.
 */
namespace meldefen.Regiments.PostBattleReports
{
    public abstract class ReporterBase : SceneBehaviour { }
}
