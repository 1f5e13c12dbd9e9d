/*
 * Zeroes the scrap count of every stored costume when clicked, then shows a thank-you notification
 * and switches the shop to the costumes category.
 */
using UnityEngine;
using SolmeLin;

public class ResetScrapButtonView : SolmeLin.ButtonView
{
	protected override void Awake()
	{
		// The button starts hidden and stays so until other code activates it.
		gameObject.SetActive(false);
	}

	protected override void OnClick()
	{
		foreach (PersistantData.CostumeData c in PersistantData.Data.costumes.Values)
        {
            c.scraps = 0;
        }
        
        GlobalEventManager.Events.requestNotification.Invoke("Thank you for Recycling!",UIResourceManager.Resources.ui["scrap_jane"], 0);

        GlobalEventManager.Events.requestShopCategory.Invoke(ShopCategory.Costumes);
	}
}
