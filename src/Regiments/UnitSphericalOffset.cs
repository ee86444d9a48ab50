/*
 * Produces a smooth offset along a forward axis, driven by Perlin noise sampled at the world XZ
 * position. Each update adds scaled noise to a free 3D target offset and pulls the target back
 * toward zero at random once it grows past maxOffset. It then projects the target onto forward and
 * moves the public offset toward it at followSpeed per second. Three random sample offsets give
 * the x, y and z noise channels different patterns.
 */
using UnityEngine;

namespace meldefen.Regiments {
	public class UnitSphericalOffset {

		public Vector3 offset {get; protected set;}

		protected Vector3 sampleOffsetX;
		protected Vector3 sampleOffsetY;
		protected Vector3 sampleOffsetZ;

		protected Vector3 targetOffset;

		public float posScale {get; protected set;}
		public float maxOffset {get; protected set;}
		public float followSpeed {get; protected set;}
		public float noiseAmp {get; protected set;}
	
		public UnitSphericalOffset(float posScale, float maxOffset, float followSpeed, float noiseAmp) {
			this.posScale=posScale;
			this.maxOffset=maxOffset;
			this.followSpeed=followSpeed;
			this.noiseAmp=noiseAmp;

			this.sampleOffsetX=Vector3.zero.Randomize(1000, 1000);
			this.sampleOffsetY=Vector3.zero.Randomize(1000, 1000);
			this.sampleOffsetZ=Vector3.zero.Randomize(1000, 1000);
		}

		public virtual void Update(Vector3 position, Vector3 forward, float deltaTime) {
			UpdateTargetOffset(position, deltaTime);
			// Only the component along forward is kept, so the offset never moves sideways to the
			// given direction.
			var targetVec=Vector3.Project(targetOffset, forward);
			offset=Vector3.MoveTowards(offset, targetVec, followSpeed*deltaTime);
		}

		protected void UpdateTargetOffset(Vector3 position, float deltaTime) {
			float x=GetNoiseVal(sampleOffsetX, position);
			float y=GetNoiseVal(sampleOffsetY, position);
			float z=GetNoiseVal(sampleOffsetZ, position);
			var addition=new Vector3(x, y, z) * noiseAmp;
			// The target shrinks when its length plus a quarter of the new step would exceed
			// maxOffset. It becomes a random point between zero and half its length, so a length
			// of 10 becomes 0 to 5.
			if(targetOffset.magnitude + addition.magnitude / 4f > maxOffset) {
				targetOffset=Vector3.Lerp(Vector3.zero, targetOffset/2, Random.value);
			} else {
				// The step is scaled by time, so the target drifts by at most about noiseAmp per
				// axis per second.
				targetOffset+=addition * deltaTime;
			}
		}

		public void Reset() {
			offset=Vector3.zero;
			targetOffset=Vector3.zero;
		}

		protected virtual float GetNoiseVal(Vector3 sampleOffset, Vector3 position) {
			var sample=sampleOffset._XZ2D() + position._XZ2D()*posScale;
			// PerlinNoise returns roughly 0 to 1, and this maps it to roughly -1 to 1.
			return 2 * Mathf.PerlinNoise(sample.x, sample.y) - 1;
		}
	}
}
