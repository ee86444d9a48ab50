/*
 * Unity component grouping a platoon's core, roach AI, logic and dangerometer references, hidden
 * from the inspector.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
  public class RoachNexus : MonoBehaviour
  {
    [HideInInspector] public PlatoonCore platoon;
    [HideInInspector] public RoachAI roach;
    [HideInInspector] public RoachLogic logic;
    [HideInInspector] public RoachDangerometer danger;
  }
}
