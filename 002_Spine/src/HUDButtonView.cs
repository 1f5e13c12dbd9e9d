using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SolmeLin;

/// <summary>
/// Base of the HUD buttons. The EventTrigger on the button calls OnPointerDown, OnPointerUp and
/// OnPointerEnter; a press marks the button clicked and pulses its visual.
/// </summary>
public class HUDButtonView : StateableActor
{
	/// <summary>
	/// The child named "Visual" (the button itself when there is none).
	/// </summary>
	protected Transform _visual;
	protected bool _isClicked;

	public Image icon;
	public Image visualImage;

	private HUDButtonPulseState _pulseState;
	private bool _triggersHooked;

	public Transform visual
	{
		get { return _visual; }
	}

	protected override void Awake()
	{
		base.Awake();
		_visual = _selfTransform.Find("Visual");
		if (_visual == null)
		{
			_visual = _selfTransform;
		}
		if (visualImage == null)
		{
			visualImage = _visual.GetComponent<Image>();
		}
		if (icon == null)
		{
			Transform iconTransform = _visual.Find("Icon");
			if (iconTransform != null)
			{
				icon = iconTransform.GetComponent<Image>();
			}
		}
	}

	public override bool Initialize()
	{
		if (base.Initialize())
		{
			HookTriggers();
			return true;
		}
		return false;
	}

	public virtual void OnPointerDown(BaseEventData eventData)
	{
		_isClicked = true;
		Pulse();
	}

	public virtual void OnPointerUp(BaseEventData eventData)
	{
		_isClicked = false;
	}

	public virtual void OnPointerEnter(BaseEventData eventData)
	{
	}

	private void Pulse()
	{
		if (_visual == null)
		{
			return;
		}
		if (_pulseState == null)
		{
			// The press pulse follows the HUD's scale curve.
			if (HUDController.HUD == null || HUDController.HUD.pulseCurve == null)
			{
				return;
			}
			_pulseState = new HUDButtonPulseState(this, HUDController.HUD.pulseCurve);
		}
		SetToState(_pulseState);
	}

	/// <summary>
	/// Routes the EventTrigger's pointer events to the virtual handlers, once.
	/// </summary>
	private void HookTriggers()
	{
		if (_triggersHooked)
		{
			return;
		}
		_triggersHooked = true;
		EventTrigger trigger = GetComponent<EventTrigger>();
		if (trigger == null)
		{
			trigger = gameObject.AddComponent<EventTrigger>();
		}
		trigger.AddEventTriggerListener(EventTriggerType.PointerDown, OnPointerDown);
		trigger.AddEventTriggerListener(EventTriggerType.PointerUp, OnPointerUp);
		trigger.AddEventTriggerListener(EventTriggerType.PointerEnter, OnPointerEnter);
	}
}
