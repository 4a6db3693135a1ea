/*
 * Activates a trigger of each object type except LEVEL_END on an empty enemy pool. It checks that
 * the enemies made take their model and 3D bounds from EnemyManager's tables for their own type.
 * Types whose trigger does not reach COMPLETED are skipped, a TOWER may make nothing, and a medal
 * pickup counts as matching any type.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using AppNamespace;
using Xunit;

[Collection("Game")]
public class IdSpaceTests
{
	private readonly GameFixture f;

	public IdSpaceTests(GameFixture fixture)
	{
		f = fixture;
		f.Until(() => f.App.m_State != App.STATE.LOADING && f.App.m_State != App.STATE.LOGO, 900);
	}

	[Fact]
	public void EveryTriggerTypeCreatesEnemiesWithTheirOwnModelAndSetup()
	{
		f.Run(() =>
		{
			EnemyManager em = Program.m_EnemyManager;
			List<int> created = new List<int>();
			for (int type = 0; type < (int)Trigger.OBJ.END; type++)
			{
				if (type == (int)Trigger.OBJ.LEVEL_END)
					continue;
				em.DeleteAll();
				Trigger t = new Trigger();
				t.m_Id = 0;
				t.m_Type = type;
				t.m_Position = new Vector2(900, 300);
				t.Activate();
				if (t.m_State != Trigger.TRIGGER_STATE.COMPLETED)
					continue;
				created.Add(type);
				Enemy[] made = em.m_Enemy.Where(e => e.m_Id != -1).ToArray();
				Assert.True(made.Length > 0 || type == (int)Trigger.OBJ.TOWER, "type " + (Trigger.OBJ)type + " created nothing");
				foreach (Enemy e in made)
				{
					Assert.NotNull(e.m_Model);
					// Same, not Equal: the enemy must hold the manager's model instance for its
					// type.
					Assert.Same(em.m_Model[e.m_Type], e.m_Model);
					Assert.Equal(em.m_ModelSizeMax3D[e.m_Type], e.m_Bounds3DMax);
				}
				if (made.Length > 0)
					Assert.Contains(made, e => e.m_Type == type || type == (int)Trigger.OBJ.PICKUP_MEDAL);
			}
			em.DeleteAll();
			// The waves, bosses, buildings, trees, pickups and the runway start all come through here.
			Assert.Contains((int)Trigger.OBJ.SHARK, created);
			Assert.Contains((int)Trigger.OBJ.HELIBOSS, created);
			Assert.Contains((int)Trigger.OBJ.RUNWAY, created);
		});
	}
}
