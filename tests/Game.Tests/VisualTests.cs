/*
 * Builds small scenes from scratch with EngineLoop.Reset and Build, without a game session. The
 * motion and rendering helpers are checked against numbers worked out from their settings:
 * wave-driven scaling, bouncing and rotation, turning toward the direction of travel, lines and a
 * Bezier curve through transforms, sorting layers, and cloud tiles that follow the camera.
 */
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;
using static TestWorld;

public class VisualTests
{
	[Fact]
	public void SizeCyclerAndBounceFollowTheirWaves()
	{
		EngineLoop.Reset();
		GameObject pulse = null, ball = null;
		EngineLoop.Build(() =>
		{
			pulse = Make("pulse", 0, 0);
			pulse.transform.localScale = new Vector3(2, 2, 2);
			var c = pulse.AddComponent<TransformSizeCycler>();
			c.waveFunction = SLKWaveFunctions.Square;
			c.amplitude = 0.5f;
			ball = Make("ball", 0, 1);
			ball.AddComponent<BounceTransform>().m_Height = 2;
		});
		EngineLoop.Frames(30);
		// 30 frames is 0.5 s; the square wave puts the scale at 2 × (1 + 0.5) = 3, and 60 frames
		// later at 2 × (1 - 0.5) = 1, while the ball rises from y = 1 to 1 + 2 and comes back.
		Assert.Equal(3, pulse.transform.localScale.x, 3);
		Near(0, 3, ball.transform.position);
		EngineLoop.Frames(60);
		Assert.Equal(1, pulse.transform.localScale.x, 3);
		Near(0, 1, ball.transform.position);
	}

	[Fact]
	public void RotationCyclerSwingsAboutItsStartAngleAroundItsPivot()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("blade", 1, 0);
			var c = go.AddComponent<TransformRotationCycler>();
			c.waveFunction = SLKWaveFunctions.Square;
			c.amplitude = 10;
			c.frequency = 0.1f;
			// Frequency 0.1 gives a 10 s period; the asserts expect +10° at 100 frames (1.67 s)
			// and -10°, read as 350°, at 400 frames (6.67 s).
			c.updateFrequency = 2;
			c.pivotPoint = Make("pivot", 0, 0).transform;
		});
		EngineLoop.Frames(100);
		Assert.Equal(10, go.transform.eulerAngles.z, 2);
		// Turning 10° about the pivot at the origin moves the blade from (1, 0) to (cos 10°, sin
		// 10°), about (0.985, 0.174).
		Near(Mathf.Cos(10 * Mathf.Deg2Rad), Mathf.Sin(10 * Mathf.Deg2Rad), go.transform.position);
		EngineLoop.Frames(300);
		Assert.Equal(350, go.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void LookAtMovingDirectionTurnsToTheWayItMovesAndHoldsWhenStill()
	{
		EngineLoop.Reset();
		GameObject go = null;
		EngineLoop.Build(() =>
		{
			go = Make("fish", 0, 0);
			var s = go.AddComponent<LookAtMovingDirectionScript>();
			s.ForwardDirectionObject = Make("tail", 0, 0).transform;
			// The direction object sits one unit along -z from the fish at the origin.
			s.ForwardDirectionObject.position = new Vector3(0, 0, -1);
			s.TimeForFullRotation = 0.1f;
		});
		EngineLoop.Frame();
		// The fish moves right for 60 frames, then left for 60, then stands still for 60; it
		// should end facing -x, the last way it moved, and keep that while still. A full turn
		// takes 0.1 s, only 6 frames, so each phase is long enough.
		foreach (float step in new[] { 0.1f, -0.1f, 0f })
			for (int i = 0; i < 60; i++)
			{
				go.transform.position += new Vector3(step, 0, 0);
				EngineLoop.Frame();
			}
		Assert.Equal(-1, go.transform.forward.x, 3);
	}

	[Fact]
	public void LinesFollowTheirObjectsAndTheBezierThroughFourTransforms()
	{
		EngineLoop.Reset();
		LineRenderer straight = null, curved = null;
		Transform end = null;
		EngineLoop.Build(() =>
		{
			GameObject a = Make("a", 0, 0), b = Make("b", 3, 4);
			end = b.transform;
			GameObject line = Make("line", 0, 0);
			straight = line.AddComponent<LineRenderer>();
			straight.positionCount = 2;
			line.AddComponent<LineRendererScript>().objects = new List<Transform> { a.transform, b.transform };
			GameObject rope = Make("rope", 0, 0);
			curved = rope.AddComponent<LineRenderer>();
			var g = rope.AddComponent<LineRendererGravityAnimatedScript>();
			g.SetPositionFromTransforms = true;
			g.p1 = Make("p1", 0, 0).transform; g.p2 = Make("p2", 0, 1).transform;
			g.p3 = Make("p3", 1, 1).transform; g.p4 = Make("p4", 1, 0).transform;
			g.pointNumber = 5;
			g.material = new Material((Shader)null);
		});
		EngineLoop.Frame();
		end.position = new Vector3(-1, 2, 0);
		EngineLoop.Frame();
		// One frame after b moves, the straight line's end follows it.
		Near(-1, 2, straight.GetPosition(1));
		Assert.Equal(5, curved.positionCount);
		Near(0, 0, curved.GetPosition(0));
		// A cubic Bezier's midpoint is (p1 + 3·p2 + 3·p3 + p4) / 8, here ((0+0+3+1)/8,
		// (0+3+3+0)/8) = (0.5, 0.75), which is the middle one of five points; the ends lie on p1
		// and p4.
		Near(0.5f, 0.75f, curved.GetPosition(2));
		Near(1, 0, curved.GetPosition(4));
	}

	[Fact]
	public void SortingScriptsSetLayerAndOrderOnStart()
	{
		EngineLoop.Reset();
		MeshRenderer mesh = null;
		TrailRenderer trail = null;
		EngineLoop.Build(() =>
		{
			GameObject a = Make("deco", 0, 0), b = Make("trail", 0, 0);
			mesh = a.AddComponent<MeshRenderer>();
			var s = a.AddComponent<SetSortingLayerScript>();
			s.sortinLayerName = "Background";
			s.sortinLayerID = 3;
			trail = b.AddComponent<TrailRenderer>();
			b.AddComponent<TrailSript>().SortingOrder = 4;
		});
		EngineLoop.Frame();
		// The value set as sortinLayerID is expected back as the sorting order, and the trail
		// script is expected to put its renderer on Foreground.
		Assert.Equal(("Background", 3), (mesh.sortingLayerName, mesh.sortingOrder));
		Assert.Equal(("Foreground", 4), (trail.sortingLayerName, trail.sortingOrder));
	}

	[Fact]
	public void CloudTilesCopyThemselvesUnderTheCameraAndDropOutOfView()
	{
		EngineLoop.Reset();
		Camera cam = null;
		EngineLoop.Build(() =>
		{
			cam = Make("camera", 0, 0).AddComponent<Camera>();
			cam.orthographic = true;
			GameObject clouds = Make("clouds", 0, 0);
			var ps = clouds.AddComponent<ParticleSystem>();
			var main = ps.main;
			main.startLifetime = 5;
			main.startSpeed = 2;
			clouds.AddComponent<CloudsParallaxTiling>().cam = cam;
		});
		EngineLoop.Frames(5);
		// One tile sits at the camera's x and a copy 10 units to its right; once the camera moves
		// to x = 30, the expected pair is 30 and 40 and the old tiles are gone.
		Assert.Equal(new[] { 0f, 10f }, Tiles());
		cam.transform.position = new Vector3(30, 0, 0);
		EngineLoop.Frames(10);
		Assert.Equal(new[] { 30f, 40f }, Tiles());
	}

	static float[] Tiles()
	{
		// Positions are rounded and sorted, so the comparison ignores small drift and the order in
		// which objects are found.
		return Object.FindObjectsOfType<CloudsParallaxTiling>().Select(c => Mathf.Round(c.transform.position.x)).OrderBy(x => x).ToArray();
	}
}
