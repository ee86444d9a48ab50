using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public abstract class RendererBase : SceneBehaviour
    {
        public override bool IS_UPDATE_RECEIVER
        {
            get { return false; }
        }
        protected bool isDrawDataReady
        {
            get
            {
                return NullChecks.isNotNull(drawData)
                    && NullChecks.isNotNull(drawData.mesh)
                    && NullChecks.isNotNull(drawData.material);
            }
        }
        public DrawData drawData;

        [NonSerialized]
        public DrawBatch drawBatch;
        public List<Transform> transforms;

        [Space(3f)]
        public bool debugDraw = false;

        [HideInInspector]
        public bool forceHide = false;
        protected bool isEnabled;
        protected bool hasDrawBatch;
        protected int FAId_1;
        protected int FAId_2;

        protected virtual void OnEnable()
        {
            isEnabled = true;
            if (isDrawDataReady && Application.isPlaying)
            {
                DrawManager.active.RegisterPDU(PreDrawUpdateHandler, out FAId_1);
                DrawManager.active.RegisterClear(RecordsClearedHandler, out FAId_2);
            }
        }

        protected virtual void OnDisable()
        {
            isEnabled = false;
            if (Application.isPlaying)
            {
                DrawManager.active.UnregisterPDU(FAId_1);
                DrawManager.active.UnregisterClear(FAId_2);
            }
        }

        protected virtual void RecordsClearedHandler()
        {
            drawBatch = null;
            hasDrawBatch = false;
            DrawManager.active.UnregisterClear(FAId_2);
        }

        protected virtual void PreDrawUpdateHandler()
        {
            if (!hasDrawBatch)
            {
                RegisterDrawData();
            }
        }

        protected abstract void RegisterDrawData();
    }
}
