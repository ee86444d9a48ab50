/*
 * Base for placed prop markers. Subclasses supply a placement matrix and a validity check, and
 * share a debug flag and a scale multiplier whose inspector slider runs from 0.01 to 10.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	[ExecuteInEditMode]
	public abstract class PreplacedPropBase : MonoBehaviour
	{
		public bool debugDraw = true;
		[Range(0.01f, 10f)] public float overrideScale = 1f;

		public abstract Matrix4x4 GetTRS();
		abstract protected bool isValid { get; }
		protected virtual void OnEnable()
		{

		}

		protected virtual void OnDisable()
		{

		}
	}
}
