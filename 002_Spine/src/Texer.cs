/*
 * Keeps a static cache of atlases by id and remaps mesh UVs so that a renderer shows one sticker
 * of an atlas. register_atlas loads an atlas's material and UV listing from resources once.
 * enforce and enforce_random then find the atlas, either from an 'atlas.sticker' id or from the
 * renderer's material name, and rewrite the mesh UVs into the sticker's rectangle. Atlases must be
 * registered before their stickers can be applied, and unload_all_atlases empties the cache.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Texer
{

   public const string ATLAS_LOCATION = "atlases/";

   //Registers the path into resource manager.
   //Stuff loaded into ram.
   public static Atlas register_atlas(string id)
   {
      Atlas rtr;
      // A repeated id returns the cached atlas without reloading.
      _atlases.TryGetValue(id, out rtr);
      if(rtr != null)
      {
         return rtr;
      }

      string[] paths = { ATLAS_LOCATION };
      foreach (string path in paths)
      {
         {
            // For id props this looks up atlases/props/props_mat, and the UV listing at
            // atlases/props/props_uv.
            string mat_path = path + id + "/" + id + "_mat";
            Object o_mat = ResourceManager.get_resource(mat_path);
            if (o_mat != null)
            {
               //load matfile
               Material mat = o_mat as Material;

               rtr = new Atlas(id, mat);

               _atlases[id] = rtr;

               //load uv file
               string uv_path = path + id + "/" + id + "_uv";

               TextAsset ass = ResourceManager.get_resource(uv_path) as TextAsset;

               rtr.parse_stickers(ass.text);

               return rtr;
            }
         }
      }
      // Null when no material was found under the atlas folder.
      return null;

   }

   public static void unload_all_atlases()
   {
      foreach (var keyValuePair in _atlases)
      {
         // Drops each atlas's material and sticker lookup before forgetting the atlases.
         keyValuePair.Value.clear_all();
      }
      _atlases.Clear();
   }


   public static Atlas get_atlas(string id)
   {
      Atlas rtr;
      _atlases.TryGetValue(id, out rtr);
      return rtr;
   }


   public static void enforce_random(Renderer r, int min = 0, int max = int.MaxValue)
   {
      // Returns null when the material maps to no atlas; the renderer is then left as it is.
      Atlas a = find_materials_atlas(r.sharedMaterial);
      if (a == null)
      {
         return;
      }
      // The material is not swapped here, so the renderer keeps its own atlas material.
      Sticker s = a.random_sticker(min, max);
      if (s != null)
      {
         // Only mesh and skinned mesh renderers are changed; other renderer kinds are left as they
         // are.
         if (r is MeshRenderer)
         {
            _apply_sticker_uv(r.GetComponent<MeshFilter>().mesh, s);
         }
         else if (r is SkinnedMeshRenderer)
         {
            _apply_sticker_to_skinned_mesh(r as SkinnedMeshRenderer, s);
         }
      }
   }

   public static void enforce(Renderer r, string sticker_id)
   {
      if (r == null)
      {
         return;
      }

      // An id of 'props.coin' names atlas props directly; a plain 'coin' is looked up in the atlas
      // of the renderer's material; ids with more dots find no atlas.
      string[] peaces = sticker_id.Split('.');
      Atlas a = null;

      if (peaces.Length == 2)
      {
         a = get_atlas(peaces[0]);
         sticker_id = peaces[1];
      }
      else if (peaces.Length == 1)
      {
         a = find_materials_atlas(r.sharedMaterial);
      }

      if (a != null)
      {
         Sticker s = a.get_sticker(sticker_id);
         if (s != null)
         {
            // A sticker from another atlas needs that atlas's texture, so the shared material is
            // replaced.
            if (r.sharedMaterial != a.related_material)
            {
               Debug.Log("Warning! conversion using " + sticker_id + " will result in change of a meshes' texture");
               r.sharedMaterial = a.related_material;
            }
            if (r is MeshRenderer)
            {
               _apply_sticker_uv(r.GetComponent<MeshFilter>().mesh, s);
            }
            else if (r is SkinnedMeshRenderer)
            {
               _apply_sticker_to_skinned_mesh(r as SkinnedMeshRenderer, s);
            }

         }
         else
         {
            Debug.LogWarning(a.id + " does not posess a defined sticker by name of " + sticker_id);
         }
      }
      else
      {
         Debug.LogWarning("There does not exist an atlas or a sticker by the identity of " + peaces[0]);
      }

   }



   private static Atlas find_materials_atlas(Material m)
   {
      // Strips the last four characters, so a material named props_mat maps to atlas props.
      var name = m.name;
      if (name.Length < 4)
      {
         return null;
      }
      name = name.Substring(0, name.Length - 4);
      return get_atlas(name);
   }

   private static void _apply_sticker_to_skinned_mesh(SkinnedMeshRenderer r, Sticker s)
   {
      // Works on a copy of the shared mesh, so other renderers using it keep their UVs.
      _apply_sticker_uv(r.sharedMesh = MonoBehaviour.Instantiate(r.sharedMesh), s);
   }


   private static void _apply_sticker_uv(Mesh mesh, Sticker s)
   {
      // Fits the mesh's existing UV bounding box onto the sticker rectangle; the UVs must span a
      // nonzero range on both axes.
      var uv = mesh.uv;
      Vector2 min_uv = new Vector2(float.MaxValue, float.MaxValue);
      Vector2 max_uv = new Vector2(float.MinValue, float.MinValue);

      //calc the clamp values of a mesh'es uvs
      for (int i = 0; i < uv.Length; i++)
      {
         Vector2 vertex_uv = uv[i];
         if (vertex_uv.x < min_uv.x)
         {
            min_uv.x = vertex_uv.x;
         }
         if (vertex_uv.y < min_uv.y)
         {
            min_uv.y = vertex_uv.y;
         }

         if (vertex_uv.x > max_uv.x)
         {
            max_uv.x = vertex_uv.x;
         }
         if (vertex_uv.y > max_uv.y)
         {
            max_uv.y = vertex_uv.y;
         }
      }

      for (int i = 0; i < uv.Length; i++)
      {
         Vector2 new_uv = new Vector2();
         Rect crect = s.rect;

         float normalized_x = (uv[i].x - min_uv.x) / (max_uv.x - min_uv.x);
         float normalized_y = (uv[i].y - min_uv.y) / (max_uv.y - min_uv.y);

         // For a UV x of 0.5 in a 0..1 range and a sticker with xMin 0.25 and width 0.5, the new x
         // is 0.25 + 0.5 * 0.5 = 0.5.
         new_uv.x = crect.xMin + normalized_x * crect.width;
         new_uv.y = crect.yMin + normalized_y * crect.height;
         uv[i] = new_uv;
      }
      mesh.uv = uv;
   }


   static Dictionary<string, Atlas> _atlases = new Dictionary<string, Atlas>();
}
