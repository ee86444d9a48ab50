/*
 * Toggles controlledGO through SetActiveLazy from the parent FadeGroup. The group counts as hidden
 * only when fadeT is exactly 0, and mode decides whether the object is active while visible or
 * while hidden.
 */
using UnityEngine;

namespace meldefen.Fadeables
{
	public class FadeableObject : DependentFadeableBase
	{
		public GameObject controlledGO;
		public eMode mode;

		void Start()
		{
			UpdateCG();
		}

		private void Update()
		{
			UpdateCG();
		}

		private void UpdateCG()
		{
			if (fg.fadeT == 0f)
				controlledGO.SetActiveLazy(mode == eMode.EnableWhenVisible ? false : true);
			else
				controlledGO.SetActiveLazy(mode == eMode.EnableWhenVisible ? true : false);
		}

		public enum eMode { EnableWhenVisible, DisableWhenVisible }
	}
}
