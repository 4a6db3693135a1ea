/*
 * Checks, inside the shared fixture's Run callback, that IncrementLevel advances both level fields
 * and wraps m_Level from 12 back to 1, then puts the fields back.
 */
using AppNamespace;
using Xunit;

[Collection("Game")]
public class StartTests
{
	private readonly GameFixture f;

	public StartTests(GameFixture fixture)
	{
		f = fixture;
	}

	[Fact]
	public void IncrementLevelRecordsTheLevelReachedAndWrapsAfterTwelve()
	{
		f.Run(() =>
		{
			// Saved so later tests in the shared "Game" collection see the fixture's original
			// level state.
			int level = f.App.m_Level, reached = f.App.m_LevelReached;
			f.App.m_Level = 11;
			f.App.m_LevelReached = 11;
			f.App.IncrementLevel();
			Assert.Equal(12, f.App.m_Level);
			Assert.Equal(12, f.App.m_LevelReached);
			// From 12, m_Level wraps to 1 while m_LevelReached keeps counting to 13.
			f.App.IncrementLevel();
			Assert.Equal(1, f.App.m_Level);
			Assert.Equal(13, f.App.m_LevelReached);
			f.App.m_Level = level;
			f.App.m_LevelReached = reached;
		});
	}
}
