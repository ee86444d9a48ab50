/*
 * Starts the named state on the first Animator found in the children, and outside play mode steps
 * that animator once so the pose shows.
 */
using UnityEngine;

namespace meldefen.Regiments {
	public class AnimatorPlayClip : MonoBehaviour {

		public string animName="";

		void Start() {
			var anim=GetComponentInChildren<Animator>();
			anim.Play(animName);
			if(!Application.isPlaying) {
				anim.Update(Time.deltaTime);
			}
		}
	}
}
