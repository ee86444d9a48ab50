/*
 * Names five phase end results, from PhaseEnd through OperationEnd_ForceLose.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public enum ePhaseEndResult
    {
        PhaseEnd, StageEnd_TotalControl, StageEnd, OperationEnd, OperationEnd_ForceLose
    }
}
