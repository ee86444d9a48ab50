/*
 * Grows a cluster outward from a kernel position. A point joins when it lies closer than maxDist
 * to the kernel and within creepDist of the kernel or of any point already joined. Clustering runs
 * once in the constructor. Afterwards count, positions and indices hold the joined points in the
 * order they joined, with indices pointing into the input list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen {
    public class Clusterizer {

        // members
        protected Vector3 kernel;
        protected List<PosRecord> posRecords;
		protected List<Vector3> refPoints;
		protected float maxDist;
		protected float creepDist;

		public int count { get; protected set; }
        public List<Vector3> positions { get; protected set; }
        public List<int> indices { get; protected set; }


        public Clusterizer(Vector3 kernel, List<Vector3> points, float creepRange, float maxRange) {
            // set members
            this.kernel = kernel;
            posRecords = new List<PosRecord>();
            for(int i = 0; i < points.Count; i++) {
                posRecords.Add(new PosRecord(i, points[i]));
            }
            creepDist = creepRange;
			maxDist = maxRange;

			// init members
			count = 0;
            positions = new List<Vector3>();
            indices = new List<int>();
			refPoints = new List<Vector3>();

			// first reference point is always the kernel
			refPoints.Add(kernel);
			Clusterize();
        }


		// methods
		private void Clusterize() {
			bool isReached;
			// Passes repeat until one adds nothing, and a point joined earlier in a pass already
			// counts for later points in the same pass. For inputs A, B, C where only B is within
			// creep of the kernel, C of B and A of C, pass one takes B then C, pass two takes A,
			// and pass three ends.
			do {
				isReached = true;
				for(int i = 0; i < posRecords.Count; i++) {
					var pr = posRecords[i];
					if(!pr.isProcessed && Check(pr)) {
						AddPoint(pr);
						isReached = false;
					}
				}
			} while(!isReached);
		}


		protected virtual bool Check(PosRecord posRecord) {
			if(posRecord.pos.XZDistTo(kernel) >= maxDist) return false;
			for(int k = 0; k < refPoints.Count; k++) {
				if(posRecord.pos.XZDistTo(refPoints[k]) < creepDist) return true;
			}
			return false;
		}


		protected virtual void AddPoint(PosRecord posRecord) {
			posRecord.isProcessed = true;
			refPoints.Add(posRecord.pos);

			positions.Add(posRecord.pos);
			indices.Add(posRecord.index);
			count++;
		}



		//------------------------------------------------
		// data store
		protected class PosRecord {
			public Vector3 pos;
			public bool isProcessed;
			public int index;
			
			public PosRecord(int index, Vector3 pos) {
				this.pos = pos;
				this.isProcessed = false;
				this.index = index;
			}
		}
	}
}
