/*
 * Remaps a mesh's UVs into a target rectangle while keeping their relative layout.
 */
using UnityEngine;

public static class MeshExtensions
{
    public static void EnforceUV(this Mesh mesh, Rect rect)
    {
        var mesh_uv = mesh.uv;
        Vector2 mesh_min = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 mesh_max = new Vector2(float.MinValue, float.MinValue);

        // Finds the bounding box of the existing UVs.
        for (int i = 0; i < mesh_uv.Length; i++)
        {
            var v = mesh_uv[i];
            if (v.x < mesh_min.x) mesh_min.x = v.x;
            if (v.y < mesh_min.y) mesh_min.y = v.y;
            if (v.x > mesh_max.x) mesh_max.x = v.x;
            if (v.y > mesh_max.y) mesh_max.y = v.y;
        }

        for (int i = 0; i < mesh_uv.Length; i++)
        {
            Vector2 new_uv = new Vector2();
            // Normalizes each UV to the range 0 to 1, then maps it into the rectangle. For
            // example, x from 0.2 to 0.6 and a rect with xMin 0.5 and width 0.25 map 0.4 to 0.625.
            var x = (mesh_uv[i].x - mesh_min.x) / (mesh_max.x - mesh_min.x);
            var y = (mesh_uv[i].y - mesh_min.y) / (mesh_max.y - mesh_min.y);

            new_uv.x = rect.xMin + x * rect.width;
            new_uv.y = rect.yMin + y * rect.height;

            mesh_uv[i] = new_uv;
        }
        // mesh.uv returns a separate array, so the edited array must be assigned back.
        mesh.uv = mesh_uv;
    }
}
