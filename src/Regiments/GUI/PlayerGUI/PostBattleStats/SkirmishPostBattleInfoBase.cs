/*
 * Shared base for skirmish post-battle panels. It hooks SessionFinished at Start and, after the
 * base work, writes the mode and map name plus a localized result line with a matching colour.
 * Results are worded from the player's view: the player's side always appears as Blue, so a player
 * on Red who wins sees the Blue result string in blueColor. A session that did not reach its end
 * shows Aborted in white.
 */
using meldefen.Localization;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Zones;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public abstract class SkirmishPostBattleInfoBase : PostBattleInfoBase
    {
        public L10NTextReplacer modeNameTR;

        public TextMeshProUGUI resultText;
        public L10NTextReplacer resultTR;

        void Start()
        {
            GameController.active.SessionFinished += OnGameFinished;
        }

        protected override void OnGameFinished( eSessionEndType endType )
        {
            base.OnGameFinished( endType );

            //Set name text
            modeNameTR.SetID( GameController.active.gmParams.nameLocID, " - ", MapLoadingController.active.activeScene.nameLocID );

            //Set result text
            resultTR.SetID( GetResultStrings() );
            resultText.color = GetResultColor();
        }

        Color GetResultColor()
        {
            // Outside the end of a session the colour is white; a winner other than Blue or Red
            // also gives white.
            if( !GameController.active.isEndOfSession ) return Color.white;
            else
            {
                eSides winner = GameController.active.winningSide;

                if( winner == eSides.Blue )
                {
                    return GameQueries.IsPlayerRed ? redColor : blueColor;
                }
                else if( winner == eSides.Red )
                {
                    return GameQueries.IsPlayerRed ? blueColor : redColor;
                }
                else
                {
                    return Color.white;
                }
            }
        }

        string[] GetResultStrings()
        {
            if( !GameController.active.isEndOfSession )
            {
                return new string[] { "LS_PostBattle_Result_Aborted" };
            }
            else
            {
                eGameResult gResult = GameController.active.gameResult;
                if( gResult == eGameResult.Draw )
                {
                    return new string[] { "LS_PostBattle_Result_Draw" };
                }
                else
                {
                    eSides winner = GameController.active.winningSide;

                    string s0 = "";

                    if( GameQueries.IsPlayerRed )
                    {
                        // For a player on Red, a Red win maps to the Blue string and any other
                        // winner to the Red string, matching the colour swap in GetResultColor.
                        s0 = winner == eSides.Red ? "LS_PostBattle_Result_Blue" : "LS_PostBattle_Result_Red";
                    }
                    else
                    {
                        s0 = winner == eSides.Blue ? "LS_PostBattle_Result_Blue" : "LS_PostBattle_Result_Red";
                    }

                    string s1 = ResultToLocID( gResult );

                    // Returned as three parts for the text replacer, for example the Blue key, " -
                    // " and the TotalVictory key.
                    return new string[] { s0, " - ", s1 };
                }
            }
        }

        string ResultToLocID( eGameResult gResult )
        {
            // Only Total, Decisive and Marginal map to keys and any other result throws a
            // UnityException. Draw never reaches here because GetResultStrings handles it first.
            if( gResult == eGameResult.Total ) return "LS_PostBattle_Result_TotalVictory";
            else if( gResult == eGameResult.Decisive ) return "LS_PostBattle_Result_DecisiveVictory";
            else if( gResult == eGameResult.Marginal ) return "LS_PostBattle_Result_MarginalVictory";
            else throw new UnityException( "Invalid game result" );
        }
    }
}
