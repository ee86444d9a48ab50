/*
 * On click, switches to the Regipedia screen and asks its tree view to display the leaf identified
 * by OpsArticle.
 */
using meldefen.Regiments.GUI.PlayerGUI;

namespace meldefen.Regiments.Menu.GUI
{
    public class ToRegOpsArticleButton : ButtonBase
    {
        protected override void ClickHandler()
        {
            FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.Regipedia);
            Regiments.GUI.PlayerGUI.Regipedia.RegipediaTreeView.active.DisplayLeaf("OpsArticle");
        }
    }
}
