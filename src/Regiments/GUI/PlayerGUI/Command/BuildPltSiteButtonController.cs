/*
 * Drives a deployment-phase button that builds one kind of platoon site, chosen by type. After
 * scene post-setup it reads that site's price and platoon article, then fills the price label and
 * the tooltip. From then on it shows the button only while the active player's
 * engPoints.currentEPs reach that price. Its context marker comes from the scene's
 * BuildPltSiteUserAction whose type matches.
 */
using TMPro;
using meldefen.Regiments;
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.UserActions;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
    public class BuildPltSiteButtonController : CommandButtonController
    {
        public BuildPltSiteUserAction.eBuiltPltType type = BuildPltSiteUserAction.eBuiltPltType.Garrison;
        BuildPltSiteUserAction uaInstance;

        /// <summary>
        /// -1 means the price has not been read yet. IsVisible compares against it, so any
        /// non-negative point total passes until then.
        /// </summary>
        int price = -1;

        public TextMeshProUGUI priceLabel;
        public GameObject priceGO;

        /// <summary>
        /// Unlike the base, validity depends on visibility alone, so the hotkey fires whenever the
        /// button is shown.
        /// </summary>
        public override bool IsValid()
        {
            if( !IsVisible() ) return false;

            return true;
        }

        protected void Awake()
        {
            MapLoadingController.ScenePostSetUp += PostSetupHandler;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // First throws if no BuildPltSiteUserAction in the scene has this type.
            uaInstance = FindObjectsOfType<BuildPltSiteUserAction>().First( ua => ua.type == type );
        }

        void PostSetupHandler()
        {
            if( InputStateController.active.isInDeployment )
            {
                price = PltSiteManager.active.GetPrice( type );
                priceLabel.text = price.ToString();

                var tlTip = GetComponent<PlatoonTooltipCaller>();
                var pArticle = PltSiteManager.active.GetPlatoonArticle( type );
                
                tlTip.SetPltData( pArticle.platoonParameters, null, pArticle );
            }

            // The handler removes itself after its first call, so the event drives it at most once
            // per Awake.
            MapLoadingController.ScenePostSetUp -= PostSetupHandler;
        }

        public override bool IsVisible()
        {
            if( !InputStateController.active.isInDeployment ) return false;

            if( GameQueries.activePlayer.engPoints.currentEPs < price ) return false;

            return true;
        }

        protected override void Update()
        {
            base.Update();

            if( !MapLoadingController.active.isSetupComplete ) return;

            // Covers the case where post-setup finished before the event reached this handler:
            // while price is still -1 the handler is called directly.
            if( price == -1 && MapLoadingController.active.isPostSetupComplete ) PostSetupHandler();

            //UI Visuals update
            UpdateButtonState();

            bool active = IsVisible();
            priceGO.SetActiveLazy( active );
        }

        protected override bool IsInContext()
        {
            return uaInstance.hasContext;
        }
    }
}
