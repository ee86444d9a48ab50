/*
 * Names the two save kinds, FixedOp and ProcOp, numbered zero and one.
 */
using UnityEngine;
namespace meldefen.Regiments.SaveStates
{
    public enum eSaveType
    {
        FixedOp, ProcOp
    }
}
