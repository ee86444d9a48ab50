/*
 * Shows the active player's non-allocated deployment points and the sum of two point pools. Both
 * are refreshed on every scene update once post set-up is done. The count text switches to a
 * warning colour whenever the non-allocated value differs from currentPoints.
 */
using UnityEngine;
using TMPro;
using meldefen.Regiments;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class DeploymentPointsPanel : SceneBehaviour
    {
        public Color colorWhenVisiblePointsNotEqualToReal;
        Color initialColor;

        public TextMeshProUGUI deploymentPointsCount;
        public TextMeshProUGUI deploymentPointsPool;

        Commanders.DeploymentPointsController DPController;

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();
            // Captured before UpdatePoints first recolours the text, so it holds the authored
            // colour.
            initialColor = deploymentPointsCount.color;
            DPController = GameQueries.activePlayer.deploymentPoints;
            UpdatePoints();
        }

        protected override void SceneUpdate()
        {
            // DPController is assigned only in post set-up, so updates that arrive before then are
            // skipped.
            if (!isPostSetUpDone) return;
            UpdatePoints();
        }

        void UpdatePoints()
        {
            string dps = DPController.GetNonAllocatedDPs().ToString();
            deploymentPointsCount.text = dps;

            // Any mismatch between the shown value and currentPoints uses the warning colour;
            // equal values restore initialColor.
            deploymentPointsCount.color = (DPController.GetNonAllocatedDPs() != DPController.currentPoints) ?
                                            colorWhenVisiblePointsNotEqualToReal : initialColor;

            // The "0" format rounds to a whole number. For example, 4.2 + 7.5 = 11.7 is shown as
            // "12".
            float xpToDP = DPController.totalDeathPool + DPController.remainingPointsPool;
            deploymentPointsPool.text = xpToDP.ToString("0");
        }
    }
}
