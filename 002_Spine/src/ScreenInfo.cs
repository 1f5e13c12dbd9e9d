using UnityEngine;
using UnityEngine.UI;
using SolmeLin.Pool;

/// <summary>
/// Pooled floating message of the HUD (requestMessageDisplay). It shows above its target, rises
/// and fades over duration seconds, then returns to its pool.
/// </summary>
public class ScreenInfo : MonoBehaviour, IPoolable<ScreenInfo>
{
	public Text label;
	public float duration = 1f;
	/// <summary>
	/// Units risen per second.
	/// </summary>
	public float riseSpeed = 2f;
	/// <summary>
	/// Offset from the target's position.
	/// </summary>
	public Vector3 offset = new Vector3(0f, 3f, 0f);

	private Pool<ScreenInfo> _pool;
	private Transform _target;
	private bool _follow;
	private Vector3 _anchor;
	private Color _color;
	private float _timer;

	public Pool<ScreenInfo> pool
	{
		get { return _pool; }
		set { _pool = value; }
	}

	public void ResetFromPool()
	{
		gameObject.SetActive(true);
		_timer = duration;
	}

	/// <param name="message">Text shown.</param>
	/// <param name="color">Text colour.</param>
	/// <param name="parent">Transform the message appears over; null shows it at the HUD's centre.</param>
	/// <param name="follow">Whether the message keeps following the parent while it rises.</param>
	public void ResetFromPool(string message, Color color, Transform parent, bool follow)
	{
		ResetFromPool();

		if (label == null)
		{
			label = GetComponentInChildren<Text>(true);
		}
		_color = color;
		label.text = message;
		label.color = color;

		_target = parent;
		_follow = follow && parent != null;

		if (HUDController.HUD != null)
		{
			transform.SetParent(HUDController.HUD.transform);
		}
		if (parent != null)
		{
			_anchor = parent.position + offset;
			transform.position = _anchor;
		}
		else
		{
			transform.localPosition = Vector3.zero;
			_anchor = transform.position;
		}
	}

	private void Update()
	{
		_timer -= Time.deltaTime;
		if (_timer <= 0f)
		{
			Release();
			return;
		}

		if (_follow && _target != null)
		{
			_anchor = _target.position + offset;
		}
		float elapsed = duration - _timer;
		transform.position = _anchor + Vector3.up * (riseSpeed * elapsed);

		if (label != null)
		{
			Color color = _color;
			color.a = _color.a * (_timer / duration);
			label.color = color;
		}
	}

	private void Release()
	{
		if (_pool != null)
		{
			_pool.Free(this);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
