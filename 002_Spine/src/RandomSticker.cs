/*
 * On start, applies a random sticker from the atlas matching the renderer's material.
 */
using UnityEngine;

[AddComponentMenu("Atlas Stuff/Random Sticker")]

public class RandomSticker : MonoBehaviour
{
   public int min = 0;
   public int max = int.MaxValue;

   void Start()
   {
      Texer.enforce_random(GetComponent<Renderer>(), min, max);
   }

}
