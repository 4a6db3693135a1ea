using System;
using System.Collections.Concurrent;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AppNamespace;
using Xunit;

/// <summary>
/// One game for the whole test run, built as Program.Main builds it and driven frame by frame.
/// Its window and GL context belong to one thread: everything that touches the device goes
/// through Run.
/// </summary>
public class GameFixture : IDisposable
{
	private readonly BlockingCollection<Action> m_Work = new BlockingCollection<Action>();
	private readonly Thread m_Thread;

	public App App { get { return Program.m_App; } }

	public GameFixture()
	{
		m_Thread = new Thread(() => { foreach (Action a in m_Work.GetConsumingEnumerable()) a(); });
		m_Thread.IsBackground = true;
		m_Thread.Start();
		Run(() => Program.Create());
		Frames(1);
	}

	/// <summary>Runs an action on the game's thread and waits for it; rethrows its exception.</summary>
	public void Run(Action action)
	{
		Exception error = null;
		using (ManualResetEventSlim done = new ManualResetEventSlim())
		{
			m_Work.Add(() => { try { action(); } catch (Exception e) { error = e; } done.Set(); });
			done.Wait();
		}
		if (error != null)
			throw new Exception("on the game thread", error);
	}

	public void Frames(int n)
	{
		Run(() => { for (int i = 0; i < n; i++) Program.m_App.RunOneFrame(); });
	}

	/// <summary>Runs frames until the condition holds; fails after maxFrames.</summary>
	public void Until(Func<bool> condition, int maxFrames = 600)
	{
		bool reached = false;
		Run(() =>
		{
			for (int i = 0; i < maxFrames && !(reached = condition()); i++)
				Program.m_App.RunOneFrame();
			reached = condition();
		});
		Assert.True(reached, "condition not reached in " + maxFrames + " frames");
	}

	/// <summary>Holds a button of the controller stand-in for some frames, then lets it go for two.</summary>
	public void Press(Buttons button, int frames = 2, PlayerIndex pad = PlayerIndex.One)
	{
		Run(() => VirtualGamePad.Press(pad, button, true));
		Frames(frames);
		Run(() => VirtualGamePad.Press(pad, button, false));
		Frames(2);
	}

	public void Dispose()
	{
		m_Work.CompleteAdding();
	}
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
