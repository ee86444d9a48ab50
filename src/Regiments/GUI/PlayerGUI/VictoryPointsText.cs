/*
 * On each scene update, writes one side's victory points from VPBank, rounded to a whole number.
 * Red shows RedVPs, and any other side shows BlueVPs.
 */
using meldefen.Regiments.GameModes;
using TMPro;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class VictoryPointsText : SceneBehaviour
    {
        public eSides side;
        public TextMeshProUGUI text;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
        }

        protected override void SceneUpdate()
        {
            text.text = side == eSides.Red ? VPBank.active.RedVPs.ToString("0") : VPBank.active.BlueVPs.ToString("0");
        }
    }
}
