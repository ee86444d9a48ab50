/*
 * Samplers that turn the active vector fields into one direction at a point. BasicEigenSampler
 * starts from a unit X vector and adds each field's sample times sampleMult. RK4EigenSampler takes
 * four basic samples, each at a point offset by the previous sample's major vector as in a
 * Runge-Kutta step. It returns their 1/6, 1/3, 1/3, 1/6 weighted sum times sampleMult.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    public class BasicEigenSampler : IEigenSampler
    {
        List<IVectorField> vFields;

        public BasicEigenSampler()
        {
            this.vFields = VectorFieldManager.active.vectorFields;
        }

        public EigenVector SampleVector(Vector3 pos, float sampleMult = 1f)
        {
            // With no fields the result is Vector3.right whatever sampleMult is.
            EigenVector majorEigenSample = new EigenVector(Vector3.right);

            for (int i = 0; i < this.vFields.Count; i++)
                majorEigenSample += this.vFields[i].SampleEigenVector(pos) * sampleMult;

            return majorEigenSample;
        }
    }

    public class RK4EigenSampler : IEigenSampler
    {
        BasicEigenSampler basicSampler;
        public EigenVector SampleVector(Vector3 pos, float sampleMult = 1f)
        {
            this.basicSampler = new BasicEigenSampler();

            EigenVector k1 = this.basicSampler.SampleVector(pos);
            EigenVector k2 = this.basicSampler.SampleVector(pos + k1.major / 2);
            EigenVector k3 = this.basicSampler.SampleVector(pos + k2.major / 2);
            EigenVector k4 = this.basicSampler.SampleVector(pos + k3.major);

            return ((k1 / 6 + k2 / 3 + k3 / 3 + k4 / 6) * sampleMult);
        }
    }
}
