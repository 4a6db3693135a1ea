/*
 * Checks the level file and trigger code: a level saved and read back keeps its triggers, and
 * blank and comment lines are dropped. It also checks that a destroyed squad drops a medal, that
 * full enemy pools take what fits, and that a boss lets go of a freed shield slot. One test plays
 * level 1 to its end with scripted pad input and records where each object type first appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AppNamespace;
using Xunit;

[Collection("Game")]
public class LevelTests
{
	GameFixture f;
	public LevelTests(GameFixture f)
	{
		this.f = f;
		f.Until(() => f.App.m_State != App.STATE.LOADING && f.App.m_State != App.STATE.LOGO, 900);
	}

	/// <summary>
	/// Parses level text through an in-memory UTF-8 stream, so a test can give the file contents
	/// inline.
	/// </summary>
	static TriggerManager Read(string text)
	{
		TriggerManager triggers = new TriggerManager();
		triggers.Load(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text))));
		return triggers;
	}

	[Fact]
	public void SavedLevelLoadsBackTheSameTriggers()
	{
		TriggerManager level = new TriggerManager();
		level.Load(new StreamReader(Path.Combine(AppContext.BaseDirectory, "Content", "Levels", "level3.dat")));
		// Non-default flags, links and a fractional Y make the round trip prove that these fields
		// are written and parsed, not just left at their defaults.
		level.m_Trigger[1].m_Flags = Trigger.FLAG_OFFSCREEN;
		level.m_Trigger[1].m_LinkPrimId = 4;
		level.m_Trigger[1].m_LinkNodeId = 7;
		level.m_Trigger[2].m_Position.Y = 12.5f;

		MemoryStream file = new MemoryStream();
		StreamWriter writer = new StreamWriter(file);
		level.Save(writer);
		// StreamWriter buffers, so without Flush the stream could be empty or cut short when its
		// bytes are read.
		writer.Flush();
		TriggerManager back = Read(Encoding.UTF8.GetString(file.ToArray()));

		Assert.Equal(10, back.m_Trigger.Count);
		for (int i = 0; i < level.m_Trigger.Count; i++)
		{
			Trigger a = level.m_Trigger[i], b = back.m_Trigger[i];
			Assert.Equal(new object[] { a.m_Id, a.m_Type, a.m_Position, a.m_Flags, a.m_LinkPrimId, a.m_LinkNodeId },
				new object[] { b.m_Id, b.m_Type, b.m_Position, b.m_Flags, b.m_LinkPrimId, b.m_LinkNodeId });
		}
	}

	[Fact]
	public void BlankAndCommentLinesAddNoTrigger()
	{
		// Only the two lines with values become triggers. The text after # on the SHARK line is
		// ignored, and ids follow the kept lines in order.
		TriggerManager triggers = Read("# a comment\n\n   \n1 1300 250   # SHARK\n\n26 5000 0\n");

		Assert.Equal(2, triggers.m_Trigger.Count);
		Assert.Equal(new[] { 0, 1 }, new[] { triggers.m_Trigger[0].m_Id, triggers.m_Trigger[1].m_Id });
		Assert.Equal((int)Trigger.OBJ.LEVEL_END, triggers.m_Trigger[1].m_Type);
		Assert.Equal(Trigger.TRIGGER_STATE.SUSPENDED, triggers.m_Trigger[0].m_State);
	}

	[Fact]
	public void DestroyingEveryMemberOfASquadDropsAMedal()
	{
		f.Run(() =>
		{
			Program.m_EnemyManager.DeleteAll();
			Trigger squad = new Trigger();
			squad.m_Type = (int)Trigger.OBJ.SHARK;
			squad.m_Position = new Vector2(600, 300);
			squad.Activate();

			List<Enemy> sharks = new List<Enemy>();
			foreach (Enemy e in Program.m_EnemyManager.m_Enemy)
				if (e.m_Id != -1 && e.m_Type == (int)Trigger.OBJ.SHARK)
					sharks.Add(e);
			Assert.Equal(3, sharks.Count);

			// Each 100-damage hit takes out one shark; the medal must wait for the third, the last
			// member of the squad.
			sharks[0].TakeDamage(100, -1);
			sharks[1].TakeDamage(100, -1);
			Assert.Null(Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.PICKUP_MEDAL));
			sharks[2].TakeDamage(100, -1);
			Assert.NotNull(Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.PICKUP_MEDAL));
			Program.m_EnemyManager.DeleteAll();
		});
	}

	/// <summary>
	/// Plays level 1 from the map's start as a player would, on easy, with the pad's cheat
	/// combination so the plane is not shot down: skips each talk with B, holds fire, and keeps
	/// the plane level with Dr Weevil or his leftmost missile. Records the level position at which
	/// each object type first appears.
	/// </summary>
	[Fact]
	public void LevelOneCreatesItsSquadsAsItScrollsAndEndsWithDrWeevil()
	{
		Buttons[] cheat = { Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadRight, Buttons.LeftTrigger, Buttons.RightTrigger };
		Buttons[] all = { Buttons.A, Buttons.B, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };
		int difficulty = f.App.m_Options.m_Difficulty;
		f.Run(() =>
		{
			f.App.m_Paused = false;
			f.App.m_PlayerOnePadId = PlayerIndex.One;
			Program.m_PlayerManager.m_Player[0].m_Id = 0;
			Program.m_PlayerManager.m_Player[0].m_PadId = PlayerIndex.One;
			for (int i = 1; i < PlayerManager.MAX_PLAYERS; i++)
				if (Program.m_PlayerManager.m_Player[i].m_Id != PlayerManager.NOT_IN_USE)
					Program.m_PlayerManager.DropOut(i);
			f.App.m_Options.m_Difficulty = 1;
			f.App.m_Level = 1;
			f.App.m_Lives = 5;
			Program.m_SpeechManager.ResetAll();
			f.App.m_NextState = App.STATE.NEWGAME;
			f.App.StartFade(false);
		});
		f.Until(() => f.App.m_State == App.STATE.INGAME && !f.App.Fading(), 600);
		// The combination is held during the two A presses only when cheats are off, so the run
		// never toggles them off.
		f.Run(() => { foreach (Buttons b in cheat) VirtualGamePad.Press(PlayerIndex.One, b, !f.App.m_Cheats); });
		f.Press(Buttons.A, 2);
		f.Run(() => { foreach (Buttons b in cheat) VirtualGamePad.Press(PlayerIndex.One, b, false); });

		Dictionary<int, float> seen = new Dictionary<int, float>();
		f.Run(() =>
		{
			// aim moves 5% toward the target each frame: aim 300 and a target at Y 400 give 305 on
			// the next frame, so short bobs barely move it. With no target it snaps back to 300.
			float aim = 300;
			for (int frame = 0; frame < 15000 && f.App.m_State == App.STATE.INGAME; frame++)
			{
				Enemy target = null;
				foreach (Enemy e in Program.m_EnemyManager.m_Enemy)
				{
					if (e.m_Id == -1)
						continue;
					if (!seen.ContainsKey(e.m_Type))
						seen[e.m_Type] = f.App.m_LevelPos;
					if ((e.m_Type == (int)Trigger.OBJ.DRWEEVIL || e.m_Type == (int)Trigger.OBJ.WMISSILE) && !e.m_bDying && (target == null || e.m_ScreenPos.X < target.m_ScreenPos.X))
						target = e;
				}
				// Dr Weevil bobs; aiming at the middle of his bob keeps the nose, and the shots, level.
				aim = target != null ? aim * 0.95f + target.m_ScreenPos.Y * 0.05f : 300;
				Vector3 player = Program.m_PlayerManager.GetPrimaryPlayer().m_ScreenPos;
				float x = target != null ? target.m_ScreenPos.X - 350 : 300;
				bool talk = Program.m_SpeechManager.ConversationActive();
				// The entries match all in order. A fires whenever no talk is on, and B is down
				// every fourth frame of a talk, so it is released between presses. Up and down
				// hold the plane within 8 of aim. Left and right keep it within 40 of a spot 350
				// left of the target, or of X 300 with no target.
				bool[] down = { !talk, talk && frame % 4 == 0, aim < player.Y - 8, aim > player.Y + 8, x < player.X - 40, x > player.X + 40 };
				for (int i = 0; i < all.Length; i++)
					VirtualGamePad.Press(PlayerIndex.One, all[i], down[i]);
				f.App.RunOneFrame();
			}
			foreach (Buttons b in all)
				VirtualGamePad.Press(PlayerIndex.One, b, false);
			// Cheats and difficulty are restored inside the run, so later tests in the collection
			// start from the values they had.
			f.App.m_Cheats = false;
			f.App.m_Options.m_Difficulty = difficulty;
		});

		// Each squad is created once the scrolling brings its trigger X to the screen's right edge.
		Assert.Contains((int)Trigger.OBJ.TOWER, seen.Keys);
		// The +2 leaves room for the scroll step in which the trigger X was passed.
		Assert.InRange(seen[(int)Trigger.OBJ.SHARK], 1300 - f.App.m_fScreenX, 1300 - f.App.m_fScreenX + 2);
		Assert.InRange(seen[(int)Trigger.OBJ.SHARK2], 1700 - f.App.m_fScreenX, 1700 - f.App.m_fScreenX + 2);
		Assert.InRange(seen[(int)Trigger.OBJ.DRWEEVIL], 1800 - f.App.m_fScreenX, 1800 - f.App.m_fScreenX + 2);
		Assert.Equal(App.STATE.LEVEL_END, f.App.m_State);
	}

	[Fact]
	public void TowersAndMissileBasesTriggeredIntoAFullPoolCreateWhatFits()
	{
		f.Run(() =>
		{
			EnemyManager em = Program.m_EnemyManager;
			em.DeleteAll();
			// Create returns -1 once no slot is free, so this fills the whole pool with trees.
			while (em.Create((int)Trigger.OBJ.PINE1, -1, new Vector2(900, 300), -1, -1) != -1)
			{
			}
			Trigger tower = new Trigger();
			tower.m_Type = (int)Trigger.OBJ.TOWER;
			tower.m_Position = new Vector2(1000, 300);
			tower.Activate();
			Assert.Equal(Trigger.TRIGGER_STATE.COMPLETED, tower.m_State);

			// Freeing slot 7 leaves it the only free one, so the missile base must land there.
			em.Delete(7);
			Trigger missileBase = new Trigger();
			missileBase.m_Type = (int)Trigger.OBJ.MISSILE_BASE;
			missileBase.m_Position = new Vector2(1000, 0);
			missileBase.Activate();
			Assert.Equal((int)Trigger.OBJ.MISSILE_BASE, em.m_Enemy[7].m_Type);
			em.DeleteAll();
		});
	}

	[Fact]
	public void DrWeevil2LosesHisShieldForGoodWhenPhaseTwoEnds()
	{
		f.Run(() =>
		{
			EnemyManager em = Program.m_EnemyManager;
			em.DeleteAll();
			Enemy boss = em.m_Enemy[em.Create((int)Trigger.OBJ.DRWEEVIL2, -1, new Vector2(900, 300), -1, -1)];
			int shield = em.Create((int)Trigger.OBJ.WEEVILBEAM, -1, Vector2.Zero, -1, -1);
			// The test expects this setup to end phase two on one Update: status 7, health -1 and
			// both L12 conversations ended. NextFire at float.MaxValue keeps the boss from firing
			// meanwhile.
			boss.m_ShieldId = shield;
			boss.m_Status = 7;
			boss.m_NextFire = float.MaxValue;
			boss.m_Health = -1;
			Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L12_Weevil_Missiles] = true;
			Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L12_Weevil_Zoom] = true;
			boss.Update();
			Assert.Equal(-1, em.m_Enemy[shield].m_Id);

			// The freed slot goes to the next enemy made; the boss no longer moves it.
			while (em.Create((int)Trigger.OBJ.PINE1, -1, new Vector2(100, 100), -1, -1) != shield)
			{
			}
			Vector2 pine = em.m_Enemy[shield].m_Position;
			boss.Update();
			Assert.Equal(pine, em.m_Enemy[shield].m_Position);
			Program.m_SpeechManager.ResetAll();
			em.DeleteAll();
		});
	}
}
