// Stand-in for UnityEngine.EventSystems input modules (BaseInputModule, PointerInputModule,
// StandaloneInputModule): each frame the EventSystem has the module follow the mouse, raycast the UI
// and send enter/exit; clicks are made by callers (onClick.Invoke() or ExecuteEvents).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract partial class BaseInputModule : UIBehaviour
    {
        [System.NonSerialized] protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
        protected EventSystem eventSystem => GetComponent<EventSystem>();
        public abstract void Process();
    }

    public abstract partial class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        [System.NonSerialized] protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        protected override void Awake() { base.Awake(); GetPointerData(kMouseLeftId, out _, true); }

        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (m_PointerData.TryGetValue(id, out data) || !create) return data != null;
            data = new PointerEventData(eventSystem) { pointerId = id };
            m_PointerData.Add(id, data);
            return true;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return m_PointerData.TryGetValue(pointerId, out var data) && data.pointerEnter != null;
        }
    }

    public partial class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// Only the mouse position is followed: unlike Unity's StandaloneInputModule, this ignores
        /// touches, scrolling and the submit, cancel and move axes.
        /// </summary>
        public override void Process()
        {
            GetPointerData(kMouseLeftId, out var data, true);
            Vector2 pos = Input.mousePosition;
            data.position = pos;
            eventSystem.RaycastAll(data, m_RaycastResultCache);
            data.pointerCurrentRaycast = m_RaycastResultCache.Count > 0 ? m_RaycastResultCache[0] : default;
            GameObject entered = data.pointerCurrentRaycast.gameObject;
            if (entered == data.pointerEnter) return;
            var left = Chain(data.pointerEnter);
            var reached = Chain(entered);
            foreach (var go in left) if (!reached.Contains(go)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
            data.pointerEnter = entered;
            foreach (var go in reached) if (!left.Contains(go)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go != null ? go.transform : null; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }
    }
}
