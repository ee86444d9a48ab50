using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    /// <summary>
    /// Options for a move. Rotation and max speed carry an is-set flag, and reading one before it
    /// is set throws.
    /// </summary>
    public class MoveCommandParameters
    {
        private Quaternion _rotation;
        public bool isRotationSet;
        public Quaternion rotation
        {
            get
            {
                if (!isRotationSet)
                    throw new System.Exception("Getting unset rotation from MoveCommandParameters");
                return _rotation;
            }
            set
            {
                isRotationSet = true;
                _rotation = value;
            }
        }

        private float _maxSpeed;
        public bool isMaxSpeedSet;

        public float maxSpeed_NOT_IMPLEMENTED
        {
            get
            {
                if (!isMaxSpeedSet)
                    throw new System.Exception("Getting unset maxSpeed from MoveCommandParameters");
                return _maxSpeed;
            }
            set
            {
                isMaxSpeedSet = true;
                _maxSpeed = value;
            }
        }

        public bool isReverse;
        
        public ePathfindingMode pfMode;
        public bool doMounted;
        

        public MoveCommandParameters()
        {
            isReverse = false;
            isRotationSet = false;
            isMaxSpeedSet = false;
            pfMode = ePathfindingMode.Direct;
        }
        /// <summary>
        /// The copy leaves doMounted at its default of false, because only the listed fields are
        /// carried over.
        /// </summary>
        public MoveCommandParameters(MoveCommandParameters otherMCP)
        {
            isReverse = otherMCP.isReverse;
                        
            pfMode = otherMCP.pfMode;
            
            if (otherMCP.isRotationSet)
                this.rotation = otherMCP.rotation;
            if (otherMCP.isMaxSpeedSet)
                this.maxSpeed_NOT_IMPLEMENTED = otherMCP.maxSpeed_NOT_IMPLEMENTED;
        }

        ///<summary>
        ///Compares the speed of given platoons and adjusts the command maxSpeed accordingly
        ///i.e. the order of the speed does not matter.
        ///Unless the maxSpeed of the command is lesser than the lowest one in the group, it will not change.
        ///</summary>
        public void TakeSpeedLimit(List<PlatoonCore> platoons)
        {
            // Limits the group to its slowest member. For example, speeds 8, 5 and 12 give 5. An
            // empty or null list gives 0 and leaves the limit unset.
            var min = GetMinimumSpeedInGroup(platoons);
            if (min > 0) //because default speed of the command can be 0 and then the comparison is pointless
                maxSpeed_NOT_IMPLEMENTED = min;
        }

        protected float GetMinimumSpeedInGroup(List<PlatoonCore> platoons)
        {
            if (platoons == null || platoons.Count == 0)
                return 0;
            // Every platoon must have movement and mover. The first element seeds the minimum, so
            // the loop compares it with itself once.
            float min = platoons[0].movement.mover.maxSpeed;
            foreach (var platoon in platoons)
                if (platoon.movement.mover.maxSpeed < min)
                    min = platoon.movement.mover.maxSpeed;
            return min;
        }
    }
}
