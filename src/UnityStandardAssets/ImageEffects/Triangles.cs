/*
 * Builds and caches point meshes for a grid of totalWidth by totalHeight cells, with one
 * degenerate triangle per cell, split across as many meshes as needed to keep each under 65000
 * vertices. GetMeshes reuses the static cache while every mesh is alive and the cell count
 * matches; otherwise it frees the cache and rebuilds it. Each triangle's three vertices sit at its
 * cell's position in the -1..1 range at z = 1, with corner UVs in uv and the cell position in uv2.
 */
namespace UnityStandardAssets.ImageEffects
{
	internal class Triangles
	{
		private static UnityEngine.Mesh[] meshes = null;
		private static int currentTris = 0;

		private static bool HasMeshes()
		{
			if (meshes == null)
				return false;
			for (int i=0;i<meshes.Length;i++)
				if (null == meshes[i])
					return false;
			return true;
		}

		private static void Cleanup()
		{
			if (meshes == null)
				return;
			for (int i=0;i<meshes.Length;i++)
			{
				if (null == meshes[i])
					continue;
				UnityEngine.Object.DestroyImmediate(meshes[i]);
				meshes[i] = null;
			}
			meshes = null;
		}

		private static UnityEngine.Mesh[] GetMeshes(int totalWidth, int totalHeight)
		{
			// The cache is keyed only on the product, so a 20x10 grid and a 10x20 grid share
			// meshes.
			if (HasMeshes() && currentTris == (totalWidth*totalHeight))
				return meshes;
			// Meshes built for another grid size are freed before new ones are made.
			Cleanup();
				
			// This allows 21666 triangles, or 64998 vertices, per mesh; for example, 200x150 =
			// 30000 cells gives two meshes of 21666 and 8334 triangles.
			const int maxTrisPerDraw = 65000/3;
			int totalTris = totalWidth*totalHeight;
			currentTris = totalTris;
			int meshCount = UnityEngine.Mathf.CeilToInt((1.0f*totalTris)/(1.0f*maxTrisPerDraw));
			meshes = new UnityEngine.Mesh[meshCount];
			int tris = 0;
			int meshIndex = 0;
			
			for (tris = 0; tris < totalTris; tris += maxTrisPerDraw)
			{
				int tc = UnityEngine.Mathf.FloorToInt(UnityEngine.Mathf.Clamp(totalTris-tris, 0, maxTrisPerDraw));
				
				meshes[meshIndex] = GetMesh(tc, tris, totalWidth, totalHeight);
				++meshIndex;
			}
			return meshes;
		}
		
		private static UnityEngine.Mesh GetMesh(int triCount, int triOffset, int totalWidth, int totalHeight)
		{
			UnityEngine.Mesh m = new UnityEngine.Mesh();
			m.hideFlags = UnityEngine.HideFlags.DontSave;
			UnityEngine.Vector3[] vertices = new UnityEngine.Vector3[triCount*3];
			UnityEngine.Vector2[] uv = new UnityEngine.Vector2[triCount*3];
			UnityEngine.Vector2[] uv2 = new UnityEngine.Vector2[triCount*3];
			int[] triangles = new int[triCount*3];
			
			for (int i = 0; i < triCount; ++i)
			{
				int i3 = i*3;
				int offsetI = triOffset + i;
				// Cell i maps to column i mod width and row i div width; with width 4 and height
				// 2, cell 5 gives x = 0.25 and y = 0.5.
				float x = UnityEngine.Mathf.Floor(offsetI % totalWidth) / totalWidth;
				float y = UnityEngine.Mathf.Floor(offsetI / totalWidth) / totalHeight;
				UnityEngine.Vector3 center = new UnityEngine.Vector3(x*2-1, y*2-1, 1.0f);

				vertices[i3+0] = center;
				vertices[i3+1] = center;
				vertices[i3+2] = center;

				uv[i3+0] = new UnityEngine.Vector2(0,0);
				uv[i3+1] = new UnityEngine.Vector2(1,0);
				uv[i3+2] = new UnityEngine.Vector2(0,1);
				uv2[i3+0] = new UnityEngine.Vector2(x, y);
				uv2[i3+1] = new UnityEngine.Vector2(x, y);
				uv2[i3+2] = new UnityEngine.Vector2(x, y);

				triangles[i3+0] = i3+0;
				triangles[i3+1] = i3+1;
				triangles[i3+2] = i3+2;                
			}
			m.vertices = vertices;
			m.triangles = triangles;
			m.uv = uv;
			m.uv2 = uv2;

			return m;
		}
	}
}
