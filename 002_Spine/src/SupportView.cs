using UnityEngine.UI;

/// <summary>
/// The support panel: requestSupportView opens it and its close button hides it.
/// </summary>
public class SupportView : Panel
{
	public Button buttonClose;

	public override bool Subscribe()
	{
		if (base.Subscribe())
		{
			GlobalEventManager.Events.requestSupportView += Open;
			buttonClose.onClick.AddListener(Close);
			return true;
		}
		return false;
	}

	public override bool Unsubscribe()
	{
		if (base.Unsubscribe())
		{
			GlobalEventManager.Events.requestSupportView -= Open;
			buttonClose.onClick.RemoveListener(Close);
			return true;
		}
		return false;
	}
}
