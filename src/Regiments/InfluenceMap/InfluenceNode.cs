/*
 * Grid cell that collects platoon influence records. Records age over time and are dropped once
 * expired. A side's value at the cell is the sum of that side's record data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.InfluenceMap {
	
	public class InfluenceNode {
		public List<InfluenceRecord> records { get; protected set; }

		public Vector3 position { get; protected set; }
	
		/// <param name="position">3D position of the cell.</param>
		public InfluenceNode(Vector3 position) 
		{
			this.position = position;	
			records = new List<InfluenceRecord>();
		}

		public void UpdateTime(float deltaTime) {
			for (int i = 0; i < records.Count; i++) {
				records[i].UpdateTime(deltaTime);				
			}
			// Removal runs after aging, so a record that expires this frame is never counted
			// again.
			records.RemoveAll(r => r.isTooOld);
		}
		
		public void AddInfluRecord(InfluenceRecord record) {
			records.Add(record);
		}

		/// <summary>
		/// Only records whose platoon is currently on the given side are summed; with none, the
		/// default InfluenceData is returned.
		/// </summary>
		public InfluenceData GetTotalData(eSides side) {
			var result = new InfluenceData();
			for (int i = 0; i < records.Count; i++) {
				if (records[i].side == side) {
					result += records[i].data;					
				}
			}
			return result;
		}
	}
}
