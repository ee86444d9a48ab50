/*
 * Base for tooltips that follow the cursor. Show moves the panel to the mouse and fades its group
 * in, and Hide fades it out. Update keeps the panel on the cursor while the fade group reports
 * ready. The chosen pivot decides which corner of the panel sits at the cursor.
 */
using meldefen.Fadeables;
using UnityEngine;
using UnityEngine.EventSystems;

namespace meldefen.Regiments.GUI.Tooltips
{
    public abstract class TooltipBase : MonoBehaviour
    {
        protected RectTransform rectTr;
        protected eTooltipPivot pivot;
        /// <summary>
        /// Offset added to the mouse position, placing the panel 5 units right of and above the
        /// cursor.
        /// </summary>
        protected Vector3 offset = new Vector3(5.0f, 5.0f, 0.0f);
        [SerializeField]
        protected FadeGroup fadeGroup;
        protected const float fadeTime = 0.15f;

        public bool isShown
        {
            get { return fadeGroup.isVisible;}
        }
        
        
        protected virtual void Awake()
        {
            rectTr = GetComponent<RectTransform>();
        }

        protected virtual void Start()
        {
            // Forces the group hidden at start instead of fading it out.
            fadeGroup.ForceSwitch(false);
        }

        public virtual void Show()
        {
            MovePanelToCursor();
            fadeGroup.FadeIn(fadeTime);
        }

        public virtual void Hide()
        {
            fadeGroup.FadeOut(fadeTime);
        }
        
        protected virtual void Update()
        {
            if (fadeGroup.isReady)
            {
                MovePanelToCursor();
            }
        }

        public void SetPivot(eTooltipPivot pivot)
        {
            this.pivot = pivot;
            UpdatePivot();
        }
        
        protected virtual void MovePanelToCursor()
        {
            var pos = Input.mousePosition + offset;
            rectTr.position = pos;
            UpdatePivot();
        }

        protected void UpdatePivot()
        {
            // Default has no case, so the pivot already set on the RectTransform stays. For
            // example, LeftTop puts the panel's top-left corner at the cursor, so the panel
            // extends down and to the right.
            switch (pivot)
            {
                case eTooltipPivot.LeftBottom:
                    rectTr.pivot = new Vector2(0,0);
                    break;
                case eTooltipPivot.LeftTop:
                    rectTr.pivot = new Vector2(0, 1);
                    break;
                case eTooltipPivot.RightBottom:
                    rectTr.pivot = new Vector2(1, 0);
                    break;
                case eTooltipPivot.RightTop:
                    rectTr.pivot = new Vector2(1, 1);
                    break;
            }
        }
        
        public enum eTooltipPivot
        {
            Default,
            LeftTop,
            LeftBottom,
            RightTop,
            RightBottom,
        }
    }   
}
