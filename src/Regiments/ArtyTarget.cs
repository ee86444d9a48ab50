/*
 * Ground point targeted by artillery, carrying a side-signed ID and a dispersion modifier fixed at
 * construction.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class ArtyTarget : PointTarget, ITargetable
    {
        public int instanceID { get; protected set; }
        protected bool isSpotted = false;

        public float dispersionModifier;
        protected eSides side;

        public const float NoLOSDispersionMod = 1.5f;
        public const float LOSDispersionMod = 1f;

        public ArtyTarget(Vector3 position, eSides side, eTargetType targetType)
               : base(position, targetType)
        {
            this.side = side;

            // The * operator binds tighter than ^, so the side sign applies to x^y before z is
            // XORed in. Blue at (1.5, 2, 3) gives 150^200 = 94, then 94^300 = 370; any other side
            // gives -94^300 = -370.
            this.instanceID = (side == eSides.Blue ? 1 : -1) * ((int)(position.x * 100) ^ (int)(position.y * 100)) ^ (int)(position.z * 100);

            // Not refreshed automatically; to pick up later sight changes, a caller must call
            // GetDispMod again and store the result.
            dispersionModifier = GetDispMod();
        }

        public float GetDispMod()
        {
            return VisibilityManager.active.DoArtyCasts(side, position) ? LOSDispersionMod : NoLOSDispersionMod;
        }
    }
}
