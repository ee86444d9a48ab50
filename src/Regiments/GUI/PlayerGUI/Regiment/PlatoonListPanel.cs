/*
 * Scene-wide panel that lists every platoon stack of the active player across all task forces,
 * over two rows, from a reusable item pool. A change flag makes the next Update rebuild the list.
 * The flag is raised when an article is added to one of the player's task forces, or when the sort
 * setting flips. A rebuild flattens the stacks, grows the pool, and optionally orders them by type
 * group and price. It then hides every item and fills the first ones.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Settings;

using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonListPanel : MonoBehaviour
    {
        /// <summary>
        /// Items per row before the pool spills into row2; Awake pre-creates twice this many items.
        /// </summary>
        public int rowCapacity = 14;

        public GameObject platoonItemPrefab;

        public Transform row1;
        public Transform row2;

        protected int row1Count;
        protected int row2Count;

        /// <summary>
        /// Starts false, so the pre-created items stay hidden until the first article is added or
        /// the setting changes.
        /// </summary>
        protected bool hasChanges;

        List<PlatoonItem> itemPool;

        public static PlatoonListPanel active => ia.instance;
        private static SceneSingletonAccessor<PlatoonListPanel> ia = new SceneSingletonAccessor<PlatoonListPanel>(false);

        //---

        bool doSort;

        void Awake()
        {
            TransformExtensions.ClearChildren(row1);
            TransformExtensions.ClearChildren(row2);

            itemPool = new List<PlatoonItem>();

            ExtendPool(rowCapacity * 2);

            // Sorting is on unless the saved value is something other than 1; a missing key counts
            // as on.
            doSort = (PlayerPrefs.GetInt(SettingsPrefKeys.Game_SortPlatoons, 1) == 1);
        }

        void OnEnable()
        {
            SettingsManager.active.GameSettingsChanged += GameSettingsChangedHandler;
            TaskForce.PltArticleAdded += ArticleAddedHandler;
        }

        void OnDisable()
        {
            if (NullChecks.isNotNull(SettingsManager.active))
            {
                SettingsManager.active.GameSettingsChanged -= GameSettingsChangedHandler;
            }
            TaskForce.PltArticleAdded -= ArticleAddedHandler;
        }

        void GameSettingsChangedHandler()
        {
            var c = SettingsManager.active.gameSettings.SortPlatoons;

            if (doSort != c)
            {
                doSort = c;
                hasChanges = true;
            }
        }

        void ArticleAddedHandler(TaskForce tf, StackBase pltStack)
        {
            // Articles added to other commanders' task forces do not trigger a rebuild.
            if (tf.commander == GameQueries.activePlayer)
            {
                hasChanges = true;
            }
        }

        //---

        void Update()
        {
            if (hasChanges)
            {
                var allStacks = GameQueries.activePlayer.taskForces.Select(tf => tf.pltStacks).ToFlatList();

                ExtendPool(allStacks.Count);

                var sortedStacks = (doSort == true) ?
                     SortStacks(allStacks) : allStacks;

                // SortStacks leaves out any stack whose display type belongs to none of its
                // groups, and those stacks are then not shown.
                if (sortedStacks.Count != allStacks.Count)
                {
                    Debug.LogError(string.Format("allStacks Count {0} not equal to sorted {1}", allStacks.Count, sortedStacks.Count));
                }

                // Everything is hidden first, so items from a longer earlier list do not stay
                // visible.
                for (int i = 0; i < itemPool.Count; i++)
                {
                    itemPool[i].piVis.Hide();
                }

                for (int i = 0; i < sortedStacks.Count; i++)
                {
                    itemPool[i].piVis.Show();
                    itemPool[i].SetStack(sortedStacks[i]);
                }

                hasChanges = false;
            }
        }

        //---

        private List<StackBase> SortStacks(List<StackBase> allStacks)
        {
            // Groups are appended in a fixed order, recon first and supply last. Within each
            // group, TakeTypes puts the priciest stack first.
            var result = new List<StackBase>(allStacks.Count);

            result.AddRange(TakeTypes(allStacks, eDisplayType.Recon, eDisplayType.ReconHelo));

            result.AddRange(TakeTypes(allStacks, eDisplayType.ArmorCompany));

            result.AddRange(TakeTypes(allStacks, eDisplayType.Armored, eDisplayType.EngArmor));

            result.AddRange(TakeTypes(allStacks, eDisplayType.Company));

            result.AddRange(TakeTypes(allStacks, eDisplayType.Mechanized, eDisplayType.Motorized, eDisplayType.Engineer));

            result.AddRange(TakeTypes(allStacks, eDisplayType.TransportHelo));

            result.AddRange(TakeTypes(allStacks, eDisplayType.AntiTank));

            result.AddRange(TakeTypes(allStacks, eDisplayType.Artillery, eDisplayType.MLRS));

            result.AddRange(TakeTypes(allStacks, eDisplayType.Mortar));

            result.AddRange(TakeTypes(allStacks, eDisplayType.AntiAir, eDisplayType.SAM));

            result.AddRange(TakeTypes(allStacks, eDisplayType.AtkHelo));

            result.AddRange(TakeTypes(allStacks, eDisplayType.Command));

            result.AddRange(TakeTypes(allStacks, eDisplayType.Supply, eDisplayType.SupplyHelo, eDisplayType.MDTransport));

            return result;
        }

        private IEnumerable<StackBase> TakeTypes(List<StackBase> allStacks, params eDisplayType[] dispType)
        {
            // This lazy query runs when AddRange enumerates it. Cost is the stack price plus the
            // platoon parameters' price. For example, stacks costing 100 + 20 and 60 + 30 come out
            // 120 first, then 90.
            var result = allStacks.Where(s => dispType.Contains(s.pltParameters.displayType));

            result = result.OrderByDescending(p => p.price + p.pltParameters.price);

            return result;
        }

        //---

        void ExtendPool(int count)
        {
            for (var i = itemPool.Count; i < count; ++i)
            {
                // row1Count counts every item created, so once it reaches rowCapacity all later
                // items go to row2. With the default 14 and 30 stacks, items 0 to 13 sit in row1
                // and 14 to 29 in row2.
                var go = row1Count < rowCapacity ? 
                    WPUtils.InstantiateUI(platoonItemPrefab, row1, true) :
                        WPUtils.InstantiateUI(platoonItemPrefab, row2, true);

                row1Count++;

                var item = go.GetComponent<PlatoonItem>();
                item.piVis.Hide();

                itemPool.Add(item);
            }
        }
    }
}
