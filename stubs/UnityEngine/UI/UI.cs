// Stands in for the Unity engine's UI (4.6 API: UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// widgets hold what the game sets. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> m_Listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_Listeners.Add(call); }
		public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
		public void Invoke() { foreach (UnityAction a in m_Listeners.ToArray()) a(); }
	}

	/// <summary>
	/// Unlike Unity's UnityEvent&lt;T0&gt;, this stub has no AddListener, so its list stays empty
	/// and Invoke calls nothing.
	/// </summary>
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();
		public void Invoke(T0 arg) { foreach (UnityAction<T0> a in m_Listeners.ToArray()) a(arg); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
		protected virtual void OnValidate() { }
	}

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
		}
		/// <summary>
		/// Built from sizeDelta and pivot only; Unity also uses the anchors and the parent's rect
		/// and links offsetMin and offsetMax to it, which here are separate values.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public int verticesDirtyCount { get; private set; }
		/// <summary>
		/// Only counts calls here; Unity marks the mesh for rebuild.
		/// </summary>
		public virtual void SetVerticesDirty() { verticesDirtyCount++; }
	}

	public class MaskableGraphic : Graphic { }

	public class TextGenerator
	{
		public int fontSizeUsedForBestFit { get; set; }
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
		public TextGenerator cachedTextGenerator { get; } = new TextGenerator();
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		/// <summary>
		/// Empty here; Unity makes this object the EventSystem's current selection.
		/// </summary>
		public virtual void Select() { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool m_IsOn;
		public ToggleEvent onValueChanged { get; } = new ToggleEvent();
		public bool isOn
		{
			get { return m_IsOn; }
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float m_Value;
		public SliderEvent onValueChanged { get; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; onValueChange.Invoke(m_Text); } }
		public bool isFocused { get; private set; }
		public OnChangeEvent onValueChange { get; } = new OnChangeEvent();
		public override void Select() { isFocused = true; }
	}

	public abstract class BaseVertexEffect : UIBehaviour
	{
		Graphic m_Graphic;
		protected Graphic graphic { get { return m_Graphic ?? (m_Graphic = GetComponent<Graphic>()); } }
		public abstract void ModifyVertices(List<UIVertex> verts);
	}

	public class Shadow : BaseVertexEffect
	{
		Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		Vector2 m_EffectDistance = new Vector2(1f, -1f);

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); } }
		public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; if (graphic != null) graphic.SetVerticesDirty(); } }
		public bool useGraphicAlpha { get; set; } = true;

		// Adds an offset, tinted copy of verts[start..end) at the end of the list.
		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			// Unity writes the shifted copies over verts[start..end) and moves the originals to
			// the end, so shadows draw first; here the originals keep their places.
			for (int i = start; i < end; i++)
			{
				UIVertex v = verts[i];
				v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
				byte alpha = useGraphicAlpha ? (byte)(color.a * v.color.a / 255) : color.a;
				v.color = new Color32(color.r, color.g, color.b, alpha);
				verts.Add(v);
			}
		}

		public override void ModifyVertices(List<UIVertex> verts)
		{
			if (!IsActive()) return;
			ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
		}
	}
}
