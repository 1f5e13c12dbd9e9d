using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class J17_Dialogs : GameTest
{
	[Fact]
	public void J17_DialogsConfirmCancelAndBlockNotificationsQueueSupportOpens()
	{
		Boot();
		CloseFirstMapHint();
		var dialog = Dialogs.dialogView;
		int confirmed = 0;

		// Block: no buttons; it stays until removed, and removal drops its callback.
		GlobalEventManager.Events.requestDialog("Contacting Store", DialogView.Type.Block, () => confirmed++);
		EngineLoop.Step(60);
		Assert.True(dialog.gameObject.activeSelf);
		Assert.True(DialogService.IsDialogShowing);
		Assert.False(dialog.buttonConfirm.gameObject.activeSelf);
		Assert.False(dialog.buttonCancel.gameObject.activeSelf);
		GlobalEventManager.Events.requestDialogRemoval();
		Assert.False(dialog.gameObject.activeSelf);
		Assert.False(DialogService.IsDialogShowing);

		// Cancel: two buttons; cancelling closes without the callback.
		GlobalEventManager.Events.requestDialog("Sure?", DialogView.Type.Cancel, () => confirmed++);
		Assert.True(dialog.buttonCancel.gameObject.activeSelf);
		dialog.buttonCancel.onClick.Invoke();
		Assert.False(dialog.gameObject.activeSelf);

		// A newer request replaces the dialog and its callback; OK closes and calls it.
		GlobalEventManager.Events.requestDialog("Sure?", DialogView.Type.Cancel, () => confirmed++);
		GlobalEventManager.Events.requestDialog("Done", DialogView.Type.Confirm, () => confirmed += 10);
		Assert.Equal("Done", dialog.labelMessage.text);
		Assert.False(dialog.buttonCancel.gameObject.activeSelf);
		dialog.buttonConfirm.onClick.Invoke();
		Assert.Equal(10, confirmed);
		Assert.False(dialog.gameObject.activeSelf);

		// Notifications show one at a time for their duration, in unscaled time (also while paused),
		// the progress bar filling to its target; they are no dialog.
		var note = Dialogs.notificationView;
		Time.timeScale = 0f;
		GlobalEventManager.Events.requestNotification("one", UIResourceManager.Resources.ui["badge"], 0.5f);
		GlobalEventManager.Events.requestNotification("two", null, 0f);
		Assert.Equal("one", note.label.text);
		Assert.True(note.icon.gameObject.activeSelf);
		Assert.False(DialogService.IsDialogShowing);
		EngineLoop.Step(50);
		Assert.Equal("one", note.label.text);
		Assert.Equal(0.5f, note.progress.fillAmount, 3);
		EngineLoop.Step(15);
		Assert.Equal("two", note.label.text);
		Assert.False(note.icon.gameObject.activeSelf);
		Assert.False(note.progress.gameObject.activeSelf);
		EngineLoop.Step(65);
		Assert.False(note.gameObject.activeSelf);
		Time.timeScale = 1f;

		// The map's support button opens the support panel; its close button hides it.
		GameObject.Find("Button:Support").GetComponent<Button>().onClick.Invoke();
		Assert.True(Dialogs.supportView.gameObject.activeSelf);
		Assert.True(DialogService.IsDialogShowing);
		Dialogs.supportView.buttonClose.onClick.Invoke();
		Assert.False(Dialogs.supportView.gameObject.activeSelf);
	}

	[Fact]
	public void J17_TheServiceOutlivesTheSceneAndItsCopyStandsDown()
	{
		Boot();
		var service = Dialogs;
		var oldMap = Object.FindObjectOfType<CampaignController>();
		Transitioner.load_campaign_screen();
		StepUntil(() => Object.FindObjectOfType<CampaignController>() != null && Object.FindObjectOfType<CampaignController>() != oldMap);
		EngineLoop.Step(5);

		// The new map's copy destroyed itself: one service, the first, still answering once.
		Assert.Same(service, Assert.Single(Object.FindObjectsOfType<DialogService>()));
		int confirmed = 0;
		GlobalEventManager.Events.requestDialog("Again", DialogView.Type.Confirm, () => confirmed++);
		Assert.True(service.dialogView.gameObject.activeSelf);
		service.dialogView.buttonConfirm.onClick.Invoke();
		Assert.Equal(1, confirmed);
	}
}
