/*
 * Defines an attack mission template asset, created from the editor's asset menu, that adds
 * nothing to its abstract base; its Start and Update bodies are empty.
 */
using meldefen.Localization;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using UnityEngine;


namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/GameMode/ProcOp/AttackMissionTemplate")]
    public class AttackProcOpMission : ProcOpMissionTemplateBase
    {
       
        private void Start()
        {
            
            
        }

       

        

        
        private void Update()
        {
            
        }
    }
}
