/*
 * Holds one ray segment's endpoints and thickness; thickness is derived as
 * realThickness*thicknessMult only in the constructor and Set, so later changes through the
 * property setters do not recompute it.
 */
using UnityEngine;
using meldefen;

namespace meldefen.Regiments.Vision
{
    public class LOSSegment
    {
        public Vector3 start { get; set; }
        public Vector3 end { get; set; }
        //результат действия препятствия без учета мультипликаторов
        public float realThickness { get; set; }
        /// <summary>
        /// Factor applied to realThickness to give thickness.
        /// </summary>
        public float thicknessMult { get; set; }
        public float thickness { get; set; }
        //абсолютная непроницаемость сегмента, т.е. обзор закончен на этом сегменте
        public bool isHardBlocked { get; set; }


        public LOSSegment(Vector3 from, Vector3 to, float realThickness, float thicknessMult, bool isBlocked = false)
        {
            this.start = from;
            this.end = to;
            this.thickness = realThickness * thicknessMult;
            this.realThickness = realThickness;
            this.thicknessMult = thicknessMult;
            isHardBlocked = isBlocked;
        }

        public LOSSegment()
        {
           
        }

        public void Set(Vector3 from, Vector3 to, float realThickness, float thicknessMult, bool isBlocked = false)
        {
            this.start = from;
            this.end = to;
            this.thickness = realThickness * thicknessMult;
            this.realThickness = realThickness;
            this.thicknessMult = thicknessMult;
            isHardBlocked = isBlocked;
        }
    }
}
