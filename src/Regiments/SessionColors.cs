/*
 * Picks unit and UI colours by side from serialized NATO and WP palettes, switching palettes on
 * whether the player counts as blue. IsPlayerBlue decides that: outside a scene it is true, and
 * inside one it is true when the player's coalition is NATO or coalition colours are turned off in
 * settings. The getters read settings and coalition at call time, so a change takes effect on the
 * next call.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class SessionColors: GlobalBehaviour
    {

        private static SingletonAccessor<SessionColors> ia = new SingletonAccessor<SessionColors>(false);
        public static SessionColors active => ia.instance;



        [Space(5)]
        public Color playerWPColor;
        [Space(5)]
        public Color playerNATOColor;
        [Header("When player is NATO")]
        public Color allyNATOColor;
        public Color enemyNATOColor;
        [Header("When player is WP")]
        public Color allyWPColor;
        public Color enemyWPColor;



        private eCoalitions playerCoaliton;


        protected override void OnSceneActivated()
        {
            base.OnSceneActivated();
            playerCoaliton = GameController.active.gmSetup.GetPlayerCoalition();
        }



        public Color GetSideColor(eSides side)
        {
            // Outside a scene the palette is fixed: Blue gets playerNATOColor and Red gets
            // playerWPColor.
            if (!GameQueries.isInScene)
            {
                if (side == eSides.Blue) return playerNATOColor;
                else if (side == eSides.Red) return playerWPColor;
                else return GlobalColors.white;
            }
            bool isPlayerBlue = IsPlayerBlue();
            if (side == eSides.Blue)
            {
                return isPlayerBlue ? playerNATOColor : playerWPColor;
            }
            else if (side == eSides.Red)
            {
                // Red maps to the enemy colour of whichever palette IsPlayerBlue selects; any
                // other side gets white.
                return isPlayerBlue ? enemyNATOColor : enemyWPColor;
            }
            else return GlobalColors.white;
        }

        public Color GetAllyColor()
        {
            return IsPlayerBlue() ? allyNATOColor : allyWPColor;
        }

        /// <summary>
        /// Every side other than Blue, not only Red, gets the enemy colour here.
        /// </summary>
        public Color GetCommanderColor(eSides side)
        {
            bool isPlayerBlue = IsPlayerBlue();
            if (side == eSides.Blue)
            {
                return isPlayerBlue ? active.allyNATOColor : active.allyWPColor;
            }
            else
            {
                return isPlayerBlue ? active.enemyNATOColor : active.enemyWPColor;
            }
        }

        public bool IsPlayerBlue()
        {
            if (!GameQueries.isInScene) return true;
            // With coalition colours off, a WP player also counts as blue, so the NATO palette is
            // used whatever the coalition.
            return GameController.active.gmSetup.GetPlayerCoalition() == eCoalitions.NATO || !SettingsManager.active.gameSettings.UseCoalitionColors;
        }
    }
}
