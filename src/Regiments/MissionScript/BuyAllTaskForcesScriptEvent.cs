/*
 * On Start, steps through the active player's task force article list by index, re-reading Count
 * on each pass, and buys each entry it reaches.
 */
#region

using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
public class BuyAllTaskForcesScriptEvent : MonoBehaviour {
    private void Start() {
        for(var i = 0; i < GameQueries.activePlayer.tfShop.taskForceArticles.Count; i++) {
            GameQueries.activePlayer.tfShop.BuyTFArticle(GameQueries.activePlayer.tfShop.taskForceArticles[i]);
        }
    }
}
}
