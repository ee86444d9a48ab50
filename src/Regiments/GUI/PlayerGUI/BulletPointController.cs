/*
 * Holds the border and fill images of one bullet point. VictoryBarBulletPoints tints the fill with
 * its side colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class BulletPointController : MonoBehaviour
    {
        public Image border;
        public Image fill;
    }
}
