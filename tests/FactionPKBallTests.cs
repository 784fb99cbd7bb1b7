/*
 * tests FactionPKBall on a bare GameObject with its own Animator, checking which animator flags
 * its animation-event handler and SetAnimation set and clear.
 */
using UnityEngine;
using Xunit;

public class FactionPKBallTests
{
	/// <summary>
	/// resets the engine loop first so each test starts fresh; anim is assigned by hand
	/// </summary>
	static FactionPKBall MakeBall()
	{
		EngineLoop.Reset();
		var go = new GameObject("ball");
		var ball = go.AddComponent<FactionPKBall>();
		ball.anim = go.AddComponent<Animator>();
		return ball;
	}

	[Fact]
	public void AnimationEvent1001StartsMatching()
	{
		var ball = MakeBall();
		ball.gameObject.SendMessage("Delegate", 1000);
		Assert.False(ball.anim.GetBool("Matching"));
		ball.gameObject.SendMessage("Delegate", 1001);
		Assert.True(ball.anim.GetBool("Matching"));
	}

	[Fact]
	public void ResetClearsEveryMatchState()
	{
		var ball = MakeBall();
		ball.SetAnimation(1);
		ball.SetAnimation(3);
		Assert.True(ball.anim.GetBool("startM") && ball.anim.GetBool("MatchingF"));
		ball.SetAnimation(0);
		Assert.False(ball.anim.GetBool("startM") || ball.anim.GetBool("Matching") || ball.anim.GetBool("MatchingF"));
	}
}
