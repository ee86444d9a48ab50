/*
 * Scene singleton component reached through active; its vector field step hands off to the static
 * generator that rebuilds the scene's vector field objects.
 */
using meldefen.Mapping.Markup.TensorShapes;
using meldefen.Mapping.MeshSubdivision;
using UnityEngine;
using Random = UnityEngine.Random;

namespace meldefen.Mapping
{
    public class ShapeMenu : MonoBehaviour
    {
        bool dontUpdateHeights;

        private static SceneSingletonAccessor<ShapeMenu> ia = new SceneSingletonAccessor<ShapeMenu>();
        public static ShapeMenu active { get { return ia.instance; } }

        public void Generate(bool dontUpdateHeights = false)
        {
            this.dontUpdateHeights = dontUpdateHeights;
            this.dontUpdateHeights = false;
        }

        public void GenerateVectorFields()
        {
        }

        void Generation()
        {
        }

        void GenerationVectorFields()
        {
            // The returned root object is not kept here.
            SceneVectorFieldsGenerator.GenerateFields();
        }
    }
}
