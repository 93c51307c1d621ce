/*
 * Level 0's light grows frame by frame until level 1 loads. The loop stops at 300 frames even if
 * no load happens.
 */
using UnityEngine;
using Xunit;

public class IntroTests
{
	[Fact]
	public void LightGrowsEachFrameUntilLevelOneLoads()
	{
		Game.Start(0);
		Game.Run("frames 5");
		Assert.Equal(0.075f, Game.Get("Light").GetComponent<Light>().intensity, 4);

		int frames = 5;
		while (Application.loadedLevel == 0 && frames < 300)
		{
			Game.Run("frames 1");
			frames++;
		}
		Assert.Equal(1, Application.loadedLevel);
		Assert.InRange(frames, 200, 201);
		Assert.NotNull(Game.Get("Inanis"));
	}
}
