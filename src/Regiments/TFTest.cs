/*
 * Component that holds an inspector list of TaskForceParameters entries named failedTFs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments {
	public class TFTest : MonoBehaviour {

		public List<TaskForceParameters> failedTFs;


		void Test() {
		}


	}
}
