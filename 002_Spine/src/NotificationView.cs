using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows requestNotification's messages one at a time, each for duration seconds (NotifyState),
/// with an optional icon and a progress bar that fills to the given progress when it is above 0.
/// Requests that arrive while one is shown wait in a queue.
/// </summary>
public class NotificationView : Panel
{
	public enum State
	{
		Idle,
		Active
	}

	private struct Request
	{
		public string message;
		public Sprite icon;
		public float progress;
	}

	[Header("Content")]
	public Text label;
	public Image icon;
	public Image progress;

	[Header("Timing")]
	public float duration = 2f;

	public State state;
	public bool animateProgress;
	public float _progressTarget;

	public NotifyState notifyState;

	private readonly Queue<Request> _queue = new Queue<Request>();
	private bool _closing;

	public override bool Subscribe()
	{
		if (base.Subscribe())
		{
			GlobalEventManager.Events.requestNotification += OnNotificationRequest;
			return true;
		}
		return false;
	}

	public override bool Unsubscribe()
	{
		if (base.Unsubscribe())
		{
			GlobalEventManager.Events.requestNotification -= OnNotificationRequest;
			return true;
		}
		return false;
	}

	public override void ConstructAvailableStates()
	{
		notifyState = new NotifyState(this);
	}

	public override void InitializeStateStack()
	{
		_stateStack = new List<SolmeLin.IState>(1);
	}

	private void OnNotificationRequest(string message, Sprite icon, float progress)
	{
		_queue.Enqueue(new Request { message = message, icon = icon, progress = progress });
		if (state != State.Active)
		{
			ShowNext();
		}
	}

	private void ShowNext()
	{
		Request request = _queue.Dequeue();

		label.text = request.message;

		icon.gameObject.SetActive(request.icon != null);
		if (request.icon != null)
		{
			icon.sprite = request.icon;
		}

		animateProgress = request.progress > 0f;
		_progressTarget = animateProgress ? request.progress : 0f;
		progress.fillAmount = 0f;
		progress.gameObject.SetActive(animateProgress);

		Open();
		AddState(notifyState);
	}

	/// <summary>
	/// Called by NotifyState when the time is up, or directly; the next queued message follows.
	/// </summary>
	public override void Close()
	{
		if (_closing)
		{
			return;
		}
		_closing = true;
		RemoveState(notifyState);
		state = State.Idle;
		base.Close();
		_closing = false;

		if (_queue.Count > 0)
		{
			ShowNext();
		}
	}
}
