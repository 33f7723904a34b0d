/*
 * Builds a copy of a cube mesh for a particle renderer in which each face carries its own color.
 * The color is stored in the vertex UVs: uv holds red and green, and uv2 holds blue and alpha.
 * This lets the particle material read the color per vertex. Because of ExecuteInEditMode, Start
 * also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LandingParticleColorizeCube3D : MonoBehaviour
{
	public Mesh cubeMesh;
	public Color frontColor = Color.white;
	public Color backColor = Color.white;
	public Color leftColor = Color.white;
	public Color rightColor = Color.white;
	public Color topColor = Color.white;
	public Color bottomColor = Color.white;


	void Start ()
	{
		Vector3[] vertices = cubeMesh.vertices;
		int[] indices = cubeMesh.triangles;
		Vector2[] newUV = new Vector2[cubeMesh.vertices.Length];
		Vector2[] newUV2 = new Vector2[cubeMesh.vertices.Length];

		for (int i = 0; i < newUV.Length; ++i)
		{
			Color sideColor = Color.white;
			// Assumes the 24-vertex cube layout with four vertices per face in this index order.
			// Any index past 23 keeps white.
			if (i < 4)
				sideColor = backColor;
			else if (i == 4 || i == 5 || i == 8 || i == 9)
				sideColor = topColor;
			else if (i == 6 || i == 7 || i == 10 || i == 11)
				sideColor = frontColor;
			else if (i == 12 || i == 15 || i == 13 || i == 14)
				sideColor = bottomColor;
			else if (i == 20 || i == 21 || i == 22 || i == 23)
				sideColor = rightColor;
			else if (i == 16 || i == 17 || i == 18 || i == 19)
				sideColor = leftColor;

			// Example: a red top face, (1,0,0,1), gives uv (1,0) and uv2 (0,1) on vertices 4, 5, 8
			// and 9.
			newUV [i] = new Vector2(sideColor.r, sideColor.g);
			newUV2 [i] = new Vector2(sideColor.b, sideColor.a);
		}

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = indices;
		mesh.uv = newUV;
		mesh.uv2 = newUV2;

		ParticleSystemRenderer particleRenderer = GetComponent<ParticleSystemRenderer>();
		particleRenderer.mesh = mesh;
	}
}
