/*
 * Base node of the Regipedia tree. It has a row layout, a layout for child items, and a
 * LayoutElement whose minHeight reserves room for the row plus its children. Awake records the
 * designed row height as rectHeight. AddChild reparents a child under the children layout and
 * recomputes the height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaTreeItem : MonoBehaviour
	{
		#region Components / References

		[SerializeField] protected HorizontalLayoutGroup itemLayout;
		[SerializeField] protected VerticalLayoutGroup childrenLayout;
		[SerializeField] protected LayoutElement element;

		#endregion //Components / References

		#region State

		//Transient
		protected int indent;
		protected RectTransform rectTransform;
		protected List<RegipediaTreeItem> children = new List<RegipediaTreeItem>();

		//Readonly
		public float rectHeight { get; protected set; }

		#endregion //State

		#region Extra / Properties

		#endregion //Extra / Properties

		protected virtual void Awake()
		{
			// rectHeight keeps the row height from the prefab, before any children change
			// minHeight.
			rectHeight = element.minHeight;
		}

		public virtual void SetIndent(int indent)
		{
			this.indent = indent;
			// Only the left padding is replaced by the indent; the right, top and bottom padding
			// are kept.
			itemLayout.padding = new RectOffset(indent, itemLayout.padding.right, itemLayout.padding.top, itemLayout.padding.bottom);
		}
		public void AddChild(RegipediaTreeItem child)
		{
			children.Add(child);
			child.transform.SetParent(childrenLayout.transform);
			// SetParent keeps world position by default, which can change local scale, so the
			// scale is reset to one.
			child.transform.localScale = Vector3.one;
			UpdateElementHeight();
		}
		protected virtual void UpdateElementHeight()
		{
			// Uses each child's rectHeight, its own row height, not the child's current minHeight.
			// Example: a row of 30 with children of 30 and 90 gives 150.
			element.minHeight = children.Sum(c => c.rectHeight) + rectHeight;
		}
	}
}
