/*
 * Keeps a Text component showing the localized title of the selected location. It starts from the
 * stored selection and updates on each locationSelected event. A flag tracks the subscription, so
 * a repeated Subscribe or Unsubscribe does nothing and returns false, and destruction removes the
 * handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using SolmeLin;

[RequireComponent(typeof(Text))]
public class LocationLabelView : MonoBehaviour, ISubscribable
{
    private Text _label;
    
    protected bool _isSubscribed;

    public bool Subscribe()
    {
        if (!_isSubscribed)
        {
            GlobalEventManager.Events.locationSelected += OnLocationSelected;
            _isSubscribed = true;
            return true;
        }

        return false;
    }

    public bool Unsubscribe()
    {
        if (_isSubscribed)
        {
            GlobalEventManager.Events.locationSelected -= OnLocationSelected;
            _isSubscribed = false;
            return true;
        }

        return false;
    }

    public bool isSubscribed { get { return _isSubscribed; } }

    protected virtual void OnDestroy()
    {
        if (_isSubscribed)
            Unsubscribe();
    }

    private void Awake()
    {
        _label = GetComponent<Text>();
    }

    private void Start()
    {
        Subscribe();
        
        OnLocationSelected(PersistantData.Data.selectedLocation);
    }

    public void OnLocationSelected(string location)
    {
        // The dictionary indexer throws for a location id with no entry, unlike the sprite
        // fallback in LocationIconView.
        _label.text = Locales.get(Campaign.instance.locationDictionary[location].title);
    }
}
