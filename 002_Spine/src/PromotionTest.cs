/*
 * A test button. On click it picks one random shop item from each of four categories and drops any
 * null picks. It fires four notifications with differing icons and progress values. It then starts
 * a coroutine that requests a linked promotion for each picked item, 0.1 seconds apart. Earlier
 * coroutines are stopped first, so a previous click's loop never iterates the list while it is
 * being refilled.
 */
using System.Collections;
using System.Collections.Generic;
using SolmeLin;
using UnityEngine;
using UnityEngine.Analytics;

public class PromotionTest : ButtonView
{
    List<ShopItemDefinition> _list = new List<ShopItemDefinition>(5);

    protected override void OnClick()
    {
        StopAllCoroutines();
        _list.Clear();
        _list.Add(Definitions.shop.categorizedItems[ShopCategory.Ammo].GetRandomElement());
        _list.Add(Definitions.shop.categorizedItems[ShopCategory.Powers].GetRandomElement());
        _list.Add(Definitions.shop.categorizedItems[ShopCategory.Gold].GetRandomElement());
        _list.Add(Definitions.shop.categorizedItems[ShopCategory.Weapons].GetRandomElement());
        // Null picks are removed so that no promotion is requested with a null item.
        _list.RemoveAll(x => x == null);

        GlobalEventManager.Events.requestNotification("Hello There!", null, 0f);
        GlobalEventManager.Events.requestNotification("This is Spam!", UIResourceManager.Resources.bosses["skunkman_boss"], 0.33f);
        GlobalEventManager.Events.requestNotification("Almost Done...", null, 0.67f);
        GlobalEventManager.Events.requestNotification("DONE! :)", UIResourceManager.Resources.ui["button_games"], -1);
        StartCoroutine(AddPromoCards());
    }
    IEnumerator AddPromoCards()
    {
        foreach(var itemDefinition in _list)
        {
            GlobalEventManager.Events.requestPromotion(itemDefinition, true);
            // The short wait staggers the requests so the cards arrive one by one.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
