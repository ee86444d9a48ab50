/*
 * Bar filler whose fill follows the platoon's mode transition progress.
 */
#region Using Directives

#endregion

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class PltModeSwitchBar 	: PltBarFiller 
	{
		#region Protected stuff

		protected override float GetFillProgress() {
			return platoon.mode.transitionProgress;
		}

		#endregion
	}
}
