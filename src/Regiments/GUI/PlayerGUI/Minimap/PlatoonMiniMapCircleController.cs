/*
 * Keeps a minimap marker on its parent platoon every frame. It copies the platoon's ground
 * position at the marker's own height and the platoon's rotation, and uses the commander's color,
 * shifted when the platoon is selected. For the player's own platoons, a combat hint fades in
 * while the platoon is under fire.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Minimap
{
	public class PlatoonMiniMapCircleController : MonoBehaviour
	{
		public Image icon;
		public Image combatHint;

		protected PlatoonCore _platoon;
		/// <summary>
		/// Found lazily among the parents; OnEnable clears the cache so that a reparented marker
		/// picks up its new platoon.
		/// </summary>
		public PlatoonCore platoon
		{
			get
			{
				if (NullChecks.isNull(_platoon))
				{
					_platoon = GetComponentInParent<PlatoonCore>();
				}

				return _platoon;
			}
		}

        public float Ratio = 25;

	    void OnEnable()
	    {
	        _platoon = null;
	    }

        private void Start()
		{
		    // The marker size scales with the map; with Ratio at 25, a playMajor of 1000 gives a
		    // 40 by 40 marker.
		    float newSize = MapInfo.playMajor / Ratio;
            var rectTr = GetComponent<RectTransform>();
            rectTr.sizeDelta = new Vector2(newSize, newSize);

		    combatHint.color = combatHint.color._SwitchAlpha(0);
		}

		private void Update()
		{
			transform.position = platoon.movement.mover.position._XZ() + transform.position.y * Vector3.up;
			transform.rotation = platoon.movement.mover.rotation;
			var plColor = platoon.commander.color;
			icon.color = platoon.isSelected ? plColor._AdjHSV(h: 0.75f, s: 2f, v: 1f) : plColor;
            if (platoon.isPlayerPlatoon)
            {
                float targetValue = platoon.status.IsUnderFire ? 1 : 0;
                // Alpha moves by at most 2 per second of unscaled time, so a full fade in or out
                // takes 0.5 seconds.
                combatHint.color = combatHint.color._SwitchAlpha(Mathf.MoveTowards(combatHint.color.a, targetValue, 2 * Time.unscaledDeltaTime));
            }
		}
	}
}
