/*
 * When triggered, hides the renderer for an empty to_what; otherwise it shows the renderer and
 * applies that sticker, though only to a mesh renderer.
 */
using UnityEngine;

[AddComponentMenu("Atlas Stuff/Texture Changer")]
public class TexerChanger : Responder
{
   public string to_what;

   protected override void execute()
   {
      if (to_what == string.Empty)
      {
         GetComponent<Renderer>().enabled = false;
      }
      else
      {
         GetComponent<Renderer>().enabled = true;
         MeshRenderer mr = GetComponent<Renderer>() as
                  MeshRenderer;


         if (mr)
         {
            Texer.enforce(mr, to_what);
         }
      }
   }
}
