/*
 * Shop window for buying task forces. It lists one button per shop article of the active player,
 * tracks which button is selected, and buys that article when the buy button is pressed. The list
 * is rebuilt at Start and whenever the shop raises its list-changed event, and each rebuild clears
 * the selection. Update enables the buy button only while an item is selected and its article is
 * available to the active player. Show and Hide fade the task force shop canvas group over 0.15
 * seconds.
 */
using meldefen.Regiments.Shopping;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class TaskForceShopPanel : MonoBehaviour
    {
        public GameObject itemPrefab;
        public Transform listTransform;

        public Button buyButton;
        public Button closeButton;

        public TaskForceShopItemButton selectedItem { get; protected set; }

        private static SceneSingletonAccessor<TaskForceShopPanel> ia = new SceneSingletonAccessor<TaskForceShopPanel>(false);
        public static TaskForceShopPanel active { get { return ia.instance; } }

        void Awake()
        {
            // Clears the selection and any scene-placed list children before the first build in
            // Start.
            ResetSelectedItem();
            listTransform.ClearChildren();
        }

        void Start()
        {
            TFArticlesListChangedHandler();
        }

        void OnEnable()
        {
            buyButton.onClick.AddListener(BuyButtonHandler);
            closeButton.onClick.AddListener(Hide);
            // Assumes the active player already exists when the panel is enabled.
            GameQueries.activePlayer.tfShop.TFArticlesListChanged += TFArticlesListChangedHandler;
        }

        void OnDisable()
        {
            buyButton.onClick.RemoveListener(BuyButtonHandler);
            closeButton.onClick.RemoveListener(Hide);
            GameQueries.activePlayer.tfShop.TFArticlesListChanged -= TFArticlesListChangedHandler;
        }

        void Update()
        {
            // Checked every frame, so changes in availability show at once.
            buyButton.interactable = selectedItem != null
                                     && selectedItem.tfArticleInst.IsRegimentAvailableFor(GameQueries.activePlayer);
        }

        public void Show()
        {
            FadeGroupMarkerManager.GetFadeGroup(eCanvasMarkers.TaskForceShop).FadeIn(0.15f);
            // Opening the window always starts with nothing selected.
            ResetSelectedItem();
        }

        public void Hide()
        {
            UnselectSelectedItem();
            FadeGroupMarkerManager.GetFadeGroup(eCanvasMarkers.TaskForceShop).FadeOut(0.15f);
        }

        public void SetButtonState(bool isActive)
        {
            buyButton.gameObject.SetActiveLazy(isActive);
            closeButton.gameObject.SetActiveLazy(isActive);
        }

        void TFArticlesListChangedHandler()
        {
            // Buttons are recreated below, so the old selection is dropped first.
            ResetSelectedItem();

            listTransform.ClearChildren();

            foreach (var regItem in GameQueries.activePlayer.tfShop.taskForceArticles)
            {
                var itemGO = GameObject.Instantiate(itemPrefab, listTransform);

                var button = itemGO.GetComponent<TaskForceShopItemButton>();
                // The panel subscribes to each new button; selection goes through
                // ItemButtonHandler.
                button.ButtonClicked += ItemButtonHandler;

                button.SetArticle(regItem);

                // The prefab carries both the button and a TaskForceItem card that displays the
                // article's parameters.
                itemGO.GetComponent<TaskForceItem>().SetItem(regItem.parameters);
            }
        }

        private void ResetSelectedItem()
        {
            UnselectSelectedItem();
            // Unhighlights the button before dropping the reference, so the old button does not
            // keep its highlight.
            selectedItem = null;
        }

        private void BuyButtonHandler()
        {
            UnselectSelectedItem();
            GameQueries.activePlayer.tfShop.BuyTFArticle(selectedItem.tfArticleInst);
            // The bought entry is hidden, but selectedItem still points to it until the next
            // reset.
            selectedItem.Hide();
            Hide();
        }

        private void ItemButtonHandler(TaskForceShopItemButton itemButton)
        {
            // Only one button is highlighted at a time; the previous one is cleared first.
            UnselectSelectedItem();

            selectedItem = itemButton;
            selectedItem.SetSelected();
        }

        private void UnselectSelectedItem()
        {
            if (selectedItem != null)
            {
                selectedItem.SetUnselected();
            }
        }
    }
}
