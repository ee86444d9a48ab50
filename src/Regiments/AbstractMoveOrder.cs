/*
 * Move orders are created with the parameterless constructor and then filled by an Init overload
 * with platoons, the additive flag, move points and MoveCommandParameters. Issue must not run
 * before Init, because the platoon list is only created there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    using Platoons;
    public abstract class AbstractMoveOrder : AbstractOrder
    {
        /// <summary>
        /// Entry i is the destination for platoons[i], so the list needs at least one entry per
        /// platoon.
        /// </summary>
        protected List<Vector3> movePoints;
        protected MoveCommandParameters mcp;

        public AbstractMoveOrder() { }

        public void Init(PlatoonCore platoon, Vector3 movePoint, bool additiveCommand = false, MoveCommandParameters mcp = null)
        {
            this.platoons = new List<PlatoonCore>();
            AddPlatoon(platoon);

            this.additiveCommand = additiveCommand;
            movePoints = new List<Vector3> { movePoint };

            // This has to follow AddPlatoon, because GetDefaultMCP builds its parameters from the
            // platoon list.
            this.mcp = mcp == null ? GetDefaultMCP() : mcp;
        }

        public void Init(List<PlatoonCore> platoons, List<Vector3> movePoints, bool additiveCommand, MoveCommandParameters mcp = null)
        {
            this.platoons = new List<PlatoonCore>();
            AddPlatoons(platoons);

            this.additiveCommand = additiveCommand;
            this.movePoints = movePoints;

            this.mcp = mcp == null ? GetDefaultMCP() : mcp;
        }

        protected virtual MoveCommandParameters GetDefaultMCP()
        {
            var mcp = new MoveCommandParameters();
            mcp.TakeSpeedLimit(platoons);
            return mcp;
        }
    }
}
