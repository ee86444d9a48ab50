/*
 * Base for components that react to Escape only while the FadeGroup on the same GameObject is
 * ready and visible; subclasses define OnPressed, or override ListenForESC to change the trigger.
 */
using meldefen.Fadeables;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI
{

public abstract class ESCKeyListener : MonoBehaviour
{
	FadeGroup fadeGroup;

	void Start()
	{
		fadeGroup = GetComponent<FadeGroup>();
	}

	void Update()
	{
		if ( !fadeGroup.isReady || !fadeGroup.isVisible ) return;

		ListenForESC();
	}

	protected virtual void ListenForESC()
	{
		if ( UnityEngine.Input.GetKeyDown( KeyCode.Escape ) )
		{
			OnPressed();
		}
	}

	protected abstract void OnPressed();
}
}
