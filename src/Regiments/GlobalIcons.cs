/*
 * Holds one sprite for each game-mode difficulty on a singleton reached through active, and maps a
 * difficulty value to its sprite.
 */
using UnityEngine;

namespace meldefen.Regiments
{
	/// Stores useful sprites for the game
	/// -------------------
	public class GlobalIcons : MonoBehaviour
	{
		public static GlobalIcons active => ia.instance;
		private static SingletonAccessor<GlobalIcons> ia = new SingletonAccessor<GlobalIcons>();
		//--------------------------

	    //difficulty stuff
	    public Sprite diff_Easy;
	    public Sprite diff_Med;
	    public Sprite diff_Hard;
	    public Sprite diff_Master;
	    public Sprite GetDifficultySprite(eModeDifficulty diff)
	    {
	        switch (diff)
	        {
	            case eModeDifficulty.Easy:
	                return diff_Easy;
	            case eModeDifficulty.Medium:
	                return diff_Med;
	            case eModeDifficulty.Hard:
	                return diff_Hard;
	            case eModeDifficulty.Master:
	                return diff_Master;
	        }
	        // Only the four listed difficulties return a sprite; any other value reaches this
	        // throw.
	        throw new System.Exception();
	    }
	}
}
