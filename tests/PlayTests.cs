/*
 * Plays level 1 with pad One as the only player. StartLevel1 sets up a fresh level with speech on
 * so its briefing plays, and TakeOff skips that briefing, climbs off the runway and clears the
 * enemies. The tests then check scrolling and firing, the pause menu's exit, a second pad joining,
 * losing lives to a bullet, landing on a runway and a magnet catching a tank.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AppNamespace;
using Xunit;

/// <summary>
/// In-game play on level 1, driven through the running game with the controller stand-in.
/// </summary>
[Collection("Game")]
public class PlayTests
{
	GameFixture f;
	public PlayTests(GameFixture f) { this.f = f; }

	Player One { get { return Program.m_PlayerManager.m_Player[0]; } }

	/// <summary>
	/// Joins player 1 on pad One as the title does, alone, and starts level 1 as the map does;
	/// returns once the level has faded up, with its briefing to come.
	/// </summary>
	void StartLevel1()
	{
		f.Until(() => f.App.m_State >= App.STATE.TITLE, 1200);
		f.Run(() =>
		{
			f.App.m_Paused = false;
			f.App.m_PlayerOnePadId = PlayerIndex.One;
			One.m_Id = 0;
			One.m_PadId = PlayerIndex.One;
			// Every other joined player drops out, so the tests start with player 1 alone.
			for (int i = 1; i < PlayerManager.MAX_PLAYERS; i++)
				if (Program.m_PlayerManager.m_Player[i].m_Id != PlayerManager.NOT_IN_USE)
					Program.m_PlayerManager.DropOut(i);
			f.App.m_Level = 1;
			f.App.m_Lives = 5;
			Program.m_SpeechManager.m_DoSpeech = true;
			Program.m_SpeechManager.ResetAll();
			f.App.m_NextState = App.STATE.NEWGAME;
			f.App.StartFade(false);
		});
		f.Until(() => f.App.m_State == App.STATE.INGAME && !f.App.Fading());
	}

	/// <summary>
	/// Skips the briefing with B and flies up off the runway once the taxiing is over; the first
	/// wave, which would meet the climbing plane, is cleared.
	/// </summary>
	void TakeOff()
	{
		f.Until(() => Program.m_SpeechManager.ConversationActive(), 10);
		f.Press(Buttons.B);
		f.Until(() => !Program.m_SpeechManager.ConversationActive(), 60);
		// Up is pressed only after the taxi reaches ON_RUNWAY_CAN_TAKEOFF, and held until the
		// plane is IN_AIR.
		f.Until(() => One.m_State == Player.State.ON_RUNWAY_CAN_TAKEOFF, 400);
		f.Run(() => VirtualGamePad.Press(PlayerIndex.One, Buttons.DPadUp, true));
		f.Until(() => One.m_State == Player.State.IN_AIR, 120);
		// Releasing up keeps the plane from climbing on, and deleting all enemies clears the first
		// wave.
		f.Run(() => { VirtualGamePad.Press(PlayerIndex.One, Buttons.DPadUp, false); Program.m_EnemyManager.DeleteAll(); });
	}

	[Fact]
	public void Level1BriefingSkipsThenThePlaneTakesOffScrollsAndFires()
	{
		StartLevel1();
		f.Until(() => Program.m_SpeechManager.ConversationActive(), 10);
		f.Frames(30);
		// Thirty frames into the briefing, the plane is still at the tower and the level does not
		// scroll.
		Assert.Equal(Player.State.WAITING_AT_TOWER, One.m_State);
		Assert.False(f.App.m_bScroll);

		TakeOff();
		Assert.True(f.App.m_bScroll);
		Assert.True(One.m_Position.Y > Player.GROUND_HEIGHT);
		float levelPos = f.App.m_LevelPos;
		f.Frames(30);
		Assert.True(f.App.m_LevelPos > levelPos);

		f.Run(() => VirtualGamePad.Press(PlayerIndex.One, Buttons.A, true));
		// Firing counts once any bullet of type BULLET_PLAYER owned by player 0 is in use.
		f.Until(() => Array.Exists(Program.m_BulletManager.m_Bullet, b => b.m_Id != -1 && b.m_Type == BulletManager.BULLET_PLAYER && b.m_OwnerId == 0), 30);
		f.Run(() => VirtualGamePad.Press(PlayerIndex.One, Buttons.A, false));
	}

	[Fact]
	public void StartPausesAndExitToMenuReturnsToTheMainMenu()
	{
		StartLevel1();
		f.Press(Buttons.Start);
		Assert.True(f.App.m_Paused);
		// Resume -> Options -> (Drop Out, skipped with one player) -> Exit to menu; A, and A again to confirm.
		f.Press(Buttons.DPadDown);
		f.Frames(20);
		f.Press(Buttons.DPadDown);
		f.Frames(20);
		f.Press(Buttons.A);
		Assert.Equal(App.STATE.INGAME, f.App.m_State);
		f.Press(Buttons.A);
		f.Until(() => f.App.m_State == App.STATE.MAINMENU && !f.App.Fading());
		Assert.False(f.App.m_Paused);
	}

	[Fact]
	public void SecondPadPressingStartJoinsAsPlayerTwo()
	{
		StartLevel1();
		// Start is held for 2 frames on pad Two. Player two joins in the same state as player one,
		// without pausing, and player one stays primary.
		f.Press(Buttons.Start, 2, PlayerIndex.Two);
		Player two = Program.m_PlayerManager.m_Player[1];
		Assert.Equal(1, two.m_Id);
		Assert.Equal(PlayerIndex.Two, two.m_PadId);
		Assert.Equal(2, Program.m_PlayerManager.NumPlayers());
		Assert.Equal(One.m_State, two.m_State);
		Assert.False(f.App.m_Paused);
		Assert.Same(One, Program.m_PlayerManager.GetPrimaryPlayer());
		f.Run(() => Program.m_PlayerManager.DropOut(1));
	}

	[Fact]
	public void EnemyBulletShootsThePlaneDownItLosesALifeAndTheLastGoesToTheMap()
	{
		StartLevel1();
		TakeOff();
		f.Run(() => f.App.m_Lives = 2);
		Action shoot = () => f.Run(() =>
		{
			// Clearing the invulnerable time lets the bullet hit even right after take-off or a
			// lost life.
			One.m_InvulnerableTime = 0;
			// A bullet with zero velocity, placed 7 left of and above the plane's screen position.
			Program.m_BulletManager.Create(BulletManager.BULLET_NONE, f.App.m_BulletTexture, new Vector2(One.m_ScreenPos.X - 7, One.m_ScreenPos.Y - 7), Vector2.Zero, -1);
		});

		shoot();
		f.Until(() => One.m_State == Player.State.DYING, 5);
		f.Until(() => f.App.m_Lives == 1, 400);
		// After the first hit the plane comes back flying, with one life left.
		Assert.Equal(Player.State.IN_AIR, One.m_State);
		Assert.False(One.m_bDying);

		shoot();
		f.Until(() => f.App.m_State == App.STATE.MAP, 600);
		// Losing the last life sends the game to MAP and refills lives to 5.
		Assert.Equal(5, f.App.m_Lives);
	}

	[Fact]
	public void APlaneFlyingDownOntoTheLandingRunwayLandsAndStops()
	{
		StartLevel1();
		TakeOff();
		f.Run(() =>
		{
			Trigger landing = new Trigger();
			landing.m_Type = (int)Trigger.OBJ.LANDING;
			// Trigger X is in level coordinates: the level position plus the plane's screen X plus
			// 150 puts the runway 150 ahead of the plane.
			landing.m_Position = new Vector2(f.App.m_LevelPos + One.m_ScreenPos.X + 150, 0);
			landing.Activate();
			VirtualGamePad.Press(PlayerIndex.One, Buttons.DPadDown, true);
		});
		try
		{
			f.Until(() => One.m_State == Player.State.LANDING_ON_DESTINATION_RUNWAY, 120);
			f.Until(() => One.m_State == Player.State.STOPPED_ON_DESTINATION_RUNWAY, 60);
		}
		finally
		{
			// Down is released even if a wait fails, so later tests don't start with it held.
			f.Run(() => VirtualGamePad.Press(PlayerIndex.One, Buttons.DPadDown, false));
		}
		Assert.False(f.App.m_bScroll);
		f.Until(() => f.App.m_State == App.STATE.LEVEL_END, 400);
	}

	[Fact]
	public void MagnetCatchesATankAndHoldsItOnePointOneBeyondItsLine()
	{
		StartLevel1();
		TakeOff();
		f.Press(Buttons.DPadUp, 40);
		Enemy magnet = null, tank = null;
		f.Run(() =>
		{
			One.GivePickup((int)Trigger.OBJ.PICKUP_MAGNET);
			magnet = Program.m_EnemyManager.m_Enemy[One.m_MagnetId];
			tank = Program.m_EnemyManager.m_Enemy[Program.m_EnemyManager.Create((int)Trigger.OBJ.TANK_LEFT, -1, Vector2.Zero, -1, -1)];
			// The tank starts on the ground, at Y 0, right under the magnet.
			tank.m_Position = new Vector2(magnet.m_Position.X, 0);
		});
		f.Until(() => tank.m_AttachedToMagnet == 0, 120);
		f.Frames(60);
		// After 60 more frames the tank hangs 1.1 below the magnet, within 0.03.
		Assert.InRange(magnet.m_Position.Y - tank.m_Position.Y, 1.07f, 1.13f);
		f.Run(() => Program.m_EnemyManager.DeleteAll());
	}
}
