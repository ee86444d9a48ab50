/*
 * Debug panel that shows one commander at a time through the drawer and lets next and previous
 * buttons step an index through the commanders in GameQueries. OnSceneSetUp wires the buttons and
 * OnDestroy unwires them. The drawer starts hidden, SetState shows or hides it, and SceneUpdate
 * redraws the current commander every update but only while the drawer is visible.
 */
using meldefen.Regiments.Commanders;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.DebugInfo
{
    public class CommanderDebugInfoPanel : SceneBehaviour
    {
        public static CommanderDebugInfoPanel active => instance.instance;
        private static SceneSingletonAccessor<CommanderDebugInfoPanel> instance = new SceneSingletonAccessor<CommanderDebugInfoPanel>(false);

        [SerializeField]
        private CommanderDebugInfoDrawer drawer;
        [SerializeField]
        private Button nextCmdrButton;
        [SerializeField]
        private Button prevCmdrButton;

        private int currentCmdrIndex;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            nextCmdrButton.onClick.AddListener(NextButtonHandler);
            prevCmdrButton.onClick.AddListener(PrevButtonHandler);
            currentCmdrIndex = 0;

            // Starting hidden means nothing is drawn until SetState(true) is called.
            drawer.gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            nextCmdrButton.onClick.RemoveAllListeners();
            prevCmdrButton.onClick.RemoveAllListeners();
        }

        protected override void SceneUpdate()
        {
            if (!drawer.gameObject.activeSelf) { return; }
            drawer.Draw(GameQueries.commanders[currentCmdrIndex]);
        }

        public void SetState(bool isActive)
        {
            drawer.gameObject.SetActive(isActive);
        }

        private void NextButtonHandler()
        {
            // Steps forward and wraps around, so with 3 commanders index 2 goes to 0.
            currentCmdrIndex = (currentCmdrIndex + 1) % GameQueries.commanders.Count;
        }

        private void PrevButtonHandler()
        {
            // Adding Count before the modulo keeps the result non-negative: with 3 commanders
            // index 0 becomes (0 - 1 + 3) % 3 = 2.
            currentCmdrIndex = (currentCmdrIndex - 1 + GameQueries.commanders.Count) % GameQueries.commanders.Count;
        }

    }
}
