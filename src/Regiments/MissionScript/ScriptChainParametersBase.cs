/*
 * ScriptableObject asset whose subclasses supply a ScriptChainBase through MakeScriptChain.
 */
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    public abstract class ScriptChainParametersBase : ScriptableObject
    {
        public abstract ScriptChainBase MakeScriptChain();
    }
}
