// Stand-in for UnityEngine.EventSystems.EventSystem: keeps the selection and the current instance;
// RaycastAll asks the active raycasters (GraphicRaycaster), topmost hit first.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public partial class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }
        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();

        protected override void OnEnable() { if (current == null) current = this; }
        protected override void OnDisable() { if (current == this) current = null; }

        protected virtual void Update()
        {
            var module = currentInputModule;
            if (module != null && module.IsActive()) module.Process();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            var data = new BaseEventData(this);
            ExecuteEvents.Execute(currentSelectedGameObject, data, ExecuteEvents.deselectHandler);
            currentSelectedGameObject = selected;
            ExecuteEvents.Execute(selected, data, ExecuteEvents.selectHandler);
        }

        /// <summary>True when the pointer's last raycast hit a UI object.</summary>
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(PointerInputModule.kMouseLeftId); }

        public bool IsPointerOverGameObject(int pointerId)
        {
            var module = currentInputModule as PointerInputModule;
            return module != null && module.IsPointerOverGameObject(pointerId);
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var raycaster in FindObjectsOfType<BaseRaycaster>())
                if (raycaster.IsActive()) raycaster.Raycast(eventData, raycastResults);
            // Results are ordered by depth alone, highest first; Unity's EventSystem also compares
            // camera depth, sort and render priorities, sorting layer and sorting order before it
            // looks at depth.
            raycastResults.Sort((a, b) => b.depth.CompareTo(a.depth));
        }
    }
}
