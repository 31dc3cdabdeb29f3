/*
 * Checks that Disappear fades a tk2dSprite's alpha partway by 0.25 s, deactivates its object by
 * 0.55 s, and on reactivation restores full alpha and stays active.
 */
using System;
using UnityEngine;
using Xunit;

public class MatchPieceTests : IDisposable
{
	readonly Play play = new Play();

	public void Dispose()
	{
		play.Dispose();
	}

	[Fact]
	public void LightFadesOutThenHidesAndShowsAgainAtFullAlpha()
	{
		Driver.Reset(play.prefsFile);
		GameObject light = new GameObject("light");
		tk2dSprite sprite = light.AddComponent<tk2dSprite>();
		Disappear disappear = light.AddComponent<Disappear>();

		disappear.StartFading();
		Driver.Run(0.25f);
		Assert.InRange(sprite.color.a, 0.1f, 0.9f);
		Driver.Run(0.3f);
		Assert.False(light.activeSelf);

		light.SetActive(true);
		Assert.Equal(1f, sprite.color.a);
		Driver.Run(0.6f);
		Assert.True(light.activeSelf);
	}
}
