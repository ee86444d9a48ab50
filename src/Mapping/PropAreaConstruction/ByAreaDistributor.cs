using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class ByAreaDistributor : DistributorBase, IDistributor
    {
        /// <summary>
        /// Area outline, descibes area to be packed
        /// </summary>
        protected List<MShape> aremShape;

        /// <summary>
        /// Target density of objects per square unit of area surface
        /// </summary>
        protected float objectPerSquareUnit;

        /// <summary>
        /// Base unit of measure 
        /// </summary>
        protected eUnitOfMeasure unit;


        /// <summary>
        /// Create an instance of ByArea Distribution class
        /// </summary>
        /// <param name="aremShape"> area outline that defines region where objects can be distribute </param>
        /// <param name="objectPerSquareUnit"> density of objects in terms of counts per square unit</param>
        /// <param name="distributables"></param>
        public ByAreaDistributor(List<MShape> aremShape, float objectPerSquareUnit, eUnitOfMeasure unit, List<IDistributable> distributables, IValidator validator = null)
        {
            this.validator = validator;
            this.aremShape = aremShape;
            this.objectPerSquareUnit = objectPerSquareUnit;
            this.unit = unit;
            this.distributables = distributables;
        }

        public List<DistributorResult> Distribute()
        {
            InitResultsList();
            var points = GetPositions();
            ProcessPositions(points);

            return distribResults;
        }

        /// <summary>
        /// Count is area times density, rounded, e.g. 2500 square units at 0.01 per square meter
        /// gives 25 points.
        /// </summary>
        protected virtual List<Vector3> GetPositions()
        {
            var keepTotalCount = Mathf.RoundToInt(MShapeUtil.GetSurfaceArea(aremShape) * GetDensity());
            return MShapeUtil.GetInsidePoints(aremShape, keepTotalCount);
        }

        protected virtual void ProcessPositions(List<Vector3> positions)
        {
            for (int i = 0; i < positions.Count; i++)
            {
                var distrib = GetRandomObject();
                // The scale of each placement is the distributable's size, not a random factor.
                AddTRS(distrib, Matrix4x4.TRS(positions[i], GetRotation(), distrib.distribSize));
            }
        }

        /// <summary>
        /// Density per square meter: a value per square unit is divided by the unit length squared,
        /// e.g. 5 per TenMeters unit gives 5 / 10 / 10 = 0.05.
        /// </summary>
        protected float GetDensity()
        {
            var unitm = GetUnitMult(unit);
            return objectPerSquareUnit / unitm / unitm;
        }

        protected float GetUnitMult(eUnitOfMeasure unit)
        {
            switch (unit)
            {
                case eUnitOfMeasure.OneMeter:
                    return 1;
                case eUnitOfMeasure.TenMeters:
                    return 10;
                case eUnitOfMeasure.HundredMeters:
                    return 100;
                case eUnitOfMeasure.ThousandMeters:
                    return 1000;
                default:
                    // Any unit other than the four listed throws.
                    throw new System.Exception("Undefined unit");
            }
        }
    }

}
