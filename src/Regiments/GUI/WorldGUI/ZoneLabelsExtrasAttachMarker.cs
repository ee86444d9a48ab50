/*
 * Empty component: it holds no data and does nothing by itself.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{

public class ZoneLabelsExtrasAttachMarker : MonoBehaviour
{

}

}
