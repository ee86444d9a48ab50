/*
 * Abstract squad of soldier figures. Populate sets the figure count and has the subclass build
 * formation positions. It then constructs each figure with its own BoidConstructor and activates
 * it. Subclasses decide how figures are placed, activated and deactivated. The base class handles
 * removing and re-adding figures by state and picks a figure to serve as an individual target.
 */
using meldefen.Regiments.Units;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    public abstract class BoidSquad
    {
        public Units.WeaponSystems.BoidWeaponSystem weaponSys { get; protected set; }

        public BoidCore[] boids { get; protected set; }

        public int aliveBoidCount { get; protected set; }

        public int boidCount { get; protected set; }

        public UnitCore unit { get; protected set; }

        public Vector3[] formPositions { get; protected set; }

        /// <summary>
        /// MakeFormation must fill formPositions for every index first, because BoidCore.Init reads
        /// formPositions[index]. While figure i is being built, the later array entries are still
        /// null.
        /// </summary>
        public void Populate(List<UnitBoidParameters> boidParams, Vector3 pos, Quaternion rot, bool spawnInFormation)
        {
            boidCount = boidParams.Count;
            MakeFormation();

            boids = new BoidCore[boidCount];
            for (int i = 0; i < boidCount; i++)
            {
                BoidConstructor boidConstructor = new BoidConstructor(unit, boidParams[i]);
                boids[i] = boidConstructor.MakeBoid(this, i);
                ActivateBoid(boids[i], spawnInFormation);
            }
        }

        protected abstract void MakeFormation();

        protected abstract void ActivateBoid(BoidCore boid, bool spawnInFormation);

        /// <summary>
        /// The loop deactivates the first figure that is not dead, again and again, so it ends only
        /// once DeactivateBoid leaves each figure Dead. Afterwards every figure is destroyed.
        /// </summary>
        public virtual void OnDestroy(bool isSilent)
        {
            while (TryRemoveBoid(isSilent)) ;
            for (int i = 0; i < boidCount; i++)
            {
                boids[i].OnDestroy();
            }
        }

        /// <summary>
        /// The first pass returns the first valid figure that is not a special weapon handler. A
        /// handler is returned only on a 10% roll each time it is checked. The second pass returns
        /// any valid figure, and the result is null when none is Active. Example: with a handler
        /// and a rifleman both Active, the handler comes back 10% of the time. A lone valid handler
        /// is always returned.
        /// </summary>
        public IIndividualTarget ClaimIndividualTarget(float boidMod = 0f)
        {
            for (int i = 0; i < boids.Length; i++)
            {
                if (boids[i].isValidAsIndividual)
                {
                    if (!boids[i].parameters.isSpecialWeaponHandler || UnityEngine.Random.value > 0.9f)
                    {
                        return boids[i];
                    }
                }
            }

            for (int i = 0; i < boids.Length; i++)
            {
                if (boids[i].isValidAsIndividual)
                {
                    return boids[i];
                }
            }
            return null;
        }

        protected abstract void DeactivateBoid(BoidCore boid, bool isSilent);


        /// <summary>
        /// An Active or Mounted figure counts as removable. A Dead figure returns false.
        /// </summary>
        public bool TryRemoveBoid(BoidCore boid, bool isSilent = false)
        {
            if (boid.state != BoidCore.eBoidState.Dead)
            {
                DeactivateBoid(boid, isSilent);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first figure in array order that is not dead is removed.
        /// </summary>
        public bool TryRemoveBoid(bool isSilent = false)
        {
            for (int i = 0; i < boids.Length; i++)
            {
                if (boids[i].state != BoidCore.eBoidState.Dead)
                {
                    return TryRemoveBoid(boids[i], isSilent);
                }
            }
            return false;
        }

        /// <summary>
        /// The first dead figure is reactivated outside formation. The call returns false when no
        /// figure is dead.
        /// </summary>
        public bool TryAddBoid()
        {
            for (int i = 0; i < boids.Length; i++)
            {
                if (boids[i].state == BoidCore.eBoidState.Dead)
                {
                    ActivateBoid(boids[i], spawnInFormation: false);
                    return true;
                }
            }
            return false;
        }
    }
}
