/*
 * Names three identification record states, SeenID, TypeID and FullID, numbered zero to two.
 */
using UnityEngine;

namespace meldefen.Regiments.Vision
{
    public enum eIDRecordState
    {
        SeenID, TypeID, FullID
    }
}
