/*
 * Scene singleton that routes bar fill values and bullet-point counts to the blue side's or the
 * red side's widgets.
 */
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class VictoryBarPanel : SceneBehaviour
    {
        public static VictoryBarPanel active => ia.instance;
        static SceneSingletonAccessor<VictoryBarPanel> ia = new SceneSingletonAccessor<VictoryBarPanel>();

        public VictoryBar redBar;
        public VictoryBar blueBar;

        public VictoryBarBulletPoints redBullets;
        public VictoryBarBulletPoints blueBullets;

        public void SetBar(float value01, eSides side)
        {
            // Any side other than Blue goes to the red widgets, here and in SetBulletPointCount.
            if (side == eSides.Blue)
            {
                blueBar.SetValue(value01);
            }
            else
            {
                redBar.SetValue(value01);
            }
        }

        public void SetBulletPointCount(int count, eSides side)
        {
            if (side == eSides.Blue)
            {
                blueBullets.SetBulletCount(count);
            }
            else
            {
                redBullets.SetBulletCount(count);
            }
        }
    }
}
