/*
 * Generates the structure hierarchy that the tree parser reads, turning each active
 * RegipediaShowList into GameObjects tagged with RegipediaStructureMarker. A separator list
 * becomes a single separator. Any other list becomes a Header1 folder that holds, in order, an
 * aircraft separator with the air records, the vehicle records with inline type separators, and an
 * infantry separator with the squad records. Each record is an instantiated prefab carrying a
 * UnitLeaf marker, and its Init fills its content. Start builds every list and then asks the tree
 * view to rebuild, so the tree reflects the objects made here.
 */
using meldefen.Localization;
using meldefen.Regiments.Dismounts.Rigging;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia {

	public class RegipediaUnitManager : MonoBehaviour {

		[SerializeField] GameObject unitRecordPrefab;
		[SerializeField] GameObject squadRecordPrefab;
		[SerializeField] GameObject airUnitRecordPrefab;

		[SerializeField] Transform unitLayout;
		/// <summary>
		/// GrabLists refills this list from the RegipediaShowList components in this object's
		/// children; GetComponentsInChildren without includeInactive returns active ones only.
		/// </summary>
		[SerializeField] System.Collections.Generic.List<RegipediaShowList> unitLists;

		void GrabLists() {
			unitLists = GetComponentsInChildren<RegipediaShowList>().ToList();
		}

		void Start() {

			//per list

			unitLists
				.Where(u => u.gameObject.activeInHierarchy)
				.ToList()
				.ForEach(l => {

				//some unit lists are separators of other categories
				MakeList(l);
			});

			// This call must come after the loop, because the parser only sees structure objects
			// that already exist.
			RegipediaTreeView.active.UpdateHierarchy();
		}

		void MakeList(RegipediaShowList unitList) {
			// A separator list adds one separator directly under unitLayout and creates no folder.
			if(unitList.listType == RegipediaShowList.eListType.Separator) {
				MakeSeparator(unitLayout, unitList.sepColor, unitList.locID, unitList.natIcon, unitList.iconShadow);
				return;
			} 

			// This grey is used for every separator inside a folder, while top-level separators
			// use the list's sepColor.
			Color gradColor = new Color(0.36f, 0.36f, 0.36f);

			GameObject folderObject = MakeFolderObject(unitList.listName, unitList.locID, unitList.natIcon);
			// The folder is deactivated so its records stay hidden in place; the parser hands each
			// record's GameObject to its leaf, and the tree view shows an instantiated copy.
			folderObject.SetActive(false);

			//air types

			MakeSeparator(folderObject.transform, gradColor, "LS_UnitDesc_Class_Aircraft", unitList.airTypeIcon, unitList.iconShadow);

			for(int i = 0 ; i < unitList.airUnitRecords.Count ; i++) {

				RegipediaAirUnitShowRecord airRecord = unitList.airUnitRecords[i];

				RegipediaAirUnitRecord airRegipediaRecord = Instantiate(airUnitRecordPrefab, folderObject.transform).GetComponent<RegipediaAirUnitRecord>();
				airRegipediaRecord.gameObject.name = airRecord.unitParams.name;

                // The UnitLeaf marker makes the parser build a leaf flagged for the unit display
                // panel.
                RegipediaStructureMarker airMarker = airRegipediaRecord.gameObject.AddComponent<RegipediaStructureMarker>();
				airMarker.structType = eStructureType.UnitLeaf;
				airMarker.locID = airRecord.unitParams.description.GetRegipediaLocID();

                airRegipediaRecord.Init(airRecord);
			}

			//vehicles

			for(int i = 0 ; i < unitList.showRecords.Count ; i++ ) {

				RegipediaUnitShowRecord record = unitList.showRecords[i];

				//when a separator
				if(record.recordType == RegipediaUnitShowRecord.eShowRecordType.Separator) {
					MakeSeparator(folderObject.transform, gradColor, record.separatorUnitType.GetPlatoonTypeLocID(), PlatoonIcons.active.GetByType(record.separatorUnitType), unitList.iconShadow);
					continue;
				}

				//when a unit
				RegipediaUnitRecord regipediaRecord = Instantiate(unitRecordPrefab, folderObject.transform).GetComponent<RegipediaUnitRecord>();
				regipediaRecord.gameObject.name = record.unitParams.name;

				RegipediaStructureMarker structureMarker = regipediaRecord.gameObject.AddComponent<RegipediaStructureMarker>();
				structureMarker.structType = eStructureType.UnitLeaf;
				structureMarker.locID = record.unitParams.description.GetRegipediaLocID();

				// Camo and decals come from the record only when overrideCamoDecals is set;
				// otherwise both come from the list.
				regipediaRecord.Init(record, record.overrideCamoDecals ? record.camo : unitList.camo, record.overrideCamoDecals ? record.decals : unitList.decals, unitList.dioramaSide);
			}

			//infantry

			MakeSeparator(folderObject.transform, gradColor, "LS_UnitDesc_Class_Inf", unitList.infTypeIcon, unitList.iconShadow);

			for(int i = 0 ; i < unitList.squadRecords.Count ; i++) {

				RegipediaSquadShowRecord squadRecord = unitList.squadRecords[i];

				RegipediaSquadRecord squadRegipediaRecord = Instantiate(squadRecordPrefab, folderObject.transform).GetComponent<RegipediaSquadRecord>();
				squadRegipediaRecord.gameObject.name = squadRecord.squadRig.name;

                RegipediaStructureMarker squadMarker = squadRegipediaRecord.gameObject.AddComponent<RegipediaStructureMarker>();
                squadMarker.structType = eStructureType.UnitLeaf;
				squadMarker.locID = squadRecord.GetLocID();

                squadRegipediaRecord.Init(squadRecord, unitList.dioramaSide);
			}
		}

		/// <summary>
		/// Creates a bare GameObject that carries only a Separator marker; it is appended as the
		/// last child of parent, which fixes its position among its siblings in the tree.
		/// </summary>
		GameObject MakeSeparator(Transform parent, Color gradColor, string locID = null, Sprite sprite = null, Sprite shadowSprite = null) {
			GameObject go = new GameObject("Separator");
			go.transform.SetParent(parent);

			RegipediaStructureMarker structureMarker = go.AddComponent<RegipediaStructureMarker>();
			structureMarker.structType = eStructureType.Separator;
			structureMarker.sprite = sprite;
			structureMarker.shadowSprite = shadowSprite;
			structureMarker.locID = locID;
			structureMarker.separatorColor = gradColor;

			return go;
		}

		/// <summary>
		/// The Header1 marker turns the folder into a header item whose children are the separators
		/// and records added to it afterwards.
		/// </summary>
		GameObject MakeFolderObject(string name, string locID, Sprite sprite) {

			GameObject folderObject = new GameObject(name);
			folderObject.transform.SetParent(unitLayout);

			RegipediaStructureMarker structureMarker = folderObject.AddComponent<RegipediaStructureMarker>();
			structureMarker.structType = eStructureType.Header1;
			structureMarker.locID = locID;
			structureMarker.sprite = sprite;

			return folderObject;
		}
	}
}
