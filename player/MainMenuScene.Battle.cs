using System.Linq;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using UnityEngine;

namespace meldefen.Player
{
    /// <summary>
    /// The battle's own numbers in the content: each mode's income parameters earn deployment
    /// points over time (a flat income curve at the base rate), an Attack battle's AI allies start
    /// with points to buy their first platoons.
    /// </summary>
    public partial class MainMenuScene
    {
        void MakeBattle()
        {
            foreach (var mode in modes)
            {
                var parser = mode.guiSetupPrefab.GetComponent<GameModeSetupParserBase>();
                foreach (var field in parser.GetType().GetFields().Where(f => f.FieldType == typeof(IncomeParameters) && f.Name != "zeroIncome"))
                {
                    var income = (IncomeParameters)field.GetValue(parser);
                    income.DPincomeCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
                    // An Attack battle's allied AI starts with the price of two platoons to buy.
                    if (parser is AtkGameModeSetupParser && field.Name.StartsWith("ai")) income.startingDP = 800;
                }
            }
        }
    }
}
