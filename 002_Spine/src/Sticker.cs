/*
 * Stores one atlas region as a UV rectangle, along with its owning atlas and its name.
 */
using UnityEngine;


public class Sticker
{

   public Rect rect
   {
      get
      {
         return new Rect(_u0, _v0, _w, _h);
      }
   }

   public Atlas my_atlas { get { return _atlas; } }
   public string identifier { get { return _local_identifier; } }

   public Sticker(Atlas parent, string local_id, float u0, float v0, float w, float h)
   {
      _atlas = parent;
      _local_identifier = local_id;
      _u0 = u0;
      _w = w;
      _v0 = v0;
      _h = h;
      // Flips the offset to count from the bottom: v0 0.156 with h 0.25 is stored as 0.594.
      _v0 = 1.0f - v0 - h;
   }
   float _u0;
   float _w;
   float _v0;
   float _h;

   readonly Atlas _atlas;
   readonly string _local_identifier;
}
