using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class BoidMaterialPropertyItemArray
        : MPIABase<BoidMaterialPropertyItemArray.BoidProperties>,
            IMPIArray
    {
        protected override int Stride
        {
            get { return BoidProperties.Stride; }
        }

        public BoidMaterialPropertyItemArray(int capacity = 128)
            : base(capacity) { }

        public struct BoidProperties
        {
            public float bodyVal;
            public float helmetVal;
            public float skinVal;
            public Vector4 skinningData;
            public const int Stride = 28;
        }
    }

    public class DecalMaterialPropertyItemArray
        : MPIABase<DecalMaterialPropertyItemArray.DecalProperties>,
            IMPIArray
    {
        protected override int Stride
        {
            get { return DecalProperties.Stride; }
        }

        public DecalMaterialPropertyItemArray(int capacity = 2048)
            : base(capacity) { }

        public struct DecalProperties
        {
            public float fadeValue;
            public const int Stride = 4;
        }
    }

    public class IconPropertyItemArray : MPIABase<IconPropertyItemArray.IconProperties>, IMPIArray
    {
        protected override int Stride
        {
            get { return IconProperties.Stride; }
        }

        public IconPropertyItemArray(int capacity = 128)
            : base(capacity) { }

        public struct IconProperties
        {
            public Vector4 color;
            public const int Stride = 16;
        }
    }

    public class InstancedImageMaterialPropertyItemArray
        : MPIABase<InstancedImageMaterialPropertyItemArray.ImageProperties>,
            IMPIArray
    {
        protected override int Stride
        {
            get { return ImageProperties.Stride; }
        }

        public InstancedImageMaterialPropertyItemArray(int capacity = 128)
            : base(capacity) { }

        public struct ImageProperties
        {
            public Color tint;
            public float fade;
            public float fill;
            public const int Stride = 24;
        }
    }

    public class LightMaterialPropertyItemArray
        : MPIABase<LightMaterialPropertyItemArray.LightProperties>,
            IMPIArray
    {
        protected override int Stride
        {
            get { return LightProperties.Stride; }
        }

        public LightMaterialPropertyItemArray(int capacity = 128)
            : base(capacity) { }

        public struct LightProperties
        {
            public Vector4 color;
            public const int Stride = 16;
        }
    }

    public abstract class MPIABase<T>
        where T : struct
    {
        protected abstract int Stride { get; }

        public MPIABase(int capacity = 128)
        {
            cBuffer = new ComputeBuffer(
                capacity,
                Stride,
                ComputeBufferType.Default,
                ComputeBufferMode.SubUpdates
            );
            natArray = new BatchNatArray<T>(cBuffer);
            StartCycle();
        }

        public virtual void Increment()
        {
            mpiCount++;
        }

        public void GetUpdatedMPB(MaterialPropertyBlock mpb)
        {
            natArray.EndWrite(mpiCount);
            isWriting = false;
            mpb.SetBuffer(_propId, cBuffer);
        }

        public void StartCycle()
        {
            mpiCount = 0;
            if (!isWriting)
            {
                properties = natArray.BeginWrite();
            }
            isWriting = true;
        }

        public void Release()
        {
            isWriting = false;
            if (cBuffer != null)
            {
                cBuffer.Release();
            }
            cBuffer = null;
            if (natArray != null)
            {
                natArray.Dispose();
            }
        }

        public void Expand(int newCapacity)
        {
            if (cBuffer != null)
            {
                cBuffer.Release();
            }
            cBuffer = new ComputeBuffer(
                newCapacity,
                Stride,
                ComputeBufferType.Default,
                ComputeBufferMode.SubUpdates
            );
            if (isWriting)
            {
                natArray.EndWrite(mpiCount);
            }
            natArray.parentBuffer = cBuffer;
            isWriting = false;
        }

        private static readonly int _propId = Shader.PropertyToID("_Properties");
        public int mpiCount;
        protected ComputeBuffer cBuffer;
        protected BatchNatArray<T> natArray;
        public NativeArray<T> properties;
        protected bool isWriting;
    }

    public class MPIArrayRecord<T>
    {
        public MPIArrayRecord(int key, int capacity)
        {
            this.key = key;
            values = new T[capacity];
        }

        public int key;
        public T[] values;
    }

    public class PlatoonMaterialPropertyItemArray
        : MPIABase<PlatoonMaterialPropertyItemArray.PlatoonProperties>,
            IMPIArray
    {
        protected override int Stride
        {
            get { return PlatoonProperties.Stride; }
        }

        public PlatoonMaterialPropertyItemArray(int capacity = 128)
            : base(capacity) { }

        public struct PlatoonProperties
        {
            public float terrType;
            public float trenchType;
            public Vector4 footColor;
            public float isSelected;
            public const int Stride = 28;
        }
    }

    public class PltLabelMaterialPropertyItemArray
        : MPIABase<PltLabelMaterialPropertyItemArray.PltLabelProperties>,
            IMPIArray
    {
        protected override int Stride
        {
            get { return PltLabelProperties.Stride; }
        }

        public PltLabelMaterialPropertyItemArray(int capacity = 128)
            : base(capacity) { }

        public struct PltLabelProperties
        {
            public float typeIcon;
            public float identStatus;
            public float typeMod1;
            public float typeMod2;
            public Color typeIconColor;
            public Color typeIconBkgColor;
            public float altModeActive;
            public float allegianceType;
            public float unitCount;
            public float hpValue;
            public float hpLagValue;
            public float moraleValue;
            public Color moraleColor;
            public float modeBarActive;
            public float modeBarValue;
            public float xpLevel;
            public Color xpColor;
            public float aimingActive;
            public float aimingValue;
            public Color aimingColor;
            public float holdFire;
            public float ammoIconActive;
            public Color ammoIconColor;
            public float fadeVal;
            public float isSelected;
            public float coverIcon;
            public float boidCount;
            public float boidLagCount;
            public float bkgType;
            public float coyState;
            public const int Stride = 192;
        }
    }

    public class PropMaterialPropertyItemArray
        : MPIABase<PropMaterialPropertyItemArray.PropProperties>,
            IMPIArray
    {
        protected override int Stride
        {
            get { return PropProperties.Stride; }
        }

        public PropMaterialPropertyItemArray(int capacity = 128)
            : base(capacity) { }

        public struct PropProperties
        {
            public float lodFadeStart;
            public float lodFadeEnd;
            public float lodFadeDist;
            public const int Stride = 12;
        }
    }

    public class UnitMaterialPropertyItemArray
        : MPIABase<UnitMaterialPropertyItemArray.UnitProperties>,
            IMPIArray
    {
        protected override int Stride
        {
            get { return UnitProperties.Stride; }
        }

        public UnitMaterialPropertyItemArray(int capacity = 128)
            : base(capacity) { }

        public struct UnitProperties
        {
            public float speed;
            public float deadVal;
            public float natDecal;
            public float natAirDecal;
            public float regDecal;
            public float tacDecalType;
            public Vector4 tacNumber;
            public float tacNumLength;
            public Vector4 outlineColor;
            public float camoMapID;
            public Vector4 camoMapST;
            public Vector4 camoBaseColor;
            public float overpaintID;
            public Vector4 overpaintST;
            public float fadeVal;
            public float iconType;
            public Vector4 iconColor;
            public float isSelected;
            public float dmgValue;
            public float clutterVariants;
            public float natDecalFacing;
            public const int Stride = 156;
        }
    }
}
