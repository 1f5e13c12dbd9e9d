/*
 * Handles the pause menu buttons. Replay, menu and shop each open one shared confirmation layer
 * and record which action was asked for, and userPromptYes carries that action out. Menu and shop
 * both end the level through level_failed with the status STATUS_LEAVE; shop also sets
 * straightToShop.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    enum PromptTypes
    {
        ForReplay,
        ForMenu,
        ForShop
    }

    /// <summary>
    /// Static, so every PauseMenu shares the pending choice. It stays ForShop until a button sets
    /// it.
    /// </summary>
    static PromptTypes _resolution = PromptTypes.ForShop;

    GameObject _promptLayer;

    void Awake()
    {
        enabled = false;
        // Assumes the root holds a child named ModalLayer; Find returns null otherwise.
        _promptLayer = transform.root.Find("ModalLayer").gameObject;
    }

    void resume()
    {
        // Destroys the parent object that holds this menu, then unpauses.
        Destroy(gameObject.transform.parent.gameObject);
        Level.current.paused = false;
    }

    void replay()
    {
        showPrompt(PromptTypes.ForReplay);
    }

    void menu()
    {
        showPrompt(PromptTypes.ForMenu);
    }

    void shop()
    {
        showPrompt(PromptTypes.ForShop);
    }

    GameObject _getLayer(GameObject HUD, string name)
    {
        return HUD.transform.Find(name).gameObject;
    }

    void showPrompt(PromptTypes resolution)
    {
        _resolution = resolution;
		_promptLayer.SetActive(true);
    }

    void hidePrompt()
    {
        _promptLayer.SetActive(false);
    }

    public void userPromptYes()
    {
        switch (_resolution)
        {
            case PromptTypes.ForReplay:
                Level.current.restart();
                break;
            case PromptTypes.ForMenu:
                Level.current.paused = false;
                DataLoader.Data.sessionData.status = "STATUS_LEAVE";
                LevelLogic.instance.level_failed();
                break;
            case PromptTypes.ForShop:
                PersistantData.Data.straightToShop = true;
                Level.current.paused = false;
                DataLoader.Data.sessionData.status = "STATUS_LEAVE";
                LevelLogic.instance.level_failed();
                break;
        }
    }

    public void userPromptNo()
    {
        hidePrompt();
    }


}
