/*
 * Shows an obstacle's durability as a bar and fades the bar in only when it is relevant. It is
 * visible when the obstacle is visible to the player, was seen recently, is not breached and has
 * durability below 100, and only while the camera is high enough above the terrain.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class ObstaclesHPBar : AbstractBarFiller
    {
        [HideInInspector]
        public MobilityObstacleArray obstacle;
        public CanvasGroup cg;

        protected override void Start()
        {
            obstacle = GetComponentInParent<MobilityObstacleArray>();
        }

        protected override void Update()
        {
            base.Update();
            // durability is treated as a 0 to 100 scale here and in GetFillProgress, where 50
            // gives half fill.
            var v = obstacle.IsVisibleToPlr() && !obstacle.isBreached && obstacle.isSeenRecently && obstacle.durability < 100f ? 1 : 0;
            var h = GetHeightAlpha();

            // MoveTowards changes alpha by at most 4 per second, so a full fade takes about a
            // quarter of a second.
            cg.alpha = Mathf.MoveTowards(cg.alpha, Mathf.Min(v, h), Time.unscaledDeltaTime * 4);
        }

        float GetHeightAlpha()
        {
            var h = Mathf.Max(0, cameraTransform.position.y - MapHeightQueries.GetCoarseHeightAt(cameraTransform.position));
            return Mathf.InverseLerp(50, 150, h);
        }

        protected override float GetFillProgress()
        {
            return obstacle.durability / 100f;
        }
    }
}
