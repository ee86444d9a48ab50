/*
 * Base for debug actions; isAllowed rereads the global debug-actions flag on every access.
 */
using meldefen.Regiments.DebugInfo;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public abstract class DebugUserAction : UserAction
	{
		protected bool isAllowed { get => GLOBALOVERRIDES.AreDebugActionsAllowed; }
	}
}
