/*
 * Thins out drawn projectiles by showing only one placement in every displayEach that pass the
 * base distance check. The counter starts at a random value per instance.
 */
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileEffects_HideChance : ProjectileEffects_Basic
    {
        [Min(1)] public int displayEach = 3;

        int dispCount;

        protected override void Awake()
        {
            base.Awake();
            // The random start staggers which shot is shown; for example, starting at 1 with
            // displayEach 3, the next checks give 2, 0, 1, so the second check is drawn.
            dispCount = Random.Range(0, 4);
        }

        protected override bool DrawCheck()
        {
            if (!base.DrawCheck()) { return false; }
            
            // The counter advances only after the base check passes, so shots culled by distance
            // do not use up a turn.
            dispCount = (dispCount+1) % displayEach;
            return dispCount == 0;
        }
    }
}
