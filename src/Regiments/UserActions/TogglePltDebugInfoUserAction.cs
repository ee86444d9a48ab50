/*
 * On Backspace, when debug actions are allowed, hides the debug info of every platoon and then
 * shows it for the first selected platoon, so at most one platoon shows debug info at a time.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class TogglePltDebugInfoUserAction : DebugUserAction
    {
        protected override void SceneUpdate()
        {
            base.SceneUpdate();
            if (!isAllowed) return;

            if (Input.GetKeyUp(KeyCode.Backspace))
            {
                // Everything is cleared first, so pressing Backspace with nothing selected simply
                // turns all debug info off.
                DisableAllDebugControllers();
                if (hasGroupSelected)
                {
                    selection.list[0].GetComponent<PlatoonDebug>().ShowDebugInfo();
                }
            }
        }

        private void DisableAllDebugControllers()
        {
            GameQueries.GetAllPlatoons().ForEach(x => x.debug.HideDebugInfo());
        }
    }
}
