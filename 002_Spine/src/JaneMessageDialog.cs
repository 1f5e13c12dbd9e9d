/*
 * Runs a single on-screen message dialog that registers itself as the shared instance on Awake and
 * starts hidden. SetText shows it, and an optional callback with its parameter is cleared and then
 * invoked once when the dialog closes. BlockFor hides the OK button and makes Hide refuse with a
 * cancel sound until the per-frame countdown ends or Unblock is called.
 */
using UnityEngine;

public class JaneMessageDialog : MonoBehaviour
{
	public InterfaceText 	text;
	public bool 			displayed;
	public GameObject 		okButton;

	public static JaneMessageDialog sharedDialog { get; private set; }

	private Vector3 		mydefaultpos;

	public delegate void OnCloseDelegate(object param);
	private OnCloseDelegate	listenerDelegate;
	private object 			listenerParam;

	/// <summary>
	/// A negative value means not blocked, and Update counts down only while the value is positive.
	/// </summary>
	private	float			blockTimer = -1;

	private void Awake()
	{
		sharedDialog = this;
		// ResetPosition returns the dialog to this starting position.
		mydefaultpos = transform.position;

		Hide();
	}

	private void OnDestroy()
	{
		sharedDialog = null;
	}

	private void Update()
	{
		if (blockTimer > 0.0f)
		{
			blockTimer -= Time.deltaTime;
			if (blockTimer <= 0.0f)
			{
				Unblock();
			}
		}
	}

	public void HideFromUI()
	{
		Hide();
	}

	public void Hide()
	{
		if (blockTimer > 0.0f)
		{
			Audio.play ("Cancel");
			return;
		}

		HUDManager.active_instance.cursor_captured = true;
		gameObject.SetActive(false);
		displayed = false;
		Audio.play ("ButtonClick");

		if (listenerDelegate != null)
		{
			// Both fields are cleared before the call, so a callback that sets a new listener
			// through SetText keeps it.
			OnCloseDelegate dele 	= listenerDelegate;
			listenerDelegate 		= null;

			object par 				= listenerParam;
			listenerParam 			= null;

			dele(par);
		}

	}

	public void Show()
	{
		gameObject.SetActive (true);
		displayed 					 = true;
	}

	public void SetText(string text)
	{
		Show();
		this.text.SetText(text);
	}

	public void SetText(string text, OnCloseDelegate callback, object param)
	{
		listenerDelegate			= callback;
		listenerParam				= param;

		SetText(text);
	}

	/// <summary>
	/// With the default of float.MaxValue, the countdown effectively never finishes, so only
	/// Unblock lifts the block.
	/// </summary>
	public void BlockFor(float time = float.MaxValue)
	{
		blockTimer = time;
		okButton.SetActive(false);
	}

	public void Unblock()
	{
		blockTimer = -1.0f;
		okButton.SetActive(true);
	}


	public void SetPosition(Vector3 newPos)
	{
		transform.position = newPos;
	}

	public void ResetPosition()
	{
		transform.position = mydefaultpos;

	}


}
