/*
 * Fills the platoon info panel with an icon, a thumbnail, a header with the unit count, specs, a
 * type description, one row per active weapon and a two-column squad list. Show rebuilds every
 * part from the given parameters, so repeated calls replace the earlier content. The panel stays
 * where its layout puts it. OnShow and OnHide fire after each show or hide.
 */
using meldefen.Regiments.Dismounts;
using meldefen.Localization;
using meldefen.Regiments.Platoons;
using UnityEngine;
using System;
using System.Linq;
using MoreLinq;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class PlatoonTooltip : TooltipBase
    {
        private static SceneSingletonAccessor<PlatoonTooltip> sb = new SceneSingletonAccessor<PlatoonTooltip>(false);
        public static PlatoonTooltip active => sb.instance;

        public event Action OnShow;
        public event Action OnHide;

        // params
        [Space(10)] public UnitSpecifications specs;
        public UnityEngine.UI.Image icon;
        public UnityEngine.UI.Image thumbnail;
        public TMPro.TextMeshProUGUI headerText;
        public TMPro.TextMeshProUGUI typeDesc;

        [Space(10)] public GameObject weaponRecordPrefab;
        public Transform weaponLayout;

        [Space(10)] public Transform squadLayout;
        public TMPro.TextMeshProUGUI squadList_L;
        public TMPro.TextMeshProUGUI squadList_R;

        /// <summary>
        /// The panel starts blank until the first Show.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            icon.sprite = null;
            headerText.text = "";
        }

        protected void OnDestroy()
        {
            OnShow = null;
            OnHide = null;
        }

        protected override void MovePanelToCursor()
        {
            // this one on not moving.
        }

        public void Show(PlatoonParameters pltParams, int unitCount)
        {
            base.Show();

            icon.sprite = GetPopUpImage(pltParams);

            Sprite thumbIcon = pltParams.description.thumbnail;
            thumbnail.sprite = thumbIcon;

            // An Image with no sprite draws a plain rectangle in its color, so a missing thumbnail
            // is made fully transparent. White restores the sprite's own colors.
            if (thumbIcon == null)
            {
                thumbnail.color = Color.clear;
            }
            else
            {
                thumbnail.color = Color.white;
            }

            headerText.text = GetPopUpHeader(pltParams, unitCount);

            specs.SetSpecs(pltParams);

            SetWeapons(pltParams);
            // Companies use one fixed description ID instead of the type's own ID.
            typeDesc.text = LocalizationManager.GetString(pltParams.isCompany ? "LS_ClassDesc_Company" : pltParams.description.typeDescLocID);
            SetSquad(pltParams, unitCount);

            OnShow?.Invoke();
        }

        public override void Hide()
        {
            base.Hide();

            OnHide?.Invoke();
        }

        private Sprite GetPopUpImage(PlatoonParameters platoonParameters)
        {
            return PlatoonIcons.active.GetByType(platoonParameters.displayType);
        }

        /// <summary>
        /// Example: unitCount 4 with displayName "A" and squad rig "B" gives "4 x A (B)" when
        /// mechanized, and "4 x A" otherwise.
        /// </summary>
        private string GetPopUpHeader(PlatoonParameters platoonParameters, int unitCount)
        {
            if (platoonParameters.isMechanized)
            {
                return unitCount + " x " + platoonParameters.displayName + " (" + platoonParameters.squadRig.displayName + ")";
            }
            else
            {
                return unitCount + " x " + platoonParameters.displayName;
            }
        }

        private void SetWeapons(PlatoonParameters parameters)
        {
            // Old rows are removed first, so repeated Show calls don't pile up weapon rows.
            weaponLayout.ClearChildren();

            var distWeaponDatas = parameters.unitParameters.weaponRig.GetDistinctWeapons();

            for (int i = 0; i < distWeaponDatas.Count; i++)
            {
                var distWeaponData = distWeaponDatas[i];
                // Inactive weapons get no row.
                if (!distWeaponData.isActive)
                    continue;

                var projCore = distWeaponData.projectilePrefab.GetComponent<ProjectileCore>();

                var weaponRecord = WPUtils.Instantiate(weaponRecordPrefab, weaponLayout, false);
                weaponRecord.GetComponent<TooltipWeaponRecord>().SetWeapon(distWeaponData);
            }

        }

        private void SetSquad(PlatoonParameters parameters, int unitCount)
        {
            // Without a squad rig the whole squad section is hidden, and the list texts keep
            // whatever they held before.
            if (parameters.squadRig == null)
            {
                squadLayout.gameObject.SetActive(false);
                return;
            }

            var list = parameters.GetAllBoids(unitCount);

            squadLayout.gameObject.SetActive(true);

            squadList_L.text = "";
            squadList_R.text = "";

            // Equal boids are counted together. Each distinct entry then alternates between the
            // two columns in the order CountBy yields them.
            var countNames = list.CountBy(b => b);

            var distBoids = countNames.ToList();
            for (int i = 0; i < distBoids.Count; i++)
            {
                // Example: boids A, A, B, C become "2 x A" and "1 x C" on the left and "1 x B" on
                // the right.
                var textField = i % 2 == 0 ? squadList_L : squadList_R;

                var boid = distBoids[i].Key;
                // The localization lookup runs only on the locID, not on the count or weapon
                // text.
                var countString = distBoids[i].Value.ToString() + " x " + LocalizationManager.GetString(boid.locID);

                if (boid.weaponStatsImportant)
                {
                    // The weapon text goes on its own line, in white, under the count line, and
                    // only when the boid marks its weapon stats as important.
                    countString += "\n" + boid.GetWeaponString().TagColor(Color.white);
                }

                textField.text += countString + "\n";
            }

        }
    }
}
