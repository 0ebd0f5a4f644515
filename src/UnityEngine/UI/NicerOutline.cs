/*
 * Outline effect for UI graphics. It draws the mesh eight extra times, offset along the four
 * diagonals and the four axes by effectDistance and tinted effectColor, beneath the original
 * vertices. Each property setter marks the graphic's vertices dirty so the mesh is rebuilt. The
 * distance is clamped to ±600 per axis, both in its setter and through OnValidate. For best-fit
 * Text the offset scales with the font size actually used.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/NicerOutline", 15)]
	public class NicerOutline : BaseVertexEffect
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		
		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);
		
		[SerializeField]
		private bool m_UseGraphicAlpha = true;
		
		public Color effectColor
		{
			get
			{
				return m_EffectColor;
			}
			// Marks the vertices dirty even when the colour is unchanged.
			set
			{
				m_EffectColor = value;
				if (graphic != null)
				{
					graphic.SetVerticesDirty();
				}
			}
		}
		
		public Vector2 effectDistance
		{
			get
			{
				return m_EffectDistance;
			}
			set
			{
				// Each axis is clamped separately, so (700, -1) becomes (600, -1). An unchanged
				// value skips the rebuild.
				if (value.x > 600f)
				{
					value.x = 600f;
				}
				if (value.x < -600f)
				{
					value.x = -600f;
				}
				if (value.y > 600f)
				{
					value.y = 600f;
				}
				if (value.y < -600f)
				{
					value.y = -600f;
				}
				if (m_EffectDistance == value)
				{
					return;
				}
				m_EffectDistance = value;
				if (graphic != null)
				{
					graphic.SetVerticesDirty();
				}
			}
		}
		
		public bool useGraphicAlpha
		{
			get
			{
				return m_UseGraphicAlpha;
			}
			set
			{
				m_UseGraphicAlpha = value;
				if (graphic != null)
				{
					graphic.SetVerticesDirty();
				}
			}
		}
		
		/// <summary>
		/// Turns verts[start..end) into a shadow copy and appends the untouched originals after the
		/// list's end. Each call therefore grows the list by end - start, and the originals stay
		/// last so they draw on top.
		/// </summary>
		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			// Reserves double the current size up front so the appends below don't reallocate the
			// list repeatedly.
			int neededCapacity = verts.Count * 2;
			if (verts.Capacity < neededCapacity)
			{
				verts.Capacity = neededCapacity;
			}
			for (int i = start; i < end; i++)
			{
				UIVertex item = verts[i];
				verts.Add(item);
				Vector3 position = item.position;
				position.x += x;
				position.y += y;
				item.position = position;
				Color32 shadowColor = color;
				if (m_UseGraphicAlpha)
				{
					// Reads verts[i] before it is overwritten, so the original vertex's alpha is
					// used. For example, shadow alpha 128 times vertex alpha 255 gives 128, while
					// a vertex alpha of 0 gives 0.
					shadowColor.a = (byte)(shadowColor.a * verts[i].color.a / 255);
				}
				item.color = shadowColor;
				verts[i] = item;
			}
		}
		
		public override void ModifyVertices(List<UIVertex> verts)
		{
			if (!this.IsActive())
			{
				return;
			}
			Text text = base.GetComponent<Text>();
			float scale = 1f;
			if (text && text.resizeTextForBestFit)
			{
				// For example, the best-fit size used is 9 and the maximum is 20, so the scale is
				// 9 / 19 ≈ 0.47. At size 19 it is exactly 1.
				scale = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (float)(text.resizeTextMaxSize - 1);
			}
			float effectDistanceX = effectDistance.x * scale;
			float effectDistanceY = effectDistance.y * scale;
			// Starting with N vertices, the first pass makes [0, N) a shadow with the originals at
			// [N, 2N). Each later pass shadows the newest original block, ending with nine blocks
			// and the originals last.
			int start = 0;
			int count = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, effectDistanceX, effectDistanceY);
			start = count;
			count = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, effectDistanceX, -effectDistanceY);
			start = count;
			count = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, -effectDistanceX, effectDistanceY);
			start = count;
			count = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, -effectDistanceX, -effectDistanceY);
			start = count;
			count = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, effectDistanceX, 0f);
			start = count;
			count = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, -effectDistanceX, 0f);
			start = count;
			count = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, 0f, effectDistanceY);
			start = count;
			count = verts.Count;
			ApplyShadow(verts, effectColor, start, verts.Count, 0f, -effectDistanceY);
		}
		
		protected override void OnValidate()
		{
			// Sends inspector-edited values through the setter so they are clamped and the graphic
			// is marked dirty.
			effectDistance = m_EffectDistance;
			base.OnValidate();
		}
	}
}
