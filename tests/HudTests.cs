/*
 * Each test starts a level with Game.Start and drives it with text commands passed to Game.Run:
 * clicks at screen pixels, key presses and frame counts. It then checks the HUD by reading the
 * names recorded in GUI.calls, filtered by the kind of drawing call, and the playing state of
 * named AudioSources. The exit test instead feeds the commands through Console.In to Program.Main
 * and reads what it prints.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The HUD's jobs, clicked at the pixels the README gives (pointer y from the bottom).</summary>
public class HudTests
{
	/// <summary>
	/// Pixel spots of the pause button and the menu entries; Resume and Unicorn only act while the
	/// menu is open.
	/// </summary>
	const string Pause = "click 930 550", Puzzles = "click 500 470", Enemies = "click 500 385",
		FastTap = "click 500 300", FarDrop = "click 500 215", Exit = "click 500 130", Resume = "click 700 500",
		Unicorn = "click 290 100";

	/// <summary>
	/// Names come back in drawing order, so each assertion checks the layout order as well as which
	/// textures were drawn.
	/// </summary>
	static string[] Drawn(string kind) { return GUI.calls.Where(c => c.kind == kind).Select(c => c.name).ToArray(); }

	static bool Music(string name) { return Game.Get(name).GetComponent<AudioSource>().isPlaying; }

	[Fact]
	public void ThreeHeartsOfTwoLifePointsEach()
	{
		// Six life points make three hearts. One hit leaves 5 (full, full, half), four hits leave
		// 2 (full, empty, empty) and six hits leave 0.
		Game.Start(1);
		Game.Run("frames 1");
		Assert.Equal(new[] { "textureFullHeart", "textureFullHeart", "textureFullHeart" }, Drawn("DrawTexture"));
		Game.Get("Inanis").SendMessage("UpdateMeAtacan");
		Game.Run("frames 1");
		Assert.Equal(new[] { "textureFullHeart", "textureFullHeart", "textureHalfHeart" }, Drawn("DrawTexture"));
		for (int i = 0; i < 3; i++) Game.Get("Inanis").SendMessage("UpdateMeAtacan");
		Game.Run("frames 1");
		Assert.Equal(new[] { "textureFullHeart", "textureEmptyHeart", "textureEmptyHeart" }, Drawn("DrawTexture"));
		for (int i = 0; i < 2; i++) Game.Get("Inanis").SendMessage("UpdateMeAtacan");
		Game.Run("frames 1");
		Assert.Equal(new[] { "textureEmptyHeart", "textureEmptyHeart", "textureEmptyHeart" }, Drawn("DrawTexture"));
	}

	[Fact]
	public void AtMostOnePowerIsPressed()
	{
		Game.Start(1);
		// Clicking earth presses it; clicking water moves the press to water; clicking the pressed
		// water again leaves no power pressed.
		Game.Run("click 90 50", "frames 1");
		Assert.Equal(new[] { "earthPressed", "water", "fire", "air", "texturePause" }, Drawn("Button"));
		Game.Run("click 205 50", "frames 1");
		Assert.Equal(new[] { "earth", "waterPressed", "fire", "air", "texturePause" }, Drawn("Button"));
		Game.Run("click 205 50", "frames 1");
		Assert.Equal(new[] { "earth", "water", "fire", "air", "texturePause" }, Drawn("Button"));
	}

	[Fact]
	public void PauseStopsTimeMusicAndMovesUntilEscapeOrResume()
	{
		Game.Start(1);
		Game.Run("frames 5", Pause, "frames 1");
		Assert.Equal(0, Time.timeScale);
		Assert.False(Music("MainCamera"));
		// The window name goes first, so one array checks the window, the five menu entries and
		// the resume button in order, while no hearts are drawn behind them.
		Assert.Equal(new[] { "textureWindow", "textureButton", "textureButton", "textureButton", "textureButton", "textureButton", "textureResume" }, Drawn("Button").Prepend(Drawn("Window")[0]));
		Assert.Empty(Drawn("DrawTexture"));
		Vector3 butterfly = Game.Pos("Mariposa");
		// With timeScale at 0 the butterfly stays put through 20 frames.
		Game.Run("frames 20");
		Assert.Equal(butterfly, Game.Pos("Mariposa"));

		// Escape closes the menu as well as opening it; the second round closes it with Resume
		// instead, and the three hearts return.
		Game.Run("key Escape");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Music("MainCamera"));
		Game.Run("key Escape", Resume, "frames 1");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Music("MainCamera"));
		Assert.Equal(3, Drawn("DrawTexture").Length);
	}

	[Fact]
	public void MenuLoadsLevelsUnpausedAndFlipsTheHerosSettings()
	{
		Game.Start(1);
		Game.Run("key Escape", Enemies, "frames 1");
		// Loading a level from the menu also sets timeScale back to 1, so the new level does not
		// start paused.
		Assert.Equal((2, 1f), (Application.loadedLevel, Time.timeScale));
		Assert.NotNull(Game.Get("Enemigo1"));
		Game.Run("key Escape", Puzzles, "frames 1");
		Assert.Equal((1, 1f), (Application.loadedLevel, Time.timeScale));
		Assert.True(Music("MainCamera"));

		// One click on each toggle turns fast tap off and makes the hero drop only on adjacent
		// tiles, which the labels show as deactivated.
		Game.Run("key Escape", FastTap, FarDrop, "frames 1");
		Assert.False(Game.Hero.m_movimientoTapVMax);
		Assert.True(Game.Hero.m_dejarEnAdyacentes);
		Assert.Equal(new[] { "textureLevelPuzzles", "textureLevelEnemies", "textureFastTapDeactived", "textureFarDropDeactived", "textureExit" }, Drawn("Label"));

		// When the hero and the HUD disagree, a click brings the hero back in line with the HUD.
		Game.Hero.m_movimientoTapVMax = true;
		Game.Hero.m_dejarEnAdyacentes = false;
		Game.Run(FastTap, FarDrop);
		Assert.False(Game.Hero.m_movimientoTapVMax);
		Assert.True(Game.Hero.m_dejarEnAdyacentes);
		// A second click on each toggle flips the HUD's flags, and the hero follows them to the
		// opposite values.
		Game.Run(FastTap, FarDrop, "frames 1");
		Assert.True(Game.Hero.m_movimientoTapVMax);
		Assert.False(Game.Hero.m_dejarEnAdyacentes);
		Assert.Equal(new[] { "textureLevelPuzzles", "textureLevelEnemies", "textureFastTapActived", "textureFarDropActived", "textureExit" }, Drawn("Label"));
	}

	[Fact]
	public void ExitUnpausesAndQuitsTheProgram()
	{
		// Program.Main reads commands from Console.In and prints to Console.Out, so both are
		// swapped here and restored in finally for the tests that run after.
		TextReader input = Console.In;
		TextWriter output = Console.Out;
		var printed = new StringWriter();
		try
		{
			Game.Start(0);
			// 210 frames let the intro reach level 1, which takes about 200 frames, before Escape
			// opens the menu and Exit prints quit.
			Console.SetIn(new StringReader("frames 210\nkey Escape\n" + Exit + "\nshow\n"));
			Console.SetOut(printed);
			Program.Main();
		}
		finally
		{
			Console.SetIn(input);
			Console.SetOut(output);
		}
		Assert.Equal("quit", printed.ToString().Trim());
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void UnicornOnlyOnLevelTwoSwapsTheMusicUntilItsPictureIsClicked()
	{
		Game.Start(1);
		// On level 1 the unicorn spot does nothing, so neither its picture nor its button appears.
		Game.Run("key Escape", Unicorn, "frames 1");
		Assert.DoesNotContain("textureButtonLlama", Drawn("Button"));
		Assert.DoesNotContain("textureUnicorn", Drawn("Button"));

		Game.Start(2);
		// On level 2 only the unicorn picture is drawn, covering the full 1000 by 600 screen, and
		// the Hud's music replaces the camera's.
		Game.Run("key Escape", Unicorn, "frames 1");
		Assert.Equal(new[] { "textureUnicorn" }, Drawn("Button"));
		Assert.Equal(new Rect(0, 0, 1000, 600), GUI.calls[0].rect);
		Assert.False(Music("MainCamera"));
		Assert.True(Music("Hud"));

		// A click on the picture stops the Hud music and brings the menu back, now with the llama
		// button.
		Game.Run("click 500 300", "frames 1");
		Assert.False(Music("Hud"));
		Assert.Equal("textureWindow", Drawn("Window")[0]);
		Assert.Contains("textureButtonLlama", Drawn("Button"));
	}
}
