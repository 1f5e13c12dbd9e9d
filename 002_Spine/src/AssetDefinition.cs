using UnityEngine;

// For far too many times asset collections are: list of strings, where the string identifies an asset, and another string for a reason why its required,
// since the value list is bendable for a xml definition, we need these popup classes to extract the values
public class AssetDefinition {
    [XMLBind("", XMLBindType.single, true)]
    public string id;
    
    [XMLBind("", XMLBindType.single, true)]
    public string asset;
}
