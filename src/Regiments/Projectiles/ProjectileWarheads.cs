/*
 * Holds a projectile's hard and soft warheads and hands the impact to one of them. OnTargetReached
 * uses the hard warhead when the individual target subtype is Hard and the soft one otherwise.
 * Awake rebuilds warheadsAsList with the hard warhead first.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Projectiles.Warheads;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileWarheads : ProjectileModuleBase
    {
        public AbstractWarhead hardWarhead;
        public AbstractWarhead softWarhead;

        [HideInInspector]
        public List<AbstractWarhead> warheadsAsList;

        #region MODULE CORE
        protected override void Awake()
        {
            base.Awake();

            warheadsAsList = new List<AbstractWarhead>() { hardWarhead, softWarhead };
        }

        public bool viableAgainst(eTargetType type)
        {
            // The hard warhead is checked first, and the soft one only if the hard one cannot
            // engage the type.
            if (hardWarhead.viableAgainst(type))
                return true;

            if (softWarhead.viableAgainst(type))
                return true;

            return false;
        }

        public override void OnTargetReached()
        {
            base.OnTargetReached();

            if (core.assignment.indivSubtype == eIndivTargetSubtype.Hard)
                hardWarhead.OnTargetReached(core);
            else
                softWarhead.OnTargetReached(core);
        }
        #endregion
    }
}
