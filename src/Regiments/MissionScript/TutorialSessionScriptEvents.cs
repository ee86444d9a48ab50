/*
 * Scene component that holds references to four script events: two platoon-stack spawns, one
 * platoon spawn and one directed airstrike.
 */
using UnityEngine;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.TacAids;
using meldefen.Math3d;
namespace meldefen.Regiments.MissionScript
{
    public class TutorialSessionScriptEvents : MonoBehaviour
    {
        public SpawnPlatoonStackScriptEvent adaSpawn_AAA;
        public SpawnPlatoonStackScriptEvent adaSpawn_SAM;
        public SpawnPlatoonScriptEvent enyHeloSpawn;
        public SpawnDirectedAirstrikeScriptEvent enyAirstrike;
    }
}
