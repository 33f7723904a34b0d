/*
 * Checks that MathExt.LineIntersection treats its points as finite segments: it writes the
 * crossing through the ref argument and returns false for parallel pairs or pairs that meet out of
 * reach. Parallel test runs are off for the whole assembly because the tests share static engine
 * and session state.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScreenEdgeIndicatorTests
{
	[Fact]
	public void SegmentIntersectionFindsCrossingsOnly()
	{
		Vector2 hit = Vector2.zero;
		Assert.True(MathExt.LineIntersection(new Vector2(0, 0), new Vector2(4, 4), new Vector2(0, 4), new Vector2(4, 0), ref hit));
		Assert.Equal(new Vector2(2, 2), hit);
		Assert.True(MathExt.LineIntersection(new Vector2(-1, 3), new Vector2(5, 3), new Vector2(2, 0), new Vector2(2, 10), ref hit));
		Assert.Equal(new Vector2(2, 3), hit);
		Assert.False(MathExt.LineIntersection(new Vector2(0, 0), new Vector2(4, 0), new Vector2(0, 1), new Vector2(4, 1), ref hit));
		// The lines y = x and y = 3 - x meet at (1.5, 1.5), which is beyond the second segment's x
		// range of 3 to 5.
		Assert.False(MathExt.LineIntersection(new Vector2(0, 0), new Vector2(2, 2), new Vector2(3, 0), new Vector2(5, -2), ref hit));
		// These lines meet at (2, 2), past the end of the first segment at (1, 1).
		Assert.False(MathExt.LineIntersection(new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 4), new Vector2(4, 0), ref hit));
	}
}
