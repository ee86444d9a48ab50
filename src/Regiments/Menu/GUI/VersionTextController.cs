/*
 * Once, in Start, writes the application's company name, a fixed line and VersionTracker's build
 * ID on separate lines into the TextMeshProUGUI on this GameObject; the component is reached
 * through a scene singleton.
 */
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI
{

public class VersionTextController : MonoBehaviour
{
	public static VersionTextController active => ia.instance;
	static SceneSingletonAccessor<VersionTextController> ia = new SceneSingletonAccessor<VersionTextController>();

	TextMeshProUGUI text;

	void Start()
	{
		text = GetComponent<TextMeshProUGUI>();

		text.text = UnityEngine.Application.companyName + "\nFenreTia\n" + VersionTracker.active.buildID;
	}
}
}
