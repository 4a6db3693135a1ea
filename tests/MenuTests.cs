/*
 * Drives the menus as a player would. GoTo joins pad One at the title if no pad is joined, then
 * jumps to a state the way the game's own code does. Tap presses and waits out the cursor repeat,
 * and MenuSelect counts the main menu's visible rows. Each test then checks the state the screens
 * leave: pad joining, options cancel, new game, level end, the buy screen, save and load, the
 * map's limit and a failing save.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using AppNamespace;
using Xunit;

/// <summary>
/// The title, main menu, options, map, level end, buy screen and save, driven through the
/// running game with the controller stand-in.
/// </summary>
[Collection("Game")]
public class MenuTests
{
	GameFixture f;
	public MenuTests(GameFixture f) { this.f = f; }

	/// <summary>Passes the title once, then moves the game to a state as the code does, and waits for its fade-up.</summary>
	void GoTo(App.STATE state)
	{
		// The wait relies on STATE order: every state from TITLE on counts as past the loading and
		// logo screens.
		f.Until(() => f.App.m_State >= App.STATE.TITLE, 1200);
		// Pad id -1 means no pad has joined yet; the title's A press joins one, and the menus read
		// input from that pad.
		if (f.App.m_PlayerOnePadId == (PlayerIndex)(-1))
		{
			f.Until(() => f.App.m_State == App.STATE.TITLE && !f.App.Fading());
			f.Press(Buttons.A);
		}
		f.Run(() => { f.App.m_Paused = false; f.App.m_NextState = state; f.App.StartFade(false); });
		f.Until(() => f.App.m_State == state && !f.App.Fading());
	}

	/// <summary>A press, then long enough for the menus' 250 ms repeat to pass.</summary>
	void Tap(Buttons b)
	{
		f.Press(b);
		f.Frames(16);
	}

	/// <summary>Puts the main menu's cursor on an item (Continue shows with a save, Unlock in trial) and presses A.</summary>
	void MenuSelect(App.TEXTID item)
	{
		// Five ups come first, so the downs below count from the top row.
		for (int i = 0; i < 5; i++)
			Tap(Buttons.DPadUp);
		for (App.TEXTID t = App.TEXTID.CONTINUE; t < item; t++)
		{
			// CONTINUE shows only with a save and BUY only in trial, so a hidden row takes no down
			// press.
			if ((t != App.TEXTID.CONTINUE || f.App.m_bSaveExists) && (t != App.TEXTID.BUY || Guide.IsTrialMode))
				Tap(Buttons.DPadDown);
		}
		f.Press(Buttons.A);
	}

	[Fact]
	public void TitleAPressJoinsThatPadAsPlayerOneAndOpensMainMenu()
	{
		GoTo(App.STATE.TITLE);
		// Unjoining player 0 and clearing the pad id puts the title back to waiting for a pad.
		f.Run(() => { f.App.m_PlayerOnePadId = (PlayerIndex)(-1); Program.m_PlayerManager.m_Player[0].m_Id = -1; });
		f.Press(Buttons.A);
		f.Until(() => f.App.m_State == App.STATE.MAINMENU);
		Assert.Equal(PlayerIndex.One, f.App.m_PlayerOnePadId);
		Assert.Equal(0, Program.m_PlayerManager.m_Player[0].m_Id);
		Assert.Equal(PlayerIndex.One, Program.m_PlayerManager.m_Player[0].m_PadId);
	}

	[Fact]
	public void OptionsChangeMusicVolumeAndBRestoresIt()
	{
		f.Run(() => f.App.m_Options.m_MusicVol = 50);
		GoTo(App.STATE.MAINMENU);
		MenuSelect(App.TEXTID.OPTIONS);
		f.Until(() => f.App.m_State == App.STATE.OPTIONS && !f.App.Fading());
		// The cursor starts on MUSIC_VOL, so left held for 6 frames lowers the music volume.
		f.Press(Buttons.DPadLeft, 6);
		Assert.True(f.App.m_Options.m_MusicVol < 50);
		f.Press(Buttons.B);
		f.Until(() => f.App.m_State == App.STATE.MAINMENU && !f.App.Fading());
		Assert.Equal(50, f.App.m_Options.m_MusicVol);
	}

	[Fact]
	public void NewGameGoesThroughMapToLevelOneInGame()
	{
		f.Run(() => { f.App.m_LevelReached = 4; f.App.m_Level = 3; });
		GoTo(App.STATE.MAINMENU);
		MenuSelect(App.TEXTID.NEW);
		// With a save, New asks for confirmation, which takes a second A.
		if (f.App.m_bSaveExists)
			f.Press(Buttons.A);
		f.Until(() => f.App.m_State == App.STATE.MAP && !f.App.Fading());
		// A new game resets the level reached to 1 and lives to 5, whatever they were before.
		Assert.Equal(1, f.App.m_LevelReached);
		Assert.Equal(5, f.App.m_Lives);
		f.Press(Buttons.A);
		f.Until(() => f.App.m_State == App.STATE.INGAME, 900);
		Assert.Equal(1, f.App.m_Level);
	}

	[Fact]
	public void LevelEndOpensTheNextLevelOnTheMap()
	{
		f.Run(() => { f.App.m_LevelReached = 3; f.App.m_Level = 3; });
		GoTo(App.STATE.LEVEL_END);
		f.Press(Buttons.A);
		f.Until(() => f.App.m_State == App.STATE.MAP && !f.App.Fading());
		Assert.Equal(4, f.App.m_LevelReached);
		Assert.Equal(4, f.App.m_Level);
	}

	[Fact]
	public void ExitGameInTrialModeShowsTheBuyScreen()
	{
		Assert.True(Guide.IsTrialMode);
		GoTo(App.STATE.MAINMENU);
		MenuSelect(App.TEXTID.EXIT_GAME);
		f.Until(() => f.App.m_State == App.STATE.EXIT_BUY);
		GoTo(App.STATE.MAINMENU);
	}

	[Fact]
	public void SaveFromOptionsIsLoadedBackAtTheTitle()
	{
		try
		{
			// Trial mode is turned off for the saves here, and turned back on in finally so later
			// tests keep running in trial.
			f.Run(() => { Guide.SimulateTrialMode = false; f.App.m_LevelReached = 6; f.App.m_Options.m_MusicVol = 50; });
			GoTo(App.STATE.MAINMENU);
			MenuSelect(App.TEXTID.OPTIONS);
			f.Until(() => f.App.m_State == App.STATE.OPTIONS && !f.App.Fading());
			f.Press(Buttons.DPadLeft, 6);
			int vol = f.App.m_Options.m_MusicVol;
			f.Press(Buttons.A);
			f.Until(() => f.App.m_State == App.STATE.MAINMENU && !f.App.Fading());

			// These values change after saving, so only a load can bring back level 6 and the
			// lowered volume.
			f.Run(() => { f.App.m_LevelReached = 1; f.App.m_Options.m_MusicVol = 100; });
			GoTo(App.STATE.TITLE);
			f.Press(Buttons.A);
			f.Until(() => f.App.m_State == App.STATE.MAINMENU && f.App.m_LevelReached == 6);
			Assert.Equal(vol, f.App.m_Options.m_MusicVol);
			Assert.True(f.App.m_bSaveExists);
		}
		finally
		{
			f.Run(() => Guide.SimulateTrialMode = true);
			f.Frames(1);
			f.Run(() => f.App.m_bWasBought = false);
		}
	}

	[Fact]
	public void MapRefusesLevelsBeyondTheLevelReached()
	{
		f.Run(() => { f.App.m_LevelReached = 2; f.App.m_Level = 5; });
		GoTo(App.STATE.MAP);
		Tap(Buttons.DPadRight);
		Tap(Buttons.DPadRight);
		f.Press(Buttons.A);
		Assert.Equal(2, f.App.m_Level);
		GoTo(App.STATE.MAINMENU);
	}

	[Fact]
	public void SaveThatCannotBeWrittenShowsTheSaveError()
	{
		f.Run(() =>
		{
			Guide.SimulateTrialMode = false;
			try
			{
				Program.m_LoadSaveManager.SaveGame();
				Assert.False(f.App.m_SaveError);
				string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				// Takes the first folder under local application data that holds gamesave.xml; a
				// folder of that name then makes the next write fail.
				string file = Array.Find(Array.ConvertAll(Directory.GetDirectories(root), d => Path.Combine(d, "gamesave.xml")), File.Exists);
				File.Delete(file);
				Directory.CreateDirectory(file);
				try
				{
					Program.m_LoadSaveManager.SaveGame();
					Assert.True(f.App.m_SaveError);
				}
				finally
				{
					Directory.Delete(file);
				}
				Program.m_LoadSaveManager.SaveGame();
				Assert.False(f.App.m_SaveError);
			}
			finally
			{
				Guide.SimulateTrialMode = true;
			}
		});
	}
}
