// Stand-in for the Unity engine: uGUI controls (UnityEngine.UI) and CanvasGroup, kept as state that code and tests drive.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	/// <summary>Colour and material of a UI element; nothing is drawn.</summary>
	public abstract class Graphic : UIBehaviour
	{
		private static Material s_DefaultMaterial;
		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultMaterial == null)
				{
					s_DefaultMaterial = new Material(Shader.Find("UI/Default"));
				}
				return s_DefaultMaterial;
			}
		}

		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private Material m_Material;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		/// <summary>The material set on the element, or the shared default one when none is set.</summary>
		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
			set { m_Material = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		/// <summary>Kept within 0..1 like the engine's.</summary>
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = string.Empty;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
	}

	/// <summary>Base of the clickable controls: interactable and the graphic they tint.</summary>
	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;
		private Graphic m_TargetGraphic;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		/// <summary>The Graphic on the same object (as the editor sets it up); a blank Image is added when there is none.</summary>
		public Graphic targetGraphic
		{
			get
			{
				if (m_TargetGraphic == null)
				{
					m_TargetGraphic = GetComponent<Graphic>();
					if (m_TargetGraphic == null)
					{
						m_TargetGraphic = gameObject.AddComponent<Image>();
					}
				}
				return m_TargetGraphic;
			}
			set { m_TargetGraphic = value; }
		}

		public Image image
		{
			get { return targetGraphic as Image; }
			set { targetGraphic = value; }
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private bool m_IsOn;
		private ToggleGroup m_Group;
		private ToggleEvent m_OnValueChanged = new ToggleEvent();
		private ToggleGroup m_RegisteredGroup;

		public ToggleEvent onValueChanged
		{
			get { Register(); return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		/// <summary>Not a serialized field, so no placeholder group is made for a toggle without one; a prefab sets it as "group".</summary>
		public ToggleGroup group
		{
			get { return m_Group; }
			set { m_Group = value; Register(); }
		}

		/// <summary>A change raises onValueChanged; turning on switches the group's other toggles off; in a group that
		/// does not allow switch-off, the last toggle on stays on.</summary>
		public bool isOn
		{
			get { Register(); return m_IsOn; }
			set
			{
				Register();
				if (m_IsOn == value)
				{
					return;
				}
				m_IsOn = value;
				if (m_Group != null && IsActive())
				{
					if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
					{
						m_IsOn = true;
						m_Group.NotifyToggleOn(this);
					}
				}
				m_OnValueChanged.Invoke(m_IsOn);
			}
		}

		private void Register()
		{
			if (m_RegisteredGroup != null && m_RegisteredGroup != m_Group)
			{
				m_RegisteredGroup.UnregisterToggle(this);
			}
			m_RegisteredGroup = m_Group;
			if (m_Group != null)
			{
				m_Group.RegisterToggle(this);
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] private bool m_AllowSwitchOff;
		private readonly List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
			{
				m_Toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		/// <summary>Switches every other toggle of the group off.</summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle other in m_Toggles.ToArray())
			{
				if (other != toggle && other != null)
				{
					other.isOn = false;
				}
			}
		}

		public bool AnyTogglesOn()
		{
			return m_Toggles.Exists(t => t != null && t.isOn);
		}
	}

	/// <summary>Scroll state: content and normalized position; nothing is laid out.</summary>
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

		[SerializeField] private RectTransform m_Content;
		[SerializeField] private MovementType m_MovementType = MovementType.Elastic;
		private Vector2 m_NormalizedPosition;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set { m_NormalizedPosition = value; }
		}

		public float horizontalNormalizedPosition
		{
			get { return m_NormalizedPosition.x; }
			set { m_NormalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
		}

		public virtual void StopMovement()
		{
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	public class GridLayoutGroup : UIBehaviour { }
}
