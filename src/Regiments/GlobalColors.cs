using UnityEngine;

namespace meldefen.Regiments
{
	/// Stores useful colors for the game
	/// ---------------
	public class GlobalColors : MonoBehaviour
	{
		public static GlobalColors active => ia.instance;
		/// <summary>
		/// Uses the plain singleton accessor, not the scene one, unlike the scene managers.
		/// </summary>
		private static SingletonAccessor<GlobalColors> ia = new SingletonAccessor<GlobalColors>();
		//--------------------------

		public Color whiteSide = Color.white;

		/// <summary>
		/// Static shortcuts throw if no instance exists.
		/// </summary>
		public static Color white => active.whiteSide;

		public Color _activeColor;
		public static Color activeColor => active._activeColor;

		//All colors used in commander orders log
		public Color log_serviceColor;
		public Color log_clearColor;
		public Color log_posColor;
		public Color log_negColor;
	}
}
