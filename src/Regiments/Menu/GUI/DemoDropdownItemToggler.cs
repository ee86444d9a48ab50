/*
 * Marks a dropdown item as unavailable in the demo: SetActive disables its toggle, halves the
 * optional label's alpha and spawns a demoHint copy as a child each time it is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI
{

public class DemoDropdownItemToggler : MonoBehaviour
{
	public Toggle toggle;
	public GameObject demoHint;
	public CanvasGroup labelCG_optional;

	void Reset()
	{
		toggle = GetComponent<Toggle>();
	}

	public void SetActive()
	{
		toggle.interactable = false;
		if ( labelCG_optional ) labelCG_optional.alpha = 0.5f;
		Instantiate( demoHint, transform );
	}
}
}
