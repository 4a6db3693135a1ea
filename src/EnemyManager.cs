/*
 * Keeps a fixed pool of 256 Enemy objects, plus per-type tables of models and sizes indexed by the
 * Trigger.OBJ value. LoadContent fills the model tables, and CalcModelSize fills the size tables
 * for one type at a time. Create picks a free slot, turns a trigger position into a world position
 * on the Z = -12 plane and resets the slot's state. It then applies setup for the type, reading
 * from those tables. Update, Render, RenderHealthBar, DamageAll and the other loops walk every
 * slot and act only on those whose m_Id is not -1.
 */
using System;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AppNamespace
{
	/// <summary>
	/// Each enemy is known by its slot index in m_Enemy, and Create stores that same index in the
	/// enemy's m_Id, so any id this class hands out lies between 0 and MAX_ENEMIES - 1.
	/// </summary>
	class EnemyManager
	{
		/// <summary>
		/// Size of the enemy pool. Create returns -1 once all 256 slots are in use, and every loop
		/// in this class runs over exactly this many entries.
		/// </summary>
		public const int MAX_ENEMIES = 256;
		// No object of this game is a bullet-reflecting mini boss: a value no real type uses.
		public const int ENEMY_MINIBOSS5 = (int)Trigger.OBJ.END + 40;

		/// <summary>
		/// Types the enemy code names that have no object in this game: values past
		/// Trigger.OBJ.END, so no real type matches them.
		/// </summary>
		public static class TYPE
		{
			/// <summary>
			/// The offsets 41 to 53 continue on from the 40 used by ENEMY_MINIBOSS5, so all
			/// fourteen values are different from each other as well as from every Trigger.OBJ
			/// value.
			/// </summary>
			public const int WOODMINE = (int)Trigger.OBJ.END + 41;
			public const int LANDTURRET = (int)Trigger.OBJ.END + 42;
			public const int GUNTOWER = (int)Trigger.OBJ.END + 43;
			public const int JEEP2 = (int)Trigger.OBJ.END + 44;
			public const int BIKE1 = (int)Trigger.OBJ.END + 45;
			public const int BIKE2 = (int)Trigger.OBJ.END + 46;
			public const int FATBOMBER = (int)Trigger.OBJ.END + 47;
			public const int BOMBER = (int)Trigger.OBJ.END + 48;
			public const int JET1 = (int)Trigger.OBJ.END + 49;
			public const int JET2 = (int)Trigger.OBJ.END + 50;
			public const int JETTURRET = (int)Trigger.OBJ.END + 51;
			public const int PYLON = (int)Trigger.OBJ.END + 52;
			public const int FRUIT = (int)Trigger.OBJ.END + 53;
		}
  		/// <summary>
  		/// Allocated once in the constructor and never replaced. A slot whose m_Id is -1 is free,
  		/// and any other value marks it as in use.
  		/// </summary>
  		public Enemy[] m_Enemy;
  		/// <summary>
  		/// Screen-space width in X and height in Y of each type's model, written by CalcModelSize.
  		/// A type that CalcModelSize has not been run for keeps the default zero vector.
  		/// </summary>
  		public Vector2[] m_ModelSize2D;
		/// <summary>
		/// Model-space bounding corners per type, after bone transforms, written by CalcModelSize.
		/// Create copies them into each new enemy's m_Bounds3DMax and m_Bounds3DMin.
		/// </summary>
		public Vector3[] m_ModelSizeMax3D;
		public Vector3[] m_ModelSizeMin3D;
		/// <summary>
		/// Full-detail model per type, paired with m_ModelLOD below. Both are filled only by
		/// LoadContent, and entries for types it does not load stay null.
		/// </summary>
		public Model[] m_Model;
		public Model[] m_ModelLOD;
		public int m_WMissiles;
		public int m_WMissilesDown;
		/// <summary>
		/// Index where Create starts its next search for a free slot: one past the slot it last
		/// filled. It can reach 256, and the next call to Create then wraps it to 0.
		/// </summary>
		private int m_NextId;

        // --------------------------------------------
        // Name: EnemyManager
        // Desc: Constructor
        // --------------------------------------------		
		public EnemyManager()
 		{
			// The pool is sized once; after this nothing in the class allocates or removes Enemy
			// objects, it only reuses them.
			m_Enemy = new Enemy[EnemyManager.MAX_ENEMIES];

            for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
                // Every slot gets an object up front, so the loops below can read m_Id without
                // checking for null.
                m_Enemy[i] = new Enemy();
			}

            // The per-type tables are indexed directly by the Trigger.OBJ value. Any type passed to
            // Create, CalcModelSize or LoadContent must therefore be below Trigger.OBJ.END, or indexing throws.
            m_ModelSize2D = new Vector2[(int)Trigger.OBJ.END];
            m_ModelSizeMax3D = new Vector3[(int)Trigger.OBJ.END];
            m_ModelSizeMin3D = new Vector3[(int)Trigger.OBJ.END];
            m_Model = new Model[(int)Trigger.OBJ.END];
            m_ModelLOD = new Model[(int)Trigger.OBJ.END];
        }
        // --------------------------------------------
        // Name: Create
        // Desc: Create an enemy
        // --------------------------------------------
        public int Create(int type, int triggerId, Vector2 pos, int group, int leader)
        {
			// objIndex stays -1 until a free slot is found; bIndexFound records the same outcome
			// as a flag.
			int objIndex = -1;
			bool bIndexFound = false;

			// After the last slot has been filled, m_NextId is 256, so the search restarts from
			// the beginning of the pool.
			if (m_NextId >= MAX_ENEMIES)
			{
				m_NextId = 0;
			}

			// First pass: scan from m_NextId to the end, so new enemies tend to fill slots after
			// the one used last instead of always reusing the lowest free index.
			for (int i = m_NextId; i < MAX_ENEMIES; i++)
			{
				if (m_Enemy[i].m_Id == -1)
				{
					objIndex = i;
					bIndexFound = true;
					// The next search begins just after this slot. For example, filling slot 10
					// sets m_NextId to 11.
					m_NextId = i + 1;
					break;
				}
			}
			if (!bIndexFound)
			{
				// Second pass from slot 0, for when every slot from m_NextId onward was busy. For
				// example, with m_NextId at 250, slots 250 to 255 taken and slot 3 free, the
				// result is slot 3 and m_NextId becomes 4.
				for (int i = 0; i < MAX_ENEMIES; i++)
				{
					if (m_Enemy[i].m_Id == -1)
					{
						objIndex = i;
						bIndexFound = true;
						m_NextId = i + 1;
						break;
					}
				}	
			}
			
			// Pool full: return before any state is touched, so no slot is changed and the group
			// is not registered.
			if (objIndex == -1)
			{
				return -1;
			}

			m_Enemy[objIndex].m_Type = type;

			// Projects a point on the Z = -12 plane to the screen only to obtain its screen depth
			// in v3.Z. The X and Y of the result are overwritten just below.
			Vector3 testpos = Vector3.Zero;
			testpos.Y = 0;
			testpos.Z = -12;
			Vector3 v3 = Program.m_CameraManager3D.WorldToScreen(testpos);

			// The trigger's X is a level coordinate; subtracting the current scroll position
			// m_LevelPos turns it into a screen X. For example, pos.X of 1500 at m_LevelPos 1200
			// gives 300.
			v3.X = pos.X - Program.m_App.m_LevelPos;
			v3.Y = pos.Y;
			// Unprojecting the screen point at that depth, with an identity world matrix, gives
			// the world point under it on the Z = -12 plane. This is how trigger coordinates
			// become world coordinates.
			testpos = Program.m_App.GraphicsDevice.Viewport.Unproject(v3, Program.m_CameraManager3D.m_CameraProjectionMatrix, Program.m_CameraManager3D.m_CameraViewMatrix, Matrix.Identity);
			
			// Caps the spawn height at 8 world units before any type-specific setup runs.
			if (testpos.Y > 8)
			{
				testpos.Y = 8;
			}

			// Only X and Y are kept; the depth is carried separately in m_ZDistance.
			m_Enemy[objIndex].m_Position = new Vector2(testpos.X, testpos.Y);
			// Matches the plane used for the conversion above, so m_ScreenPos at the end lands
			// back on the trigger's screen point unless the type's setup moves the enemy.
			m_Enemy[objIndex].m_ZDistance = -12;
			m_Enemy[objIndex].m_Rotation = Vector3.Zero;
			// Keeps the unconverted trigger coordinates, while m_Position holds the world position
			// derived from them.
			m_Enemy[objIndex].m_TriggerPos = pos;
			m_Enemy[objIndex].m_TriggerId = triggerId;
			// Writing the slot index into m_Id is what marks the slot as taken for every other
			// loop in this class.
			m_Enemy[objIndex].m_Id = objIndex;
			m_Enemy[objIndex].m_Frame = 0;
			m_Enemy[objIndex].m_fScale = 1;
			m_Enemy[objIndex].m_PlaySpeed = 2;
			m_Enemy[objIndex].m_Accel = Vector2.Zero;
			m_Enemy[objIndex].m_Active = true;
			m_Enemy[objIndex].m_FrameCnt = 0;
			m_Enemy[objIndex].m_bDying = false;
			m_Enemy[objIndex].m_bDiving = false;
			m_Enemy[objIndex].m_bDead = false;
			m_Enemy[objIndex].m_Group = group;
			m_Enemy[objIndex].m_Leader = leader;
			m_Enemy[objIndex].m_SmokeTrailId = -1;
			m_Enemy[objIndex].m_DeathSmokeId = -1;
			m_Enemy[objIndex].m_DeathSparksId = -1;
			m_Enemy[objIndex].m_bHasBulletCollision = true;
			m_Enemy[objIndex].m_bCastShadows = true;
			m_Enemy[objIndex].m_Layer = 0;
			// Health starts at zero here; the health-bar test in RenderHealthBar only passes once
			// m_MaxHealth has been raised to 20 or more.
			m_Enemy[objIndex].m_Health = 0;
			m_Enemy[objIndex].m_MaxHealth = 0;
			m_Enemy[objIndex].m_bShowHealth = true;			
			m_Enemy[objIndex].m_Status = 0;
			// Reads the bounds through Program.m_EnemyManager rather than through this instance.
			// Vector3 is a struct, so each enemy keeps its own copy even if CalcModelSize later
			// rewrites the table entry.
			m_Enemy[objIndex].m_Bounds3DMax = Program.m_EnemyManager.m_ModelSizeMax3D[type];
			m_Enemy[objIndex].m_Bounds3DMin = Program.m_EnemyManager.m_ModelSizeMin3D[type];
			m_Enemy[objIndex].m_HealthBarOffset = Vector2.Zero;
			m_Enemy[objIndex].m_Velocity = Vector2.Zero;
			m_Enemy[objIndex].m_HealthScale = 1;
			m_Enemy[objIndex].m_bHasPlayerCollision = true;			
			m_Enemy[objIndex].m_LinkId = -1;
			m_Enemy[objIndex].m_OwnerId = -1;
			m_Enemy[objIndex].m_InvulnerableTime = 0;
			m_Enemy[objIndex].m_InvulnerableEnemyTime = 0;
			m_Enemy[objIndex].m_AttachedToMagnet = -1;
			m_Enemy[objIndex].m_Spread = 0;
			m_Enemy[objIndex].m_NextFire = 0;

			// A group of -1 means the enemy belongs to no group, so nothing is registered with the
			// group manager.
			if (group != -1)
			{
				Program.m_GroupManager.Add(group);
			}

			// Runs after the defaults above, so whatever a case sets overrides them. Every case,
			// including the default, calls SetModel with the table entries for the type.
			switch(type)
			{
				// --------------------------------------------
  				// Invisible hit boxes
  				// --------------------------------------------
  				case (int) Trigger.OBJ.FENCE:
  				case (int) Trigger.OBJ.WALL2:
  				case (int) EnemyType.Trigger_Bridge:
  				case (int) EnemyType.Trigger_SPF:
  				case (int) EnemyType.Trigger_Boss1_End:
                case (int)EnemyType.Trigger_Boss2_End:
                case (int)EnemyType.Trigger_Boss3_End:
					// Both collision flags are cleared, so these objects take part in neither
					// bullet nor player collision. LoadContent stores nothing at FENCE or WALL2,
					// so for those two SetModel receives null for both models.
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
  					break;

  				// --------------------------------------------
  				// Missile Enemy
  				// --------------------------------------------
  				case (int) Trigger.OBJ.SHARK:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// SetModel comes before the type's Start call in this and every later case
					// that has one.
					m_Enemy[objIndex].StartShark();
  					break;

  				// --------------------------------------------
  				// Missile Enemy Dual Direction
  				// --------------------------------------------
  				case (int) Trigger.OBJ.SHARK2:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartShark2();
					// Moves this type's health bar by 90 in X and -40 in Y from the default
					// position.
					m_Enemy[objIndex].m_HealthBarOffset = new Vector2(90, -40);
					break;

  				// --------------------------------------------
  				// Balloon Enemy
  				// --------------------------------------------
  				case (int) Trigger.OBJ.BLIMP:
  				case (int) Trigger.OBJ.BLIMP2:
                case (int)Trigger.OBJ.BLIMP3:
					// All three balloon types share the same start routine and differ only in the
					// model that LoadContent assigned to them.
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartBlimp();
  					break;

  				// --------------------------------------------
  				// Tank Enemy
  				// --------------------------------------------
  				case (int) Trigger.OBJ.TANK_LEFT:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Sets the tank's model, then runs its start routine.
					m_Enemy[objIndex].StartTank();
  					break;

  				// --------------------------------------------
  				// Buildings and trees
  				// --------------------------------------------
  				case (int) Trigger.OBJ.HOUSE1:
                case (int)Trigger.OBJ.HOUSE2:
				case (int) Trigger.OBJ.HOUSE3:
				case (int) Trigger.OBJ.HOUSE5:
				case (int) Trigger.OBJ.HOUSE1B:
                case (int)Trigger.OBJ.HOUSE2B:
				case (int) Trigger.OBJ.HOUSE3B:
				case (int) Trigger.OBJ.HOUSE5B:
  				case (int) Trigger.OBJ.OFFICE1:
                case (int)Trigger.OBJ.OFFICE2:
				case (int) Trigger.OBJ.OFFICE3:
				case (int) Trigger.OBJ.OFFICE4:
                case (int)Trigger.OBJ.OFFICE5:
				case (int) Trigger.OBJ.OFFICE1B:
                case (int)Trigger.OBJ.OFFICE2B:
				case (int) Trigger.OBJ.OFFICE3B:
				case (int) Trigger.OBJ.OFFICE4B:
                case (int)Trigger.OBJ.OFFICE5B:
  				case (int) Trigger.OBJ.SKYSCRAPER1:
                case (int)Trigger.OBJ.SKYSCRAPER2:
				case (int) Trigger.OBJ.SKYSCRAPER3:
				case (int) Trigger.OBJ.SKYSCRAPER4:
                case (int)Trigger.OBJ.SKYSCRAPER5:
				case (int) Trigger.OBJ.SKYSCRAPER1B:
                case (int)Trigger.OBJ.SKYSCRAPER2B:
				case (int) Trigger.OBJ.SKYSCRAPER3B:
				case (int) Trigger.OBJ.SKYSCRAPER4B:
                case (int)Trigger.OBJ.SKYSCRAPER5B:
                case (int)Trigger.OBJ.TREES1:
                case (int)Trigger.OBJ.TREES2:
                case (int)Trigger.OBJ.PINE1:
                case (int)Trigger.OBJ.ELM2:
                case (int)Trigger.OBJ.EUPH1:
                case (int)Trigger.OBJ.TREES3:
					// Scenery keeps both collision flags on from the defaults and is placed at
					// ground height: Y is forced to 0 whatever the converted position was.
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_Position.Y = 0;
  					break;

  				// --------------------------------------------
  				// Towers
  				// --------------------------------------------
  				case (int) Trigger.OBJ.TOWER:
  				case (int) Trigger.OBJ.TOWER2:
  					// Towers are placed at Y = 0 with both collision flags off.
  					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
					m_Enemy[objIndex].m_Position.Y = 0;
					
					// While the level scroll position is below 3000, a tower's converted X is
					// replaced with the fixed world X -9.55. From 3000 onward it keeps the
					// converted value.
					if (Program.m_App.m_LevelPos < 3000)
					{
						m_Enemy[objIndex].m_Position.X = -9.55f;
					}
					
  					break;
  					
  				// --------------------------------------------
  				// Medal
  				// --------------------------------------------
  				case (int) Trigger.OBJ.PICKUP_MEDAL:
  					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
					m_Enemy[objIndex].StartMedal();
  					break;	

  				// --------------------------------------------
  				// Runway
  				// --------------------------------------------
  				case (int) Trigger.OBJ.RUNWAY:
  				case (int) Trigger.OBJ.RUNWAY2:
  					// Runways get no lower-detail model, cast no shadow and go on layer 1. They
  					// are pinned to Y = 0 and X = -1.35, so the trigger's converted position is
  					// discarded.
  					m_Enemy[objIndex].SetModel(m_Model[type], null);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
					m_Enemy[objIndex].m_bCastShadows = false;
					m_Enemy[objIndex].m_Layer = 1;
  					m_Enemy[objIndex].m_Position.Y = 0;
  					m_Enemy[objIndex].m_Position.X = -1.35f;					
  					break;

  				// --------------------------------------------
  				// Damage Block
  				// --------------------------------------------
  				case (int) Trigger.OBJ.LANDING:
  					// Same setup as the runway, except that X keeps the value converted from the
  					// trigger.
  					m_Enemy[objIndex].SetModel(m_Model[type], null);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
					m_Enemy[objIndex].m_bCastShadows = false;
					m_Enemy[objIndex].m_Layer = 1;
  					m_Enemy[objIndex].m_Position.Y = 0;
  					break;
  					  					

  				// --------------------------------------------
  				// Theli
  				// --------------------------------------------
  				case (int) Trigger.OBJ.THELI:
  					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartTheli();
					// THELI, THELI2, DIGGER, JEEPBOSS, HELIBOSS, DRWEEVIL2, WEEVILGENERATOR and
					// DRWEEVIL are the types given an m_HealthScale of 2 instead of the default 1.
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;  					  					

  				case (int) Trigger.OBJ.THELI2:
  					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartTheli2();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;  					  					
  					
  				// --------------------------------------------
  				// Boss Tank
  				// --------------------------------------------
  				case (int) Trigger.OBJ.CATAPULT:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					// Bullets pass through this type, but player collision stays on. It is turned
					// a quarter turn (PI/2 radians) about Y, and no health bar is drawn.
					m_Enemy[objIndex].m_Rotation.Y = (float)Math.PI/2;					
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;
  				
  				// --------------------------------------------
  				// Ice Cream Dude
  				// --------------------------------------------
  				case (int) Trigger.OBJ.ICECREAM:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Hides the health bar; both collision flags keep their default of true.
					m_Enemy[objIndex].StartIceCream();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  			    // --------------------------------------------
				// Bomb
  				// --------------------------------------------
				case (int)Trigger.OBJ.BOMB:
  					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Bullets can still hit a bomb, but it does not collide with the player.
					m_Enemy[objIndex].StartBomb();
					m_Enemy[objIndex].m_bShowHealth = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
  					break;  	

  				// --------------------------------------------
  				// SAM
  				// --------------------------------------------
  				case (int) Trigger.OBJ.MISSILE_BASE:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Placed at ground height, like the buildings, after its start routine has
					// run.
					m_Enemy[objIndex].StartSam();
					m_Enemy[objIndex].m_bShowHealth = false;
					m_Enemy[objIndex].m_Position.Y = 0;
  					break;  					

  				// --------------------------------------------
  				// SAM Missile
  				// --------------------------------------------
  				case (int) Trigger.OBJ.BASE_MISSILE:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartSamMissile();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  				// --------------------------------------------
  				// Magnet
  				// --------------------------------------------
  				case (int) Trigger.OBJ.MAGNET:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Like the bomb: bullets still hit it, but it does not collide with the player
					// and shows no health bar.
					m_Enemy[objIndex].StartMagnet();
					m_Enemy[objIndex].m_bShowHealth = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
  					break;  					  					
  					  					  					  					

  				// --------------------------------------------
  				// Digger DMS
  				// --------------------------------------------
  				case (int) Trigger.OBJ.DIGGER:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartDigger();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;	

  				// --------------------------------------------
  				// Mud
  				// --------------------------------------------
  				case (int) Trigger.OBJ.MUDBOMB:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Starts the type and hides its health bar, keeping both collision flags.
					m_Enemy[objIndex].StartMud();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;  	  					

  				// --------------------------------------------
  				// Stuka
  				// --------------------------------------------
  				case (int) Trigger.OBJ.STUKA:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartStuka();
					break;

   				// --------------------------------------------
  				// Bat
  				// --------------------------------------------
				case (int)Trigger.OBJ.BAT:
					// BAT and PINBALL get only a model, so they keep both collision flags.
					// Unlisted types, which fall to the default case, lose both.
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					break;
					
  				// --------------------------------------------
  				// Pinball
  				// --------------------------------------------
  				case (int) Trigger.OBJ.PINBALL:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					break;

  				// --------------------------------------------
  				// Pinball Ball
  				// --------------------------------------------
  				case (int) Trigger.OBJ.PBALL:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Starts the type and hides its health bar.
					m_Enemy[objIndex].StartPinball_Ball();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  				// --------------------------------------------
  				// Shark 3
  				// --------------------------------------------
  				case (int) Trigger.OBJ.SHARK3:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// SHARK3 uses its own start routine, separate from SHARK and SHARK2.
					m_Enemy[objIndex].StartShark3();
					break;
					
  				// --------------------------------------------
  				// Jeep Boss
  				// --------------------------------------------
  				case (int) Trigger.OBJ.JEEPBOSS:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Starts the boss and doubles its health scale.
					m_Enemy[objIndex].StartJeepBoss();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;
  					
  				// --------------------------------------------
  				// Jeep Boss Rocket
  				// --------------------------------------------
  				case (int) Trigger.OBJ.JEEPBOSS_MISSILE:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartJeepBossMissile();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  				// --------------------------------------------
  				// Jeep
  				// --------------------------------------------
  				case (int) Trigger.OBJ.JEEP:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartJeep();
  					break;
  					
  				// --------------------------------------------
  				// Jeep Rocket
  				// --------------------------------------------
  				case (int) Trigger.OBJ.JEEP_MISSILE:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Every missile-like type in this switch hides its health bar.
					m_Enemy[objIndex].StartJeepMissile();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  				// --------------------------------------------
  				// Stuka2
  				// --------------------------------------------
  				case (int) Trigger.OBJ.STUKA2:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartStuka2();
					break;	

  				// --------------------------------------------
  				// Heli Boss
  				// --------------------------------------------
  				case (int) Trigger.OBJ.HELIBOSS:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartHeliBoss();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;

  				// --------------------------------------------
  				// Heli Rocket
  				// --------------------------------------------
  				case (int) Trigger.OBJ.HBMISSILE:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartHeliBossMissile();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;	

  				// --------------------------------------------
  				// Stuka3
  				// --------------------------------------------
  				case (int) Trigger.OBJ.STUKA3:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartStuka3();
					break;					

  				// --------------------------------------------
  				// DrWeevil2 Boss
  				// --------------------------------------------
  				case (int) Trigger.OBJ.DRWEEVIL2:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartDrWeevil2();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;	
  					
  				// --------------------------------------------
  				// WeevilGenerator
  				// --------------------------------------------
  				case (int) Trigger.OBJ.WEEVILGENERATOR:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartWeevilGenerator();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;	
  					
  				// --------------------------------------------
  				// Weevil Beam
  				// --------------------------------------------
  				case (int) Trigger.OBJ.WEEVILBEAM:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartWeevilBeam();
  					break;					  					  					  					  					  						
				
				
				// --------------------------------------------
  				// Bullet Weevil Boss
  				// --------------------------------------------
  				case (int) Trigger.OBJ.DRWEEVIL:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartDrWeevil();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;

				// --------------------------------------------
  				// Dog Fish
  				// --------------------------------------------
  				case (int) Trigger.OBJ.WMISSILE:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Starts this type and hides its health bar.
					m_Enemy[objIndex].StartWMissile();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  				// --------------------------------------------
  				// Weevil Shield
  				// --------------------------------------------
  				case (int) Trigger.OBJ.WEEVILSHIELD:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Casts no shadow and ignores bullets, but player collision stays on.
					m_Enemy[objIndex].m_bCastShadows = false;
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					break; 					
  				
  				default:
					// Every type not listed above, including the pickups and HAMMER that
					// LoadContent loads models for, ends up with both collision flags cleared.
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
					break;
            }
            
            
			
			// The earlier cap was 8, and no case above raises Y. Only a type's Start call could
			// push it past 9, so this is the final upper bound.
			if (m_Enemy[objIndex].m_Position.Y > 9)
			{
				m_Enemy[objIndex].m_Position.Y = 9;
			}

			// The screen position is worked out from the final world position, after every
			// type-specific adjustment.
			testpos = Vector3.Zero;
			testpos.X = m_Enemy[objIndex].m_Position.X;
			testpos.Y = m_Enemy[objIndex].m_Position.Y;
			testpos.Z = m_Enemy[objIndex].m_ZDistance;
			m_Enemy[objIndex].m_ScreenPos = Program.m_CameraManager3D.WorldToScreen(testpos);

            if (!bIndexFound)
			{
				return -1;
			}

			// The returned index equals the new enemy's m_Id, and it is the value that Delete
			// expects.
			return objIndex;
        }        

        // --------------------------------------------
        // Name: DeleteAll
        // Desc: Delete all active enemies
        // --------------------------------------------		
		public void DeleteAll()
		{
			// Free slots are skipped; clearing each occupied slot is left to Enemy.Delete.
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				if (m_Enemy[i].m_Id != -1)
				{
					m_Enemy[i].Delete();
				}
			}
		}

        // --------------------------------------------
        // Name: Delete
        // Desc: Delete an enemy
        // --------------------------------------------		        
        public void Delete(int id)
        {
			// There is no range check: id must be 0 to 255. Passing the -1 that Create returns
			// when the pool is full throws IndexOutOfRangeException.
			m_Enemy[id].Delete();
		}
        
        
        public void DeleteByGraphId(int graphId)
        {
        	
        }

        // --------------------------------------------
        // Name: Update
        // Desc: Update enemies
        // --------------------------------------------		        
		public void Update()
		{
			// Enemies update in slot order, not creation order, since Create can reuse low slots
			// after higher ones.
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				if (m_Enemy[i].m_Id != -1)
				{
					m_Enemy[i].Update();
				}
			}					
		}                

        // --------------------------------------------
        // Name: Render
        // Desc: Render enemies.
        // --------------------------------------------		        
		public void Render()
		{
			// Draw order also follows slot index.
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				if (m_Enemy[i].m_Id != -1)
				{
					m_Enemy[i].Render();
				}
			}		
		}
		
        // --------------------------------------------
        // Name: RenderHealthbar
        // Desc: Render enemy health bars.
        // --------------------------------------------		        
        public void RenderHealthBar()
        {
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				// A bar is drawn only for an occupied slot that is not dying, has m_MaxHealth of
				// at least 20, and has not had m_bShowHealth cleared by Create. A max health of 19
				// shows no bar.
				if (m_Enemy[i].m_Id != -1 &&
				    !m_Enemy[i].m_bDying && 
				    m_Enemy[i].m_MaxHealth > 19 &&
				    m_Enemy[i].m_bShowHealth)
				{
					m_Enemy[i].RenderHealthBar();
				}
			}	
		}		

		// ----------------------------------------------------
        // Name: CalcModelSize
        // Desc: Calculate a model files extents.
        // ----------------------------------------------------		
		public void CalcModelSize(Model model, int type, bool bUseAll)
		{
			// Calculate the models bounding box
			m_ModelSizeMax3D[type] = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			// Starting max at float.MinValue and min at float.MaxValue lets the first vertex set
			// both. A model with no vertices leaves them at these extremes.
			m_ModelSizeMin3D[type] = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);			

			// Absolute bone transforms place each mesh in model space, so the bounds cover meshes
			// that hang off child bones.
			Matrix[] boneTransforms = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(boneTransforms);
			
			
			// Every part of every mesh adds its vertices to the same per-type box.
			foreach (ModelMesh mesh in model.Meshes)
			{
				foreach (ModelMeshPart part in mesh.MeshParts)
				{
					// vertex size
	                int elemSize = part.VertexBuffer.VertexDeclaration.VertexStride;
 
	                // Number of vertices in part
	                int numVertices = part.NumVertices;
 
	                // Assuming data is always in floats(4 bytes)
	                // Also assuming 3components, x, y, z, to get X, Y Z dimmensions
	                // So [0.0, 1.0, 2.0] is the first vertex
	                byte[] data = new byte[elemSize * numVertices];
 
	                // Gets a copy of the vertex buffer data
	                part.VertexBuffer.GetData<byte>(data);
	                
	                // Walks the buffer one vertex at a time, reading the three floats at offsets
	                // 0, 4 and 8. For example, a stride of 32 with 3 vertices gives 96 bytes, and
	                // i takes the values 0, 32 and 64.
	                for (int i = 0; i < data.Length; i+=elemSize)
	                {
	                	// get local space
						float x = System.BitConverter.ToSingle(data,i+0);
						// BitConverter.ToSingle reads in the machine's byte order.
						float y = System.BitConverter.ToSingle(data,i+4);
						float z = System.BitConverter.ToSingle(data,i+8);
						
						// transfrom to world space
						Vector3 vtest = new Vector3(x,y,z);						
						// Uses the absolute transform of the mesh's parent bone, matching how the
						// model is positioned by its skeleton.
						Vector3 vtest2 = Vector3.Transform(vtest, boneTransforms[mesh.ParentBone.Index]);
						
						// Each axis is widened on its own, so the result is an axis-aligned box
						// even when bones rotate the meshes.
						if (vtest2.X < m_ModelSizeMin3D[type].X)
						{
							m_ModelSizeMin3D[type].X = vtest2.X;
						}
						if (vtest2.X > m_ModelSizeMax3D[type].X)
						{
							m_ModelSizeMax3D[type].X = vtest2.X;
						}
						
						if (vtest2.Y < m_ModelSizeMin3D[type].Y)
						{
							m_ModelSizeMin3D[type].Y = vtest2.Y;
						}
						if (vtest2.Y > m_ModelSizeMax3D[type].Y)
						{
							m_ModelSizeMax3D[type].Y = vtest2.Y;
						}
						
						if (vtest2.Z < m_ModelSizeMin3D[type].Z)
						{
							m_ModelSizeMin3D[type].Z = vtest2.Z;
						}
						if (vtest2.Z > m_ModelSizeMax3D[type].Z)
						{
							m_ModelSizeMax3D[type].Z = vtest2.Z;
						}	                	
	                }
				}
			}
			
			
			// calculate a bounding box
			Vector3[] c = new Vector3[8];

			
			// The box is measured as if placed at (0, 5, -12), the same depth at which Create
			// spawns enemies.
			Vector3 pos = Vector3.Zero;
			pos.Y = 5;
			pos.Z = -12;
			// A yaw of PI/2 turns about Y, mapping (x, y, z) to (z, y, -x). For example, min
			// (-1,-2,-3) and max (1,2,3) become v1 (-3,-2,1) and v2 (3,2,-1).
			Matrix rotMatrix = Matrix.CreateFromYawPitchRoll((float)Math.PI/2, 0, 0);
			
			// Only the two rotated corners are kept; the other box corners below are rebuilt from
			// their components.
			Vector3 v1 = Vector3.Transform(m_ModelSizeMin3D[type], rotMatrix);
			Vector3 v2 = Vector3.Transform(m_ModelSizeMax3D[type], rotMatrix);			
			
			// By default only the four corners sharing v1.Z, one face of the box, are projected.
			int numPoints = 4;
			c[0] = new Vector3(v1.X, v1.Y, v1.Z);
			c[1] = new Vector3(v1.X, v2.Y, v1.Z);
			c[2] = new Vector3(v2.X, v1.Y, v1.Z);
			c[3] = new Vector3(v2.X, v2.Y, v1.Z);
				
			if (bUseAll)
			{
				// bUseAll adds the four corners at v2.Z, so the 2D size covers depth differences
				// in perspective.
				numPoints = 8;
				c[4] = new Vector3(v1.X, v1.Y, v2.Z);
				c[5] = new Vector3(v1.X, v2.Y, v2.Z);
				c[6] = new Vector3(v2.X, v1.Y, v2.Z);
				c[7] = new Vector3(v2.X, v2.Y, v2.Z);
			}			
			
			Vector3 vTest;
			// Starting values of ±9999 are replaced by the first projected point, provided that
			// point lies inside that range.
			Vector2 vMin = new Vector2(9999, 9999);
			Vector2 vMax = new Vector2(-9999, -9999);
			
			for (int i = 0; i < numPoints; i++)
			{
				// Each corner is offset to the measuring position and projected, and the smallest
				// and largest screen X and Y are tracked.
				vTest = Program.m_CameraManager3D.WorldToScreen(c[i] + pos);
				
				if (vTest.X < vMin.X)
				{
					vMin.X = vTest.X;
				}
				if (vTest.X > vMax.X)
				{
					vMax.X = vTest.X;
				}
				
				if (vTest.Y < vMin.Y)
				{
					vMin.Y = vTest.Y;
				}
				if (vTest.Y > vMax.Y)
				{
					vMax.Y = vTest.Y;
				}				
			}
			
			// Stores the width and height of the screen-space rectangle. For example, X from 120
			// to 180 and Y from 40 to 70 give a size of (60, 30).
			m_ModelSize2D[type].X = vMax.X - vMin.X;
			m_ModelSize2D[type].Y = vMax.Y - vMin.Y;			
		}
    		


        // --------------------------------------------
        // Name: FindObjectByType
        // Desc: Search for an enemy by type
        // --------------------------------------------
		public Enemy FindObjectByType(int type)
		{
            // Scans in slot order and returns the first occupied enemy of the given type, or null
            // when there is none.
            for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				if (m_Enemy[i].m_Id != -1 && 
				    m_Enemy[i].m_Type == type)
				{
					return m_Enemy[i];
				}
			}

			return null;
		}
		
        // --------------------------------------------
        // Name: DamageAll
        // Desc: Inflict damage on all enemies in radius
        // --------------------------------------------		
		public int DamageAll(Vector2 pos, float radiusSq, int damage, int ownerId)
		{
			// check for enemy collisions
        	float distanceSquared;
			// Only enemies that are occupied, not dying and not dead can be hit by the blast.
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				if (m_Enemy[i].m_Id != -1 && 
				    !m_Enemy[i].m_bDying &&
				    !m_Enemy[i].m_bDead)
				    {
				    	// Inside this switch, continue moves on to the next enemy in the for loop,
				    	// so PINBALL, HAMMER and MAGNET are never damaged or knocked back.
				    	switch (m_Enemy[i].m_Type)
				 	    {
				 	    	case (int) Trigger.OBJ.PINBALL:
				 	    	case (int) Trigger.OBJ.HAMMER:
                            case (int)Trigger.OBJ.MAGNET:
				 	    		    continue;
				 	    }
					
				    	// Squared distances avoid a square root. For example, a radius of 3 means
				    	// radiusSq is 9; an enemy 2 units away gives 4, which is less than 9 and
				    	// so takes the hit.
				    	distanceSquared = (m_Enemy[i].m_Position - pos).LengthSquared();
					
				    	if (distanceSquared < radiusSq)
				    	{
				    		// damage
				    		m_Enemy[i].TakeDamage(damage, ownerId);
				    		
				    		// Knock back
				    		m_Enemy[i].m_Velocity.X = (float) Program.m_App.m_Rand.NextDouble() - 0.5f;
				    		// Knockback replaces velocity rather than adding to it: X is a random
				    		// value in [-0.5, 0.5) and Y is a fixed 0.25 upward.
				    		m_Enemy[i].m_Velocity.Y = 0.25f;
				    		
				    		// Rotation is likewise overwritten with a random value in [-0.5, 0.5)
				    		// on each axis, not added to the current rotation.
				    		m_Enemy[i].m_Rotation.X = (float) Program.m_App.m_Rand.NextDouble() - 0.5f;
				    		m_Enemy[i].m_Rotation.Y = (float) Program.m_App.m_Rand.NextDouble() - 0.5f;
				    		m_Enemy[i].m_Rotation.Z = (float) Program.m_App.m_Rand.NextDouble() - 0.5f;
				    		
				    	}
				    }
			}	
			
			// Every path returns -1, whether or not anything was hit.
			return -1;
		}
		
		public void ClearAllFlashes()
		{
			// Sets m_FlashModel to 0 on every occupied slot.
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				if (m_Enemy[i].m_Id != -1)
				{
					m_Enemy[i].m_FlashModel = 0;
				}		
			}
		}				

		// --------------------------------------------
        // Name: Copy
        // Desc: Save the entire enemy array (for save points)
        // --------------------------------------------
		public void Copy(Enemy[] src, Enemy[] dest)
		{
			// Both arrays must have at least 256 entries, all non-null. Only the fields listed
			// below are transferred; health, flags, group and the rest stay as they were in dest.
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				// Copying m_Id also copies the occupancy of each slot, so a slot that is free in
				// src becomes free in dest.
				dest[i].m_Id = src[i].m_Id;
				dest[i].m_Position = src[i].m_Position;
				dest[i].m_Rotation = src[i].m_Rotation;
				dest[i].m_Active = src[i].m_Active;
				dest[i].m_Frame = src[i].m_Frame;
				dest[i].m_fScale = src[i].m_fScale;
				dest[i].m_NumFrames = src[i].m_NumFrames;
				dest[i].m_Origin = src[i].m_Origin;
				dest[i].m_PlaySpeed = src[i].m_PlaySpeed;
				dest[i].m_PrevPosition = src[i].m_PrevPosition;
				dest[i].m_PrevRotation = src[i].m_PrevRotation;
				dest[i].m_Sprite = src[i].m_Sprite;
				dest[i].m_TriggerId = src[i].m_TriggerId;
				dest[i].m_TriggerPos = src[i].m_TriggerPos;
				dest[i].m_Type = src[i].m_Type;
				dest[i].m_Velocity = src[i].m_Velocity;
			}
		}		
		
		/// <summary>
		/// Must run before Create, which reads m_Model and m_ModelLOD for the type it is given.
		/// Each entry is written only here.
		/// </summary>
		public void LoadContent(ContentManager Content)
		{
			// Load models
            m_Model[(int)Trigger.OBJ.SHARK] = Content.Load<Model>(@"Models\shark");
            // shark_lod is also the lower-detail model for SHARK2 and SHARK3.
            m_ModelLOD[(int)Trigger.OBJ.SHARK] = Content.Load<Model>(@"Models\shark_lod");

            m_Model[(int)Trigger.OBJ.SHARK2] = Content.Load<Model>(@"Models\shark2");
            m_ModelLOD[(int)Trigger.OBJ.SHARK2] = Content.Load<Model>(@"Models\shark_lod");

            m_Model[(int)Trigger.OBJ.BLIMP] = Content.Load<Model>(@"Models\blimp");
            // Many types load the same asset name for both slots. ContentManager returns its
            // cached instance for a name it has already loaded, so both slots hold the same Model
            // object.
            m_ModelLOD[(int)Trigger.OBJ.BLIMP] = Content.Load<Model>(@"Models\blimp");

            m_Model[(int)Trigger.OBJ.TANK_LEFT] = Content.Load<Model>(@"Models\tank1");
            m_ModelLOD[(int)Trigger.OBJ.TANK_LEFT] = Content.Load<Model>(@"Models\tank1");

            m_Model[(int)Trigger.OBJ.TOWER] = Content.Load<Model>(@"Models\tower");
            m_ModelLOD[(int)Trigger.OBJ.TOWER] = Content.Load<Model>(@"Models\tower");

            m_Model[(int)Trigger.OBJ.RUNWAY] = Content.Load<Model>(@"Models\runway");
            m_ModelLOD[(int)Trigger.OBJ.RUNWAY] = Content.Load<Model>(@"Models\runway");
            
            m_Model[(int)Trigger.OBJ.HOUSE1] = Content.Load<Model>(@"Models\house1");
            m_ModelLOD[(int)Trigger.OBJ.HOUSE1] = Content.Load<Model>(@"Models\house1");
            
            m_Model[(int)Trigger.OBJ.HOUSE1B] = Content.Load<Model>(@"Models\house1B");
            m_ModelLOD[(int)Trigger.OBJ.HOUSE1B] = Content.Load<Model>(@"Models\house1B");

            m_Model[(int)Trigger.OBJ.HOUSE2] = Content.Load<Model>(@"Models\house2");
            m_ModelLOD[(int)Trigger.OBJ.HOUSE2] = Content.Load<Model>(@"Models\house2");            

            m_Model[(int)Trigger.OBJ.HOUSE2B] = Content.Load<Model>(@"Models\house2B");
            m_ModelLOD[(int)Trigger.OBJ.HOUSE2B] = Content.Load<Model>(@"Models\house2B");

            m_Model[(int)Trigger.OBJ.HOUSE3] = Content.Load<Model>(@"Models\house3");
            m_ModelLOD[(int)Trigger.OBJ.HOUSE3] = Content.Load<Model>(@"Models\house3");

            m_Model[(int)Trigger.OBJ.HOUSE3B] = Content.Load<Model>(@"Models\house3B");
            m_ModelLOD[(int)Trigger.OBJ.HOUSE3B] = Content.Load<Model>(@"Models\house3B");

            m_Model[(int)Trigger.OBJ.HOUSE5] = Content.Load<Model>(@"Models\house5");
            m_ModelLOD[(int)Trigger.OBJ.HOUSE5] = Content.Load<Model>(@"Models\house5");

            m_Model[(int)Trigger.OBJ.HOUSE5B] = Content.Load<Model>(@"Models\house5B");
            m_ModelLOD[(int)Trigger.OBJ.HOUSE5B] = Content.Load<Model>(@"Models\house5B");

            m_Model[(int)Trigger.OBJ.OFFICE1] = Content.Load<Model>(@"Models\office1");
            m_ModelLOD[(int)Trigger.OBJ.OFFICE1] = Content.Load<Model>(@"Models\office1");
            
            m_Model[(int)Trigger.OBJ.OFFICE1B] = Content.Load<Model>(@"Models\office1B");
            m_ModelLOD[(int)Trigger.OBJ.OFFICE1B] = Content.Load<Model>(@"Models\office1B");
                        
            m_Model[(int)Trigger.OBJ.OFFICE2] = Content.Load<Model>(@"Models\office2");
            m_ModelLOD[(int)Trigger.OBJ.OFFICE2] = Content.Load<Model>(@"Models\office2");
            
            m_Model[(int)Trigger.OBJ.OFFICE2B] = Content.Load<Model>(@"Models\office2B");
            m_ModelLOD[(int)Trigger.OBJ.OFFICE2B] = Content.Load<Model>(@"Models\office2B");
                        
            m_Model[(int)Trigger.OBJ.OFFICE3] = Content.Load<Model>(@"Models\office3");
            m_ModelLOD[(int)Trigger.OBJ.OFFICE3] = Content.Load<Model>(@"Models\office3");            
            
            m_Model[(int)Trigger.OBJ.OFFICE3B] = Content.Load<Model>(@"Models\office3B");
            m_ModelLOD[(int)Trigger.OBJ.OFFICE3B] = Content.Load<Model>(@"Models\office3B");

            m_Model[(int)Trigger.OBJ.OFFICE4] = Content.Load<Model>(@"Models\office4");
            m_ModelLOD[(int)Trigger.OBJ.OFFICE4] = Content.Load<Model>(@"Models\office4");
            
            m_Model[(int)Trigger.OBJ.OFFICE4B] = Content.Load<Model>(@"Models\office4B");
            m_ModelLOD[(int)Trigger.OBJ.OFFICE4B] = Content.Load<Model>(@"Models\office4B");                        

            m_Model[(int)Trigger.OBJ.OFFICE5] = Content.Load<Model>(@"Models\office5");
            m_ModelLOD[(int)Trigger.OBJ.OFFICE5] = Content.Load<Model>(@"Models\office5");
            
            m_Model[(int)Trigger.OBJ.OFFICE5B] = Content.Load<Model>(@"Models\office5B");
            m_ModelLOD[(int)Trigger.OBJ.OFFICE5B] = Content.Load<Model>(@"Models\office5B");           

            m_Model[(int)Trigger.OBJ.SKYSCRAPER1] = Content.Load<Model>(@"Models\skyscraper1");
            m_ModelLOD[(int)Trigger.OBJ.SKYSCRAPER1] = Content.Load<Model>(@"Models\skyscraper1");
            
            m_Model[(int)Trigger.OBJ.SKYSCRAPER1B] = Content.Load<Model>(@"Models\skyscraper1B");
            m_ModelLOD[(int)Trigger.OBJ.SKYSCRAPER1B] = Content.Load<Model>(@"Models\skyscraper1B");

            m_Model[(int)Trigger.OBJ.SKYSCRAPER2] = Content.Load<Model>(@"Models\skyscraper2");
            m_ModelLOD[(int)Trigger.OBJ.SKYSCRAPER2] = Content.Load<Model>(@"Models\skyscraper2");           
            
            m_Model[(int)Trigger.OBJ.SKYSCRAPER2B] = Content.Load<Model>(@"Models\skyscraper2B");
            m_ModelLOD[(int)Trigger.OBJ.SKYSCRAPER2B] = Content.Load<Model>(@"Models\skyscraper2B");

            m_Model[(int)Trigger.OBJ.SKYSCRAPER3] = Content.Load<Model>(@"Models\skyscraper3");
            m_ModelLOD[(int)Trigger.OBJ.SKYSCRAPER3] = Content.Load<Model>(@"Models\skyscraper3");
            
            m_Model[(int)Trigger.OBJ.SKYSCRAPER3B] = Content.Load<Model>(@"Models\skyscraper3B");
            m_ModelLOD[(int)Trigger.OBJ.SKYSCRAPER3B] = Content.Load<Model>(@"Models\skyscraper3B"); 
            
            m_Model[(int)Trigger.OBJ.SKYSCRAPER4] = Content.Load<Model>(@"Models\skyscraper4");
            m_ModelLOD[(int)Trigger.OBJ.SKYSCRAPER4] = Content.Load<Model>(@"Models\skyscraper4");
            
            m_Model[(int)Trigger.OBJ.SKYSCRAPER4B] = Content.Load<Model>(@"Models\skyscraper4B");
            m_ModelLOD[(int)Trigger.OBJ.SKYSCRAPER4B] = Content.Load<Model>(@"Models\skyscraper4B");

            m_Model[(int)Trigger.OBJ.SKYSCRAPER5] = Content.Load<Model>(@"Models\skyscraper5");
            m_ModelLOD[(int)Trigger.OBJ.SKYSCRAPER5] = Content.Load<Model>(@"Models\skyscraper5");
            
            m_Model[(int)Trigger.OBJ.SKYSCRAPER5B] = Content.Load<Model>(@"Models\skyscraper5B");
            m_ModelLOD[(int)Trigger.OBJ.SKYSCRAPER5B] = Content.Load<Model>(@"Models\skyscraper5B");
            
            // All six tree types load tree1 and tree1lod, so they share the same two Model
            // objects.
            m_Model[(int)Trigger.OBJ.TREES1] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)Trigger.OBJ.TREES1] = Content.Load<Model>(@"Models\tree1lod");
            
            m_Model[(int)Trigger.OBJ.TREES2] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)Trigger.OBJ.TREES2] = Content.Load<Model>(@"Models\tree1lod");
            
            m_Model[(int)Trigger.OBJ.PINE1] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)Trigger.OBJ.PINE1] = Content.Load<Model>(@"Models\tree1lod");
            
            m_Model[(int)Trigger.OBJ.ELM2] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)Trigger.OBJ.ELM2] = Content.Load<Model>(@"Models\tree1lod");
            
            m_Model[(int)Trigger.OBJ.EUPH1] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)Trigger.OBJ.EUPH1] = Content.Load<Model>(@"Models\tree1lod");
            
            m_Model[(int)Trigger.OBJ.TREES3] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)Trigger.OBJ.TREES3] = Content.Load<Model>(@"Models\tree1lod");
            
            // Pickup types have models here, but Create has no case for them, so they get the
            // default setup with no collision.
            m_Model[(int)Trigger.OBJ.PICKUP_PTS2000] = Content.Load<Model>(@"Models\pickup1");
            m_ModelLOD[(int)Trigger.OBJ.PICKUP_PTS2000] = Content.Load<Model>(@"Models\pickup1");
                        
            m_Model[(int)Trigger.OBJ.PICKUP_PTS5000] = Content.Load<Model>(@"Models\pickup3");
            m_ModelLOD[(int)Trigger.OBJ.PICKUP_PTS5000] = Content.Load<Model>(@"Models\pickup3");            
            
            m_Model[(int)Trigger.OBJ.PICKUP_PTS9000] = Content.Load<Model>(@"Models\pickup4");
            m_ModelLOD[(int)Trigger.OBJ.PICKUP_PTS9000] = Content.Load<Model>(@"Models\pickup4");  

            m_Model[(int)Trigger.OBJ.PICKUP_MEDAL] = Content.Load<Model>(@"Models\medal");
            m_ModelLOD[(int)Trigger.OBJ.PICKUP_MEDAL] = Content.Load<Model>(@"Models\medal");              

            m_Model[(int)Trigger.OBJ.DRWEEVIL] = Content.Load<Model>(@"Models\drweevil");
            m_ModelLOD[(int)Trigger.OBJ.DRWEEVIL] = Content.Load<Model>(@"Models\drweevil");   
            
            m_Model[(int)Trigger.OBJ.WMISSILE] = Content.Load<Model>(@"Models\wmissile");
            m_ModelLOD[(int)Trigger.OBJ.WMISSILE] = Content.Load<Model>(@"Models\wmissile");   

            m_Model[(int)Trigger.OBJ.WEEVILSHIELD] = Content.Load<Model>(@"Models\weevilshield");            
            m_ModelLOD[(int)Trigger.OBJ.WEEVILSHIELD] = Content.Load<Model>(@"Models\weevilshield"); 
            
            m_Model[(int)Trigger.OBJ.PICKUP_HAMMER] = Content.Load<Model>(@"Models\hammer_pickup");
            m_ModelLOD[(int)Trigger.OBJ.PICKUP_HAMMER] = Content.Load<Model>(@"Models\hammer_pickup");   
            
            m_Model[(int)Trigger.OBJ.HAMMER] = Content.Load<Model>(@"Models\hammer");
            m_ModelLOD[(int)Trigger.OBJ.HAMMER] = Content.Load<Model>(@"Models\hammer");               

            m_Model[(int)Trigger.OBJ.THELI] = Content.Load<Model>(@"Models\thelired");
            m_ModelLOD[(int)Trigger.OBJ.THELI] = Content.Load<Model>(@"Models\thelired");   

            m_Model[(int)Trigger.OBJ.THELI2] = Content.Load<Model>(@"Models\theliyellow");
            m_ModelLOD[(int)Trigger.OBJ.THELI2] = Content.Load<Model>(@"Models\theliyellow");   
            
            m_Model[(int)Trigger.OBJ.CATAPULT] = Content.Load<Model>(@"Models\catapult");
            m_ModelLOD[(int)Trigger.OBJ.CATAPULT] = Content.Load<Model>(@"Models\catapult");               
            
            m_Model[(int)Trigger.OBJ.ICECREAM] = Content.Load<Model>(@"Models\icecream");
            m_ModelLOD[(int)Trigger.OBJ.ICECREAM] = Content.Load<Model>(@"Models\icecream");   
            
			m_Model[(int)Trigger.OBJ.BOMB] = Content.Load<Model>(@"Models\bomb");
			m_ModelLOD[(int)Trigger.OBJ.BOMB] = Content.Load<Model>(@"Models\bomb");   
			
			m_Model[(int)Trigger.OBJ.MISSILE_BASE] = Content.Load<Model>(@"Models\sam");
			m_ModelLOD[(int)Trigger.OBJ.MISSILE_BASE] = Content.Load<Model>(@"Models\sam");
			
			m_Model[(int)Trigger.OBJ.BASE_MISSILE] = Content.Load<Model>(@"Models\sammissile");
			m_ModelLOD[(int)Trigger.OBJ.BASE_MISSILE] = Content.Load<Model>(@"Models\sammissile");
			
			// LANDING and RUNWAY2 reuse the runway asset. Create sets up LANDING without a
			// lower-detail model.
			m_Model[(int)Trigger.OBJ.LANDING] = Content.Load<Model>(@"Models\runway");
			m_ModelLOD[(int)Trigger.OBJ.LANDING] = Content.Load<Model>(@"Models\runway");
			
			m_Model[(int)Trigger.OBJ.PICKUP_MAGNET] = Content.Load<Model>(@"Models\magnet_pickup");
			m_ModelLOD[(int)Trigger.OBJ.PICKUP_MAGNET] = Content.Load<Model>(@"Models\magnet_pickup");
			
			m_Model[(int)Trigger.OBJ.MAGNET] = Content.Load<Model>(@"Models\magnet");
			m_ModelLOD[(int)Trigger.OBJ.MAGNET] = Content.Load<Model>(@"Models\magnet");
			
			m_Model[(int)Trigger.OBJ.DIGGER] = Content.Load<Model>(@"Models\digger");
			m_ModelLOD[(int)Trigger.OBJ.DIGGER] = Content.Load<Model>(@"Models\digger");
			
			m_Model[(int)Trigger.OBJ.MUDBOMB] = Content.Load<Model>(@"Models\mud");
			m_ModelLOD[(int)Trigger.OBJ.MUDBOMB] = Content.Load<Model>(@"Models\mud");
			
			m_Model[(int)Trigger.OBJ.RUNWAY2] = Content.Load<Model>(@"Models\runway");
			m_ModelLOD[(int)Trigger.OBJ.RUNWAY2] = Content.Load<Model>(@"Models\runway");
						
			m_Model[(int)Trigger.OBJ.TOWER2] = Content.Load<Model>(@"Models\tower");
			m_ModelLOD[(int)Trigger.OBJ.TOWER2] = Content.Load<Model>(@"Models\tower");
			
			m_Model[(int)Trigger.OBJ.STUKA] = Content.Load<Model>(@"Models\stuka");
			// stuka_lod serves as the lower-detail model for STUKA, STUKA2 and STUKA3.
			m_ModelLOD[(int)Trigger.OBJ.STUKA] = Content.Load<Model>(@"Models\stuka_lod");		
			
			m_Model[(int)Trigger.OBJ.PICKUP_CLOUD] = Content.Load<Model>(@"Models\cloud_pickup");
			m_ModelLOD[(int)Trigger.OBJ.PICKUP_CLOUD] = Content.Load<Model>(@"Models\cloud_pickup");		
			
			m_Model[(int)Trigger.OBJ.PICKUP_BAT] = Content.Load<Model>(@"Models\bat_pickup");
			m_ModelLOD[(int)Trigger.OBJ.PICKUP_BAT] = Content.Load<Model>(@"Models\bat_pickup");		
			
			m_Model[(int)Trigger.OBJ.BAT] = Content.Load<Model>(@"Models\bat");
			m_ModelLOD[(int)Trigger.OBJ.BAT] = Content.Load<Model>(@"Models\bat");							
			
			m_Model[(int)Trigger.OBJ.BLIMP2] = Content.Load<Model>(@"Models\blimp2");
			m_ModelLOD[(int)Trigger.OBJ.BLIMP2] = Content.Load<Model>(@"Models\blimp2");
			
			m_Model[(int)Trigger.OBJ.PICKUP_PINBALL] = Content.Load<Model>(@"Models\pinball_pickup");
			m_ModelLOD[(int)Trigger.OBJ.PICKUP_PINBALL] = Content.Load<Model>(@"Models\pinball_pickup");
			
			m_Model[(int)Trigger.OBJ.PINBALL] = Content.Load<Model>(@"Models\pinball");
			m_ModelLOD[(int)Trigger.OBJ.PINBALL] = Content.Load<Model>(@"Models\pinball");
			
			m_Model[(int)Trigger.OBJ.PBALL] = Content.Load<Model>(@"Models\pinball_ball");
			m_ModelLOD[(int)Trigger.OBJ.PBALL] = Content.Load<Model>(@"Models\pinball_ball");
			
			m_Model[(int)Trigger.OBJ.SHARK3] = Content.Load<Model>(@"Models\shark3");
            m_ModelLOD[(int)Trigger.OBJ.SHARK3] = Content.Load<Model>(@"Models\shark_lod");

            m_Model[(int)Trigger.OBJ.JEEPBOSS] = Content.Load<Model>(@"Models\jeepboss");
            m_ModelLOD[(int)Trigger.OBJ.JEEPBOSS] = Content.Load<Model>(@"Models\jeepboss");

            // BASE_MISSILE, JEEPBOSS_MISSILE and HBMISSILE all use the sammissile asset.
            m_Model[(int)Trigger.OBJ.JEEPBOSS_MISSILE] = Content.Load<Model>(@"Models\sammissile");
            m_ModelLOD[(int)Trigger.OBJ.JEEPBOSS_MISSILE] = Content.Load<Model>(@"Models\sammissile");

            m_Model[(int)Trigger.OBJ.JEEP] = Content.Load<Model>(@"Models\jeep");
            m_ModelLOD[(int)Trigger.OBJ.JEEP] = Content.Load<Model>(@"Models\jeep");
            
            m_Model[(int)Trigger.OBJ.JEEP_MISSILE] = Content.Load<Model>(@"Models\smallmissile");
            m_ModelLOD[(int)Trigger.OBJ.JEEP_MISSILE] = Content.Load<Model>(@"Models\smallmissile");
            
            m_Model[(int)Trigger.OBJ.STUKA2] = Content.Load<Model>(@"Models\stuka2");
			m_ModelLOD[(int)Trigger.OBJ.STUKA2] = Content.Load<Model>(@"Models\stuka_lod");	
			
            m_Model[(int)Trigger.OBJ.HELIBOSS] = Content.Load<Model>(@"Models\heliboss");
            m_ModelLOD[(int)Trigger.OBJ.HELIBOSS] = Content.Load<Model>(@"Models\heliboss");
            
            m_Model[(int)Trigger.OBJ.HBMISSILE] = Content.Load<Model>(@"Models\sammissile");
            m_ModelLOD[(int)Trigger.OBJ.HBMISSILE] = Content.Load<Model>(@"Models\sammissile");					
			
			m_Model[(int)Trigger.OBJ.STUKA3] = Content.Load<Model>(@"Models\stuka3");
			m_ModelLOD[(int)Trigger.OBJ.STUKA3] = Content.Load<Model>(@"Models\stuka_lod");	
			
			m_Model[(int)Trigger.OBJ.BLIMP3] = Content.Load<Model>(@"Models\blimp3");
			m_ModelLOD[(int)Trigger.OBJ.BLIMP3] = Content.Load<Model>(@"Models\blimp3");	
			
			
			// DRWEEVIL2 uses the same drweevil model as DRWEEVIL.
			m_Model[(int)Trigger.OBJ.DRWEEVIL2] = Content.Load<Model>(@"Models\drweevil");
			m_ModelLOD[(int)Trigger.OBJ.DRWEEVIL2] = Content.Load<Model>(@"Models\drweevil");

			m_Model[(int)Trigger.OBJ.WEEVILGENERATOR] = Content.Load<Model>(@"Models\generator");
			m_ModelLOD[(int)Trigger.OBJ.WEEVILGENERATOR] = Content.Load<Model>(@"Models\generator");			
			
			m_Model[(int)Trigger.OBJ.WEEVILBEAM] = Content.Load<Model>(@"Models\weevilbeam");
			m_ModelLOD[(int)Trigger.OBJ.WEEVILBEAM] = Content.Load<Model>(@"Models\weevilbeam");
		}
	}
}
