/*
 * Helpers for the scene-building tests: they place named, tagged objects in the z = 0 plane, step
 * frames and fail on any exception the game code threw, compare positions in x and y, and measure
 * triangle meshes by total area or by one triangle's centroid.
 */
using UnityEngine;
using Xunit;

static class TestWorld
{
	public static GameObject Make(string name, float x, float y, string tag = "Untagged")
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		go.tag = tag;
		return go;
	}

	// Runs seconds of frames (60 a second; the physics step is 0.02 s); game code must not have thrown.
	public static void Run(float seconds)
	{
		// For example, 0.5 seconds runs 30 frames.
		EngineLoop.Frames(Mathf.RoundToInt(seconds * 60));
		Assert.Empty(EngineLoop.Exceptions);
	}

	public static void Near(float x, float y, Vector3 actual, float tolerance = 0.01f)
	{
		// Each axis is checked separately, so the accepted region is a square, and z is ignored.
		Assert.True(Mathf.Abs(actual.x - x) <= tolerance && Mathf.Abs(actual.y - y) <= tolerance,
			"expected (" + x + ", " + y + ") but was (" + actual.x + ", " + actual.y + ")");
	}

	/// <summary>
	/// Half the absolute cross product of two edges; (0,0), (1,0), (0,1) gives 0.5.
	/// </summary>
	public static float Area(Vector3 a, Vector3 b, Vector3 c) { return Mathf.Abs((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) / 2; }

	public static float Area(Mesh mesh)
	{
		Vector3[] v = mesh.vertices; int[] t = mesh.triangles; float sum = 0;
		// Indices are taken three at a time, one triangle each.
		for (int i = 0; i < t.Length; i += 3) sum += Area(v[t[i]], v[t[i + 1]], v[t[i + 2]]);
		return sum;
	}

	public static Vector2 Centroid(Mesh mesh, int firstIndex)
	{
		Vector3[] v = mesh.vertices; int[] t = mesh.triangles;
		// firstIndex must be the first index of a triangle, with two more indices after it.
		return (v[t[firstIndex]] + v[t[firstIndex + 1]] + v[t[firstIndex + 2]]) / 3;
	}
}
