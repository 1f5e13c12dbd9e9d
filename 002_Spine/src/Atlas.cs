/*
 * Holds one texture atlas: its material and named stickers parsed from a text listing of sub-image
 * rectangles. Texer creates it with the material, then parse_stickers reads the texture's size
 * from that material; stickers are then fetched by name or at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class Atlas
{
   public Atlas(string id, Material mat)
   {
      this.id = id;
      related_material = mat;
   }

   public Material related_material { get; private set; }
   public string id { get; private set; }

   public void define_sticker(string id, Sticker s)
   {
      _stickers[id] = s;
   }

   public Sticker get_sticker(string id)
   {
      Sticker rtr;
      // An unknown name gives null instead of throwing.
      _stickers.TryGetValue(id, out rtr);
      return rtr;
   }

   public Sticker random_sticker(int min = 0, int max = int.MaxValue)
   {
      return _stickerlist.GetRandom(min, max);
   }

   public void clear_all()
   {
      related_material = null;
      _stickers.Clear();
   }

   public void parse_stickers(string text)
   {
      float tex_width = related_material.mainTexture.width;
      float tex_height = related_material.mainTexture.height;

      // Turns each line's fixed phrases into '|' separators, leaving fields
      // index|x,y|width|height|filename.
      text = text.Replace("I am image number ", string.Empty);
      text = text.Replace(",  and I live at ", "|");
      text = text.Replace(", on page 0 I am ", "|");
      text = text.Replace(" wide, and ", "|");
      text = text.Replace("high , my filename is ", "|");
      text = text.Replace("\r", string.Empty);


      string[] lines = text.Split('\n');

      int offset = 0;
      // Optional leading twidth and theight lines override the texture size used for scaling.
      if (lines[offset].Contains("twidth"))
      {
         tex_width = float.Parse(lines[offset].Replace("twidth ", string.Empty));
         offset++;
      }
      if (lines[offset].Contains("theight"))
      {
         tex_height = float.Parse(lines[offset].Replace("theight ", string.Empty));
         offset++;
      }

      for (int i = offset; i < lines.Length; i++)
      {
         string line = lines[i];
         string[] vals = line.Split('|');
         // Lines without exactly five fields, such as blank ones, are skipped.
         if (vals.Length == 5)
         {
            string[] pos = vals[1].Split(',');

            int x = pos[0].ToInt();
            int y = pos[1].ToInt();
            int width = vals[2].ToInt();
            int height = vals[3].ToInt();
            string name = vals[4];

            // The name drops the extension, so coin.png becomes coin.
            name = name.Substring(0, name.LastIndexOf("."));

            // Pixels become fractions: x 10, y 20, size 64 by 32 on a 256 by 128 texture give
            // 0.039, 0.156, 0.25, 0.25.
            Sticker st = new Sticker(this, name, x / tex_width, y / tex_height, width / tex_width, height / tex_height);
            _stickers[name] = st;
            _stickerlist.Add(st);

         }


      }

   }



   private List<Sticker> _stickerlist = new List<Sticker>();
   private Dictionary<string, Sticker> _stickers = new Dictionary<string, Sticker>();
}
