/*
 * Checks particle emitters in a running game: the extra-life words rise and are freed with their
 * last particle, and a smoke trail follows its enemy until that enemy is deleted. The crash word
 * and explosion frames are checked by rendering the particles alone and counting pixels of a
 * colour. InGame starts level 1 with speech off, and each test that uses it gives back the speech
 * setting in finally.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AppNamespace;
using Xunit;

[Collection("Game")]
public class ParticleTests
{
	GameFixture f;
	public ParticleTests(GameFixture f) { this.f = f; }

	/// <summary>
	/// Brings the game into level 1 as a new game starts it, with speech off so that no
	/// conversation holds the frame, and returns the speech setting to restore.
	/// </summary>
	bool InGame()
	{
		bool speech = true;
		f.Until(() => f.App.m_State > App.STATE.LOADING);
		f.Run(() =>
		{
			speech = Program.m_SpeechManager.m_DoSpeech;
			Program.m_SpeechManager.m_DoSpeech = false;
			if (f.App.m_Paused)
				f.App.StopPause();
			if (f.App.m_State != App.STATE.INGAME)
			{
				f.App.m_Level = 1;
				f.App.m_NextState = App.STATE.NEWGAME;
				f.App.StartFade(false);
			}
		});
		// Waits for the fade and any conversation to end, so frames run with the game in play.
		f.Until(() => f.App.m_State == App.STATE.INGAME && !f.App.Fading() && !Program.m_SpeechManager.ConversationActive());
		return speech;
	}

	[Fact]
	public void ExtraLifeWordsMoveAndAreFreedWhenTheirLifeEnds()
	{
		bool speech = InGame();
		try
		{
			Emitter words = null;
			double created = 0;
			f.Run(() =>
			{
				f.App.CreateExtraLifeEmitter();
				created = f.App.m_GameTime.TotalGameTime.TotalMilliseconds;
				string text = f.App.GetText(App.TEXTID.EXTRALIFE);
				// Finds the emitter by its text: the first used emitter whose definition string is
				// the extra-life text.
				words = Array.Find(Program.m_ParticleManager.m_Emitter, e => e.m_Id != -1 && e.m_Def.m_String == text);
			});
			Assert.NotNull(words);
			f.Until(() => words.m_Particle[0].m_bAlive, 10);
			Vector2 start = words.m_Particle[0].m_Position;
			f.Frames(5);
			// Screen Y grows downward, so rising means Y falls by more than 30 in 5 frames.
			Assert.True(words.m_Particle[0].m_Position.Y < start.Y - 30, "the first word rises");

			// Its ten words live 5000 ms each, the last one emitted 90 ms after the first.
			f.Until(() => words.m_Id == -1, 400);
			double freed = f.App.m_GameTime.TotalGameTime.TotalMilliseconds - created;
			Assert.InRange(freed, 5000, 6000);
		}
		finally
		{
			f.Run(() => Program.m_SpeechManager.m_DoSpeech = speech);
		}
	}

	[Fact]
	public void SmokeTrailRunsUntilItsEnemyIsDeleted()
	{
		bool speech = InGame();
		try
		{
			Enemy enemy = null;
			int id = -1;
			f.Run(() =>
			{
				enemy = new Enemy();
				enemy.m_ScreenPos = new Vector3(600, 300, 0);
				enemy.m_SmokeTrailId = enemy.CreateSmokeTrail();
				id = enemy.m_SmokeTrailId;
			});
			// Puffs live 1000 ms; the trail keeps emitting them, from where the enemy is.
			f.Frames(150);
			f.Run(() => enemy.m_ScreenPos = new Vector3(900, 600, 0));
			f.Frames(70);
			Emitter trail = Program.m_ParticleManager.m_Emitter[id];
			Assert.Equal(id, trail.m_Id);
			// A live puff below Y 450 shows that puffs are emitted from the enemy's new position
			// at Y 600, not from where the trail was created.
			Assert.Contains(trail.m_Particle, p => p.m_bAlive && p.m_Position.Y > 450);

			f.Run(() => enemy.Delete());
			// Deleting the enemy must free the trail emitter, so its id returns to -1.
			f.Until(() => trail.m_Id == -1, 70);
		}
		finally
		{
			f.Run(() => Program.m_SpeechManager.m_DoSpeech = speech);
		}
	}

	[Fact]
	public void CrashWordIsDrawnInItsColour()
	{
		int before = 0, after = 0;
		f.Until(() => f.App.m_State > App.STATE.LOADING);
		f.Run(() =>
		{
			Program.m_ParticleManager.DeleteAll();
			Enemy enemy = new Enemy();
			enemy.m_ScreenPos = new Vector3(640, 400, 0);
			// Yellow here means red and green over 128 with blue under 64; the screen must have
			// none before the crash emitter exists.
			before = Pixels(c => c.R > 128 && c.G > 128 && c.B < 64);
			enemy.CreateCrashEmitter();
			Program.m_ParticleManager.Update();
			after = Pixels(c => c.R > 128 && c.G > 128 && c.B < 64);
			Program.m_ParticleManager.DeleteAll();
		});
		Assert.Equal(0, before);
		Assert.True(after > 100, "yellow pixels: " + after);
	}

	[Fact]
	public void ExplosionShowsTheFramesOfItsStripInTurn()
	{
		int red = 0, green = 0, redLater = 0, greenLater = 0;
		f.Until(() => f.App.m_State > App.STATE.LOADING);
		f.Run(() =>
		{
			// A strip of two square frames, red then green, in place of the yellow smoke.
			Texture2D smoke = f.App.m_ToonSmokeYellowTexture;
			Texture2D strip = new Texture2D(f.App.GraphicsDevice, 64, 32);
			Color[] data = new Color[64 * 32];
			// i % 64 is the column: the left 32 columns are red and the right 32 lime, making two
			// 32×32 frames.
			for (int i = 0; i < data.Length; i++)
				data[i] = (i % 64) < 32 ? Color.Red : Color.Lime;
			strip.SetData(data);
			f.App.m_ToonSmokeYellowTexture = strip;
			Program.m_ParticleManager.DeleteAll();
			Enemy enemy = new Enemy();
			enemy.m_ScreenPos = new Vector3(640, 360, 0);
			enemy.CreateSmallExplosion(Vector2.Zero);
			// The texture is restored straight after creation. The asserts below still find red
			// and green, so the explosion must keep the texture it was made with.
			f.App.m_ToonSmokeYellowTexture = smoke;

			Program.m_ParticleManager.Update();
			red = Pixels(c => c.R > 200 && c.G < 50);
			green = Pixels(c => c.G > 200 && c.R < 50);
			// Four more updates move the explosion on to its second frame.
			for (int i = 0; i < 4; i++)
				Program.m_ParticleManager.Update();
			redLater = Pixels(c => c.R > 200 && c.G < 50);
			greenLater = Pixels(c => c.G > 200 && c.R < 50);
			Program.m_ParticleManager.DeleteAll();
		});
		Assert.True(red > 500 && green == 0, "first frame: red " + red + ", green " + green);
		Assert.True(greenLater > 500 && redLater == 0, "later: red " + redLater + ", green " + greenLater);
	}

	/// <summary>
	/// Renders the particles over black into the back buffer, as App's Draw does, and counts the
	/// pixels that match.
	/// </summary>
	static int Pixels(Predicate<Color> match)
	{
		GraphicsDevice device = Program.m_App.GraphicsDevice;
		// Drawing to the back buffer, not a render target, is what GetBackBufferData reads back.
		device.SetRenderTarget(null);
		device.Clear(Color.Black);
		Program.m_App.m_SpriteBatch.Begin();
		Program.m_ParticleManager.Render();
		Program.m_App.m_SpriteBatch.End();
		// Counts every pixel of the back buffer, so the result is an area; over 100 yellow pixels
		// means the word is visible.
		Color[] pixels = new Color[device.PresentationParameters.BackBufferWidth * device.PresentationParameters.BackBufferHeight];
		device.GetBackBufferData(pixels);
		return Array.FindAll(pixels, match).Length;
	}
}
