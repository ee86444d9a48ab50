namespace meldefen.Regiments.InstancedDrawers
{
    public class DecalMPIUpdater : IMPIUpdater
    {
        public float fadeValue = 1f;
        public bool hide = false;

        public void AddMPIAInstanceData(IMPIArray mpia)
        {
            if (!(mpia is DecalMaterialPropertyItemArray decalMaterialPropertyItemArray))
            {
                throw new System.ArgumentException(
                    "InstancedDraw Exception: MPIA type is incompatible with updater"
                );
            }
            int mpiCount = decalMaterialPropertyItemArray.mpiCount;
            DecalMaterialPropertyItemArray.DecalProperties decalProperties =
                new DecalMaterialPropertyItemArray.DecalProperties
                {
                    fadeValue = (hide ? 0f : fadeValue),
                };
            decalMaterialPropertyItemArray.properties[mpiCount] = decalProperties;
            decalMaterialPropertyItemArray.Increment();
        }
    }
}
