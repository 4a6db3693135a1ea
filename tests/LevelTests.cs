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
	public LevelTests(GameFixture f) { this.f = f; }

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
		level.m_Trigger[1].m_Flags = Trigger.FLAG_OFFSCREEN;
		level.m_Trigger[1].m_LinkPrimId = 4;
		level.m_Trigger[1].m_LinkNodeId = 7;
		level.m_Trigger[2].m_Position.Y = 12.5f;

		MemoryStream file = new MemoryStream();
		StreamWriter writer = new StreamWriter(file);
		level.Save(writer);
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

			sharks[0].TakeDamage(100, -1);
			sharks[1].TakeDamage(100, -1);
			Assert.Null(Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.MEDAL));
			sharks[2].TakeDamage(100, -1);
			Assert.NotNull(Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.MEDAL));
			Program.m_EnemyManager.DeleteAll();
		});
	}

	/// <summary>
	/// Plays level 1 as a player would: skips the talk, holds fire and keeps the plane level with
	/// Dr Weevil or his nearest missile, with the pad's cheat combination so it is not shot down.
	/// </summary>
	[Fact]
	public void LevelOneScrollsThroughItsSquadsToTheLevelEnd()
	{
		f.Run(() =>
		{
			Program.m_App.m_Level = 1;
			Program.m_App.m_NextState = App.STATE.NEWGAME;
			Program.m_App.StartFade(false);
		});
		f.Until(() => Program.m_App.m_State == App.STATE.INGAME && !Program.m_App.Fading(), 600);
		f.Run(() => { if (!Program.m_App.m_Cheats) foreach (Buttons b in new[] { Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadRight, Buttons.LeftTrigger, Buttons.RightTrigger }) VirtualGamePad.Press(PlayerIndex.One, b, true); });
		f.Press(Buttons.A, 2);
		f.Run(() => { foreach (Buttons b in new[] { Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadRight, Buttons.LeftTrigger, Buttons.RightTrigger }) VirtualGamePad.Press(PlayerIndex.One, b, false); });

		HashSet<int> seen = new HashSet<int>();
		float firstShark = -1;
		f.Run(() =>
		{
			for (int frame = 0; frame < 4200 && Program.m_App.m_State == App.STATE.INGAME; frame++)
			{
				Enemy target = null;
				foreach (Enemy e in Program.m_EnemyManager.m_Enemy)
				{
					if (e.m_Id == -1)
						continue;
					if (seen.Add(e.m_Type) && e.m_Type == (int)Trigger.OBJ.SHARK)
						firstShark = Program.m_App.m_LevelPos;
					if ((e.m_Type == (int)Trigger.OBJ.DRWEEVIL || e.m_Type == (int)Trigger.OBJ.WMISSILE) && !e.m_bDying && (target == null || e.m_ScreenPos.X < target.m_ScreenPos.X))
						target = e;
				}
				float playerY = Program.m_PlayerManager.GetPrimaryPlayer().m_ScreenPos.Y;
				VirtualGamePad.Press(PlayerIndex.One, Buttons.B, Program.m_SpeechManager.ConversationActive() && frame % 4 == 0);
				VirtualGamePad.Press(PlayerIndex.One, Buttons.A, !Program.m_SpeechManager.ConversationActive());
				VirtualGamePad.Press(PlayerIndex.One, Buttons.DPadUp, target != null && target.m_ScreenPos.Y < playerY - 20);
				VirtualGamePad.Press(PlayerIndex.One, Buttons.DPadDown, target != null && target.m_ScreenPos.Y > playerY + 20);
				Program.m_App.RunOneFrame();
			}
			foreach (Buttons b in new[] { Buttons.A, Buttons.B, Buttons.DPadUp, Buttons.DPadDown })
				VirtualGamePad.Press(PlayerIndex.One, b, false);
		});

		// The first squad is created only once the level has scrolled its trigger (X 1300) to the
		// screen's right edge.
		Assert.InRange(firstShark, 1300 - Program.m_App.m_fScreenX, 1300 - Program.m_App.m_fScreenX + 2);
		Assert.Subset(seen, new HashSet<int> { (int)Trigger.OBJ.TOWER, (int)Trigger.OBJ.SHARK2, (int)Trigger.OBJ.BLIMP, (int)Trigger.OBJ.DRWEEVIL });
		Assert.Equal(App.STATE.LEVEL_END, Program.m_App.m_State);
	}
}
