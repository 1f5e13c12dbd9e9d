/*
 * Registers each listed atlas with Texer on start, then removes this component.
 */
using UnityEngine;

[AddComponentMenu("Atlas Stuff/Registrator")]

public class AtlasRegistrator : MonoBehaviour
{
   public string[] atlas_paths;
   void Start()
   {
      foreach (string s in atlas_paths)
      {
         Texer.register_atlas(s);
      }
      Destroy(this);
   }
}
