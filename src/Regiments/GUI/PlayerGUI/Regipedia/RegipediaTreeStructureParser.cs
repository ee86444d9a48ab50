/*
 * Builds a clickable tree of headers, separators and leaves from a hierarchy of Transforms tagged
 * with RegipediaStructureMarker. UpdateHierarchy clears the view, places a root item and starts
 * ParseHierarchy on treeStructure. ParseHierarchy walks that hierarchy depth first: it creates one
 * tree item per marked child, attaches it to its parent item through MakeTreeObject, and recurses
 * with a deeper indent. Headers and leaves are collected into allHeaders and allLeaves so the tree
 * view can subscribe to them, and each item's height is added to the view's height.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia {
	public class RegipediaTreeStructureParser : MonoBehaviour {

		[SerializeField] GameObject leafPrefab;

		[SerializeField] GameObject separatorPrefab;

		[SerializeField] GameObject header1Prefab;
		[SerializeField] GameObject header2Prefab;
		[SerializeField] GameObject delimiterPrefab;

		[SerializeField] GameObject rootPrefab;

		[Space(10)]
		[SerializeField] Transform displayPanel;
		[SerializeField] Transform treeStructure;
		[SerializeField] RectTransform treeView;

		//fill these at update hierarchy
		public List<RegipediaTreeHeader> allHeaders { get; protected set; }
		public List<RegipediaTreeLeaf> allLeaves { get; protected set; }

		public void UpdateHierarchy() {

			allHeaders = new List<RegipediaTreeHeader>();
			allLeaves = new List<RegipediaTreeLeaf>();

			treeView.ClearChildren();

			RegipediaTreeItem rootItem = Instantiate(rootPrefab, treeView).GetComponent<RegipediaTreeItem>();
			// Only the width is set, to 0; the height keeps its current value and grows by each
			// item's rectHeight during parsing.
			treeView.sizeDelta = new Vector2(0, treeView.sizeDelta.y);

			ParseHierarchy(treeStructure, rootItem, 0);
		}

		void ParseHierarchy(Transform structParent, RegipediaTreeItem parentItem, int indent) {
			// A child without a marker is skipped together with its whole subtree, because the
			// recursion happens only after a marked child.
			foreach( Transform child in structParent.GetImmediateChildren()) {

				RegipediaStructureMarker structMarker = child.GetComponent<RegipediaStructureMarker>();

				//if no structure marker, do nothing
				if(structMarker == null) continue;

				RegipediaTreeItem item = null;
				switch(structMarker.structType) {
					case eStructureType.Header1: {
						item = MakeTreeObject<RegipediaTreeHeader>(child.name, header1Prefab, parentItem);
						item.SetIndent(indent);

						RegipediaTreeHeader header = item as RegipediaTreeHeader;
						string[] ids = GetStructMarkerLocIDs(structMarker);
						header.Setup(ids, structMarker.sprite);

						allHeaders.Add(header);
					}
					break;
					case eStructureType.Header2: {
						item = MakeTreeObject<RegipediaTreeHeader>(child.name, header2Prefab, parentItem);
						item.SetIndent(indent);

						RegipediaTreeHeader header = item as RegipediaTreeHeader;
						string[] ids = GetStructMarkerLocIDs(structMarker);
						// Apart from the prefab, the trailing true argument is the only difference
						// from the Header1 setup.
						header.Setup(ids, structMarker.sprite, true);

						allHeaders.Add(header);
					}
					break;
					case eStructureType.Separator: {
						item = MakeTreeObject<RegipediaTreeSeparator>(child.name, separatorPrefab, parentItem);
						(item as RegipediaTreeSeparator).Setup(GetStructMarkerLocIDs(structMarker), structMarker.separatorColor, structMarker.sprite, structMarker.shadowSprite);
						item.SetIndent(indent);
					}
					break;
					case eStructureType.Leaf:
					case eStructureType.UnitLeaf: {
						item = MakeTreeObject<RegipediaTreeLeaf>(child.name, leafPrefab, parentItem);
						item.SetIndent(indent);

						RegipediaTreeLeaf leaf = item as RegipediaTreeLeaf;
						string[] ids = GetStructMarkerLocIDs(structMarker);
						// Leaf and UnitLeaf share one prefab and differ only in this bool, which
						// is true just for UnitLeaf; the marker's own GameObject is handed to the
						// leaf as well.
						leaf.Setup(ids, child.gameObject, structMarker.structType == eStructureType.UnitLeaf, structMarker.sprite, structMarker.LookupID);

						allLeaves.Add(leaf);
					}
					break;
				}

				treeView.sizeDelta += Vector2.up * item.rectHeight;

				// Each nesting level adds 15 to the indent: top-level items get 0, their children
				// 15 and grandchildren 30.
				ParseHierarchy(child, item, indent + 15);
			}
		}

		/// <summary>
		/// Returns locID alone, or three parts when an extra ID is set: locID, a space, then
		/// extraLocID, e.g. {"A", " ", "B"}.
		/// </summary>
		string[] GetStructMarkerLocIDs(RegipediaStructureMarker structMarker) {
			if (!structMarker.extraLocID.IsNullOrEmpty()) {
				return new string[] { structMarker.locID, " ", structMarker.extraLocID };
			} else {
				return new string[] { structMarker.locID };
			}
		}

		T MakeTreeObject<T>(string name, GameObject prefab, RegipediaTreeItem parentItem = null) where T : RegipediaTreeItem {
			// The object is instantiated without a parent; its place in the tree comes from
			// parentItem.AddChild, and with no parentItem it stays unparented.
			GameObject newObj = Instantiate(prefab);
			newObj.name = name;

			T result = newObj.GetComponent<T>();

			//parent to the tree item unless there is none
			if (parentItem != null) {
				parentItem.AddChild(result);
			}

			return result;
		}
	}
}
