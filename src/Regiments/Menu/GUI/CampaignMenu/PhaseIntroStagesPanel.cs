/*
 * Hosts the stage intro map in a layout container. Init clears the container and instantiates the
 * campaign's map prefab under it. It then sets the prefab's RectTransform offsets to zero and
 * initializes its PhaseIntroStageMap. While this panel is enabled it listens to RegimentManager's
 * PhaseSaveChanged and re-runs Init on that same map instance with the manager's current slot
 * record and phase save.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.SaveStates;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class PhaseIntroStagesPanel : MonoBehaviour
    {
        /* static vars & props. */
        private static SingletonAccessor<PhaseIntroStagesPanel> ia = new SingletonAccessor<PhaseIntroStagesPanel>();
        public static PhaseIntroStagesPanel active { get { return PhaseIntroStagesPanel.ia.instance; } }

        /* unity inspector vars */
        public RectTransform layoutFolder;
        /* private vars */
        private GameObject introMapGO;

        /* operational functions */
        private void Awake()
        {
            // Removes any design-time children so only the instantiated map lives in the
            // container.
            this.layoutFolder.ClearChildren();
        }
        private void OnEnable()
        {
            RegimentManager.active.PhaseSaveChanged += this.PhaseSaveChangedHandler;
        }
        private void OnDisable()
        {
            RegimentManager.active.PhaseSaveChanged -= this.PhaseSaveChangedHandler;
        }
        public void Init(WarfareSaveSlotRecord slotRecord, PhaseSaveState phaseSave)
        {
            this.layoutFolder.ClearChildren();
            this.introMapGO = WPUtils.InstantiateUI(slotRecord.campDesc.stageIntroMapPrefab, this.layoutFolder, true);
            var rt = introMapGO.GetComponent<RectTransform>();
            // Zero offsets put the rect's edges on its anchors, so the map takes the area its
            // anchors define inside layoutFolder.
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            this.introMapGO.GetComponent<PhaseIntroStageMap>().Init(slotRecord, phaseSave);
        }
        private void PhaseSaveChangedHandler()
        {
            // Relies on Init having created introMapGO; it reuses that instance rather than
            // instantiating a new prefab.
            this.introMapGO.GetComponent<PhaseIntroStageMap>().Init(RegimentManager.active.slotRecord, RegimentManager.active.phaseSave);
        }
    }
}
