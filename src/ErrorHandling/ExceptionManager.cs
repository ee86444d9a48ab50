/*
 * Hooks Unity's log stream in Awake only in a build, or in the editor when isActiveInEditor is
 * set. Any message other than a plain log or a warning (an error, assert or exception) then quits
 * the application.
 */
using UnityEngine;

namespace meldefen.ErrorHandling
{
    public class ExceptionManager : MonoBehaviour
    {
        public bool isActiveInEditor;

        private void Awake()
        {
            if (isActiveInEditor || WPUtils.isBuild)
                Application.logMessageReceived += HandleException;
        }

        void HandleException(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Log)
                return;

            if (type == LogType.Warning)
                return;

            // Even when hooked in the editor through isActiveInEditor, quitting happens only in a
            // build.
            if (WPUtils.isBuild)
                Application.Quit();
        }
    }
}
