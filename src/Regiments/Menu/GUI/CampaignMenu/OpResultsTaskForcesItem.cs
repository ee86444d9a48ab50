/*
 * Shows a task force's nation logo, type logo and name, or a blank row of dashes when no task
 * force is given.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class OpResultsTaskForcesItem : MonoBehaviour
    {
        public Image nationLogo;
        public Image typeLogo;
        public TextMeshProUGUI tfName;

        public void Init(TaskForceParameters taskForce)
        {

            if (taskForce == null)
            {
                nationLogo.sprite = null;
                typeLogo.sprite = null;
                nationLogo.color = Color.clear;
                typeLogo.color = Color.clear;

                tfName.text = "  ----   ";
                return;
            }

            nationLogo.sprite = taskForce.nationalLogo;
            typeLogo.sprite = taskForce.typeLogo;
            // The colours are reset to white because an earlier null call may have made both logos
            // clear.
            nationLogo.color = Color.white;
            typeLogo.color = Color.white;

            tfName.text = taskForce.displayName;
        }
    }
}
