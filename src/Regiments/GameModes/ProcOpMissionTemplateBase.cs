/*
 * Empty abstract asset base from which mission templates, such as the attack template, derive.
 */
using UnityEngine;


namespace meldefen.Regiments.GameModes
{
    public abstract class ProcOpMissionTemplateBase : ScriptableObject
    {
    }
}
