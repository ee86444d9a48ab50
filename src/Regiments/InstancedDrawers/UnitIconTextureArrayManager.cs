/*
 * Builds a four-slice texture array from the unit icons and publishes it to all shaders as the
 * global `_IconTexArray`. The build runs during scene setup and is also called from Start.
 */
using Sirenix.OdinInspector;
using UnityEngine;




namespace meldefen.Regiments.InstancedDrawers
{
    public class UnitIconTextureArrayManager : GlobalBehaviour 
    {
        public Texture2D combatModeIcon;
        public Texture2D specialModeIcon;
        public Texture2D heloIcon;
        public Texture2D squadIcon;


        private void Start()
        {
            OnSceneSetUp();
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            var iconArray = MakeIconAtlas();
            Shader.SetGlobalTexture("_IconTexArray", iconArray);
        }

       

        private Texture2DArray MakeIconAtlas()
        {
            var tex = combatModeIcon;

            // The array takes its size and format from combatModeIcon, so CopyTexture needs the
            // other three icons to match them.
            var array = new Texture2DArray(tex.width, tex.height, 4, tex.format, true);
            array.filterMode = FilterMode.Trilinear;
            array.anisoLevel = 4;

            
            array.name = "UnitIconArray";

            // The slice order is combat 0, special 1, squad 2, helo 3, which differs from the
            // field order.
            Graphics.CopyTexture(combatModeIcon, 0, array, 0);
            Graphics.CopyTexture(specialModeIcon, 0, array, 1);
            Graphics.CopyTexture(squadIcon, 0, array, 2);
            Graphics.CopyTexture(heloIcon, 0, array, 3);

            return array;
        }
    }
}
