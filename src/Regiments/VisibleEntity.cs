/*
 * Pairs a spottable object with its side and target type; VisibilityManager keeps these in its
 * visibleEntities list.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class VisibleEntity
    {
        public ISpottable spottable;
        public eSides side;
        public eTargetType visType;

        public VisibleEntity(ISpottable entity, eTargetType visType, eSides side)
        {
            this.spottable = entity;
            this.side = side;
            this.visType = visType;
        }


    }
}
