/*
 * Holds a list of tac-aid articles, and Prewarm runs each article's parameter prewarm.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    [CreateAssetMenu(menuName = "Gameplay/ForceSetup/TA List")]
    public class TAList : ScriptableObject
    {
        public List<TacAidArticle> TAs;

        public void Prewarm()
        {
            TAs.ForEach((ta) => ta.tacAidParameters.Prewarm());
        }
    }
}
