using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows requestDialog's message. Block has no buttons and stays until requestDialogRemoval;
/// Confirm has an OK button; Cancel has OK and Cancel. Confirming closes the dialog and then
/// calls the callback given with the request; cancelling only closes it.
/// </summary>
public class DialogView : Panel
{
	public enum Type
	{
		Block,
		Confirm,
		Cancel
	}

	[Header("Texts")]
	public Text labelMessage;

	[Header("Buttons")]
	public Button buttonConfirm;
	public Button buttonCancel;

	/// <summary>
	/// Type of the dialog shown last.
	/// </summary>
	public Type type;

	private VoidDelegate _onConfirm;

	public override bool Subscribe()
	{
		if (base.Subscribe())
		{
			GlobalEventManager.Events.requestDialog += OnDialogRequest;
			GlobalEventManager.Events.requestDialogRemoval += OnDialogRemovalRequest;
			buttonConfirm.onClick.AddListener(Confirm);
			buttonCancel.onClick.AddListener(Cancel);
			return true;
		}
		return false;
	}

	public override bool Unsubscribe()
	{
		if (base.Unsubscribe())
		{
			GlobalEventManager.Events.requestDialog -= OnDialogRequest;
			GlobalEventManager.Events.requestDialogRemoval -= OnDialogRemovalRequest;
			buttonConfirm.onClick.RemoveListener(Confirm);
			buttonCancel.onClick.RemoveListener(Cancel);
			return true;
		}
		return false;
	}

	/// <summary>
	/// A new request replaces the dialog shown, and its callback.
	/// </summary>
	private void OnDialogRequest(string message, Type type, VoidDelegate onConfirm)
	{
		this.type = type;
		_onConfirm = onConfirm;
		labelMessage.text = message;
		buttonConfirm.gameObject.SetActive(type != Type.Block);
		buttonCancel.gameObject.SetActive(type == Type.Cancel);
		Open();
	}

	private void OnDialogRemovalRequest()
	{
		_onConfirm = null;
		Close();
	}

	/// <summary>
	/// Closes first, so the callback may open another dialog.
	/// </summary>
	public void Confirm()
	{
		VoidDelegate onConfirm = _onConfirm;
		_onConfirm = null;
		Close();
		if (onConfirm != null)
		{
			onConfirm();
		}
	}

	public void Cancel()
	{
		_onConfirm = null;
		Close();
	}
}
