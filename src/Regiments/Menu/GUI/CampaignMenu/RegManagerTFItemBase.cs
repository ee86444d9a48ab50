/*
 * A base for UI panels that show one task force's platoons and tactical aids from two pools of
 * item objects. The Create methods grow a pool only when more items are needed, then show and fill
 * the first N. Clear hides every pooled item instead of destroying it. Derived panels are expected
 * to call Clear before re-filling, so leftover items from a larger task force stay hidden.
 */
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.SaveStates;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
	public abstract class RegManagerTFItemBase : MonoBehaviour
	{
		[Space(3f)]
		public Transform platoonFolder;
		public Transform tacAidFolder;
		public GameObject platoonItemPrefab;
		public GameObject tacAidItemPrefab;
		protected List<RegManagerPlatoonItem> pltItems;
		protected List<RegInfoTacAidItem> taItems;
		public TaskForceParameters tfParams { get; protected set; }
		public int tfID { get; protected set; }
		/// <summary>
		/// Virtual, so derived panels can scale their instantiated items differently.
		/// </summary>
		public virtual float pltUpscale => 1.25f;
		public virtual float taUpscale => 1.15f;

		private void Awake()
		{
			pltItems = new List<RegManagerPlatoonItem>();
			taItems = new List<RegInfoTacAidItem>();

			// Removes any children placed in the folders, so only pool-created items live there.
			platoonFolder.ClearChildren();
			tacAidFolder.ClearChildren();
		}

		public virtual void Clear()
		{
			// Hides each pooled item without destroying it, so later fills reuse the objects.
			for (int i = 0; i < pltItems.Count; i++)
			{
				pltItems[i].Clear();
				pltItems[i].piVis.Hide();
			}
			for (int i = 0; i < taItems.Count; i++)
			{
				taItems[i].taVis.Hide();
			}
		}

		protected virtual void CreatePlatoonButtons(PhaseSaveState phaseSave, int tfID)
		{
			// This local tfParams hides the property and is looked up from boughtTFs at tfID. The
			// number of platoon items shown comes from the saved stacks for that index.
			TaskForceParameters tfParams = GUIDManager.GuidToSO<TaskForceParameters>(phaseSave.playerSave.boughtTFs[tfID]);
			var stacks = phaseSave.playerSave.tfStacks[tfID].stacks;
			ExpandPlts(stacks.Length);

			for (int i = 0; i < stacks.Length; i++)
			{
				pltItems[i].piVis.Show();
				pltItems[i].SetItem(tfParams, stacks[i], i);
			}
		}

		protected virtual void CreateTacAidButtons(TaskForceParameters tfParams)
		{
			ExpandTAs(tfParams.tacAidArticles.Count);

			for (int i = 0; i < tfParams.tacAidArticles.Count; i++)
			{
				taItems[i].taVis.Show();
				taItems[i].SetArticle(tfParams.tacAidArticles[i]);
			}
		}

		protected void ExpandPlts(int count)
		{
			// With 3 pooled items and 5 stacks, 2 are created. When the pool is already large
			// enough, toCreate is zero or negative and nothing is created.
			int toCreate = count - pltItems.Count;
			for (int i = 0; i < toCreate; i++)
			{
				var go = WPUtils.InstantiateUI(platoonItemPrefab, platoonFolder);
				go.transform.localScale = pltUpscale * Vector3.one;
				var spf = go.GetComponent<RegManagerPlatoonItem>();
				// New items start hidden; the Create methods show only as many as they fill.
				spf.piVis.Hide();
				pltItems.Add(spf);
			}
		}

		protected void ExpandTAs(int count)
		{
			int toCreate = count - taItems.Count;
			for (int i = 0; i < toCreate; i++)
			{
				var go = WPUtils.InstantiateUI(tacAidItemPrefab, tacAidFolder);
				go.transform.localScale = taUpscale * Vector3.one;
				var taf = go.GetComponent<RegInfoTacAidItem>();
				taf.taVis.Hide();
				taItems.Add(taf);
			}
		}
	}
}
