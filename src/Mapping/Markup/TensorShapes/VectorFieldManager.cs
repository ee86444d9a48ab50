/*
 * Scene singleton, reached through SceneSingletonAccessor, that holds the vector fields present in
 * the scene. Field components add themselves in OnEnable and remove themselves in OnDisable. The
 * manager clears the list whenever it is enabled or disabled itself, so earlier registrations are
 * dropped. It derives from Odin's SerializedMonoBehaviour.
 */
using meldefen.Math3d;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    [ExecuteAlways]
    public class VectorFieldManager : Sirenix.OdinInspector.SerializedMonoBehaviour
    {
        /// <summary> The currently Active VectorFieldManager instance. </summary>
        public static VectorFieldManager active => accessor.instance;

        public List<IVectorField> vectorFields = new List<IVectorField>();
        static SceneSingletonAccessor<VectorFieldManager> accessor = new SceneSingletonAccessor<VectorFieldManager>(false);

        public void Register(IVectorField field)
        {
            // Duplicate registrations are ignored. Contains is a linear scan.
            if (vectorFields.Contains(field))
            {
                return;
            }
            vectorFields.Add(field);
        }

        private void OnEnable()
        {
            vectorFields.Clear();
        }

        private void OnDisable()
        {
            vectorFields.Clear();
        }

        public void Unregister(IVectorField field)
        {
            // Removing a field that is not listed does nothing.
            if (!vectorFields.Contains(field))
            {
                return;
            }
            vectorFields.Remove(field);
        }
    }
}
