using UnityEngine;

/// <summary>
/// Unweighted mean of all pixels; alpha is ignored and forced to 255.
/// </summary>
public static class ColorUtilities
{
    public static Color32 AverageColorFromTexture(Texture2D texture)
    {
        // Needs a readable texture. An empty texture divides 0 by 0 and the cast yields an
        // undefined byte.
        Color32[] textureColors = texture.GetPixels32();

        int totalLength = textureColors.Length;

        double r = 0;
        double g = 0;
        double b = 0;

        // Double sums stay exact for large textures and do not overflow; for example, 4096×4096
        // white pixels give a red sum of about 4.3e9, beyond int range.
        for (int i = 0; i < totalLength; i++)
        {
            r += textureColors[i].r;
            g += textureColors[i].g;
            b += textureColors[i].b;
        }

        return new Color32((byte)(r / totalLength), (byte)(g / totalLength), (byte)(b / totalLength), 255);
    }
}
