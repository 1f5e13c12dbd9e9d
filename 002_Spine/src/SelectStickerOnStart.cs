/*
 * On start, applies the named sticker to this renderer, or one picked from a ';'-separated list,
 * then removes the component.
 */
using UnityEngine;

[AddComponentMenu("Atlas Stuff/Select sticker on start")]

public class SelectStickerOnStart : MonoBehaviour
{
   public string sticker_id;
   void Start()
   {
      if(sticker_id.IndexOf(';') > 0)
      {
         string[] peaces = sticker_id.Split(';');
         Texer.enforce(GetComponent<Renderer>(), peaces.GetRandom(0, int.MaxValue));
      }
      else
      {
         Texer.enforce(GetComponent<Renderer>(), sticker_id);
      }
      Destroy(this);
   }
}
