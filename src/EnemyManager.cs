using System;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AppNamespace
{
	/// <summary>
	/// Owns a fixed pool of MAX_ENEMIES Enemy objects that are reused rather than reallocated. A
	/// slot counts as free while its m_Id is -1, and Create sets m_Id to the slot's own index.
	/// Every loop below skips free slots by that test.
	/// </summary>
	class EnemyManager
	{
		public const int MAX_ENEMIES = 256;
		public const int e_maxenemies = MAX_ENEMIES;
		// No object of this game is a bullet-reflecting mini boss: a value no real type uses.
		public const int ENEMY_MINIBOSS5 = (int)Trigger.OBJ.END + 40;

		/// <summary>
		/// Other names the enemy code uses for Trigger.OBJ types. Names with no object in this
		/// game get values past Trigger.OBJ.END, so no real type matches them.
		/// </summary>
		public static class TYPE
		{
			public const int ENERGYSHIELD = (int)Trigger.OBJ.WEEVILSHIELD;
			public const int WEEVILMISSILE = (int)Trigger.OBJ.WMISSILE;
			public const int JEEP1 = (int)Trigger.OBJ.JEEP;
			public const int BOMB = (int)Trigger.OBJ.BOMB;
			public const int GENERATOR = (int)Trigger.OBJ.WEEVILGENERATOR;
			public const int DRWEEVIL2 = (int)Trigger.OBJ.DRWEEVIL2;
			public const int PINBALL = (int)Trigger.OBJ.PINBALL;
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
  		public Enemy[] m_Enemy;
  		public Vector2[] m_ModelSize2D;
		public Vector3[] m_ModelSizeMax3D;
		public Vector3[] m_ModelSizeMin3D;
		public Model[] m_Model;
		public Model[] m_ModelLOD;
		public int m_WMissiles;
		public int m_WMissilesDown;
		private int m_NextId;

        // --------------------------------------------
        // Name: EnemyManager
        // Desc: Constructor
        // --------------------------------------------		
		public EnemyManager()
 		{
			m_Enemy = new Enemy[EnemyManager.MAX_ENEMIES];

            for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
                m_Enemy[i] = new Enemy();
			}

            // The per-type tables are indexed directly by the EnemyType value. Any type passed to
            // Create, CalcModelSize or LoadContent must therefore be below 95, or indexing throws.
            m_ModelSize2D = new Vector2[95];
            m_ModelSizeMax3D = new Vector3[95];
            m_ModelSizeMin3D = new Vector3[95];
            m_Model = new Model[95];
            m_ModelLOD = new Model[95];
        }
        // --------------------------------------------
        // Name: Create
        // Desc: Create an enemy
        // --------------------------------------------
        public int Create(int type, int triggerId, Vector2 pos, int group, int leader)
        {
			int objIndex = -1;
			bool bIndexFound = false;

			// The free-slot search resumes just after the last slot handed out, instead of always
			// starting at slot 0. Once m_NextId has walked past the end, it wraps to 0 here.
			if (m_NextId >= MAX_ENEMIES)
			{
				m_NextId = 0;
			}

			for (int i = m_NextId; i < MAX_ENEMIES; i++)
			{
				if (m_Enemy[i].m_Id == -1)
				{
					objIndex = i;
					bIndexFound = true;
					m_NextId = i + 1;
					break;
				}
			}
			// A second pass from slot 0 covers the slots skipped by the first pass. For example,
			// with m_NextId at 250 and slots 250..255 all in use, the first pass finds nothing and
			// this pass returns the lowest free slot.
			if (!bIndexFound)
			{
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
			
			// When the pool is full, -1 is returned before any slot, group or model state is
			// touched. Callers must check for -1 before using the result as an index.
			if (objIndex == -1)
			{
				return -1;
			}

			m_Enemy[objIndex].m_Type = type;

			// The trigger position is in screen pixels relative to the scrolling level. A world
			// point at Z = -12 is projected only to get its screen depth, so the unprojection
			// below lands on that same Z plane.
			Vector3 testpos = Vector3.Zero;
			testpos.Y = 0;
			testpos.Z = -12;
			Vector3 v3 = Program.m_CameraManager3D.WorldToScreen(testpos);

			// The X coordinate is made relative to the current scroll. For example, a trigger at X
			// 1300 with m_LevelPos 1000 unprojects from screen X 300.
			v3.X = pos.X - Program.m_App.m_LevelPos;
			v3.Y = pos.Y;
			testpos = Program.m_App.GraphicsDevice.Viewport.Unproject(v3, Program.m_CameraManager3D.m_CameraProjectionMatrix, Program.m_CameraManager3D.m_CameraViewMatrix, Matrix.Identity);
			
			// The height is capped at 8 before the per-type setup. A further cap at 9 is applied
			// after the setup, because the Start methods and the type cases may move the position
			// again.
			if (testpos.Y > 8)
			{
				testpos.Y = 8;
			}

			// Only X and Y of the unprojected point are kept. Depth is fixed separately by
			// m_ZDistance, which matches the -12 plane used above.
			m_Enemy[objIndex].m_Position = new Vector2(testpos.X, testpos.Y);
			m_Enemy[objIndex].m_ZDistance = -12;
			m_Enemy[objIndex].m_Rotation = Vector3.Zero;
			m_Enemy[objIndex].m_TriggerPos = pos;
			m_Enemy[objIndex].m_TriggerId = triggerId;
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
			// Health starts at 0 for every type. Any type that needs health must set it in its
			// Start method, because RenderHealthBar hides bars whose m_MaxHealth is below 20.
			m_Enemy[objIndex].m_Health = 0;
			m_Enemy[objIndex].m_MaxHealth = 0;
			m_Enemy[objIndex].m_bShowHealth = true;			
			m_Enemy[objIndex].m_Status = (int) EnemyStatus.Normal;
			// The bounds are copied from the per-type tables filled by CalcModelSize.
			// CalcModelSize must therefore have run for this type before Create, or the bounds
			// stay at their default zero values.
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

			// A group of -1 means the enemy belongs to no group. Any other value is registered
			// with the group manager once per created member.
			if (group != -1)
			{
				Program.m_GroupManager.Add(group);
			}

			// The defaults above are set before this switch so that each case only overrides what
			// differs for its type. Reordering them would undo the per-type overrides.
			switch(type)
			{
				// --------------------------------------------
  				// Invisible hit boxes
  				// --------------------------------------------
  				case (int) EnemyType.Trigger_Block:
  				case (int) EnemyType.Trigger_Wall:
  				case (int) EnemyType.Trigger_Bridge:
  				case (int) EnemyType.Trigger_SPF:
  				case (int) EnemyType.Trigger_Boss1_End:
                case (int)EnemyType.Trigger_Boss2_End:
                case (int)EnemyType.Trigger_Boss3_End:
					// Trigger types keep a model but take neither bullet nor player collision.
					// They exist only to be reached at their position.
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
  					break;

  				// --------------------------------------------
  				// Missile Enemy
  				// --------------------------------------------
  				case (int) EnemyType.Shark:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartShark();
  					break;

  				// --------------------------------------------
  				// Missile Enemy Dual Direction
  				// --------------------------------------------
  				case (int) EnemyType.Shark2:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartShark2();
					m_Enemy[objIndex].m_HealthBarOffset = new Vector2(90, -40);
					break;

  				// --------------------------------------------
  				// Balloon Enemy
  				// --------------------------------------------
  				case (int) EnemyType.Blimp:
  				case (int) EnemyType.Blimp2:
                case (int)EnemyType.Blimp4:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartBlimp();
  					break;

  				// --------------------------------------------
  				// Tank Enemy
  				// --------------------------------------------
  				case (int) EnemyType.Tank:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartTank();
  					break;

  				// --------------------------------------------
  				// Buildings and trees
  				// --------------------------------------------
  				case (int) EnemyType.House1:
                case (int)EnemyType.House2:
				case (int) EnemyType.House3:
				case (int) EnemyType.House5:
				case (int) EnemyType.House1B:
                case (int)EnemyType.House2B:
				case (int) EnemyType.House3B:
				case (int) EnemyType.House5B:
  				case (int) EnemyType.Office1:
                case (int)EnemyType.Office2:
				case (int) EnemyType.Office3:
				case (int) EnemyType.Office4:
                case (int)EnemyType.Office5:
				case (int) EnemyType.Office1B:
                case (int)EnemyType.Office2B:
				case (int) EnemyType.Office3B:
				case (int) EnemyType.Office4B:
                case (int)EnemyType.Office5B:
  				case (int) EnemyType.Skyscraper1:
                case (int)EnemyType.Skyscraper2:
				case (int) EnemyType.Skyscraper3:
				case (int) EnemyType.Skyscraper4:
                case (int)EnemyType.Skyscraper5:
				case (int) EnemyType.Skyscraper1B:
                case (int)EnemyType.Skyscraper2B:
				case (int) EnemyType.Skyscraper3B:
				case (int) EnemyType.Skyscraper4B:
                case (int)EnemyType.Skyscraper5B:
                case (int)EnemyType.Tree1:
                case (int)EnemyType.Tree1_2:
                case (int)EnemyType.Tree1_3:
                case (int)EnemyType.Tree1_4:
                case (int)EnemyType.Tree1_5:
                case (int)EnemyType.Tree1_6:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					// Ground-standing buildings and trees ignore the trigger height and sit at Y
					// 0.
					m_Enemy[objIndex].m_Position.Y = 0;
  					break;

  				// --------------------------------------------
  				// Towers
  				// --------------------------------------------
  				case (int) EnemyType.Tower:
  				case (int) EnemyType.CatapultTank2:
  					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
					m_Enemy[objIndex].m_Position.Y = 0;
					
					// While the level has scrolled less than 3000 units, towers are pinned to X
					// -9.55 regardless of the trigger X.
					if (Program.m_App.m_LevelPos < 3000)
					{
						m_Enemy[objIndex].m_Position.X = -9.55f;
					}
					
  					break;
  					
  				// --------------------------------------------
  				// Medal
  				// --------------------------------------------
  				case (int) EnemyType.Medal:
  					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
					m_Enemy[objIndex].StartMedal();
  					break;	

  				// --------------------------------------------
  				// Runway
  				// --------------------------------------------
  				case (int) EnemyType.Runway:
  				case (int) EnemyType.DamageBlock2:
  					// These types pass no LOD model, although LoadContent also fills an LOD entry
  					// for them.
  					m_Enemy[objIndex].SetModel(m_Model[type], null);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
					m_Enemy[objIndex].m_bCastShadows = false;
					// Layer 1 and no shadows are set for flat ground pieces. Runway and
					// DamageBlock2 also get a fixed X of -1.35, whereas DamageBlock keeps its
					// trigger X.
					m_Enemy[objIndex].m_Layer = 1;
  					m_Enemy[objIndex].m_Position.Y = 0;
  					m_Enemy[objIndex].m_Position.X = -1.35f;					
  					break;

  				// --------------------------------------------
  				// Damage Block
  				// --------------------------------------------
  				case (int) EnemyType.DamageBlock:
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
  				case (int) EnemyType.Theli1:
  					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartTheli();
					// A health scale of 2 is applied to the larger enemies and bosses. All other
					// types keep the default of 1 set above.
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;  					  					

  				case (int) EnemyType.Theli2:
  					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartTheli2();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;  					  					
  					
  				// --------------------------------------------
  				// Boss Tank
  				// --------------------------------------------
  				case (int) EnemyType.CatapultTank:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					// The catapult tank is turned a quarter turn about Y (PI/2 radians). It has no
					// bullet collision but keeps its player collision.
					m_Enemy[objIndex].m_Rotation.Y = (float)Math.PI/2;					
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;
  				
  				// --------------------------------------------
  				// Ice Cream Dude
  				// --------------------------------------------
  				case (int) EnemyType.Ice_Cream_Dude:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartIceCream();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  			    // --------------------------------------------
				// Bomb
  				// --------------------------------------------
				case (int)EnemyType.Bomb:
  					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartBomb();
					m_Enemy[objIndex].m_bShowHealth = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
  					break;  	

  				// --------------------------------------------
  				// SAM
  				// --------------------------------------------
  				case (int) EnemyType.SAM:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartSam();
					m_Enemy[objIndex].m_bShowHealth = false;
					m_Enemy[objIndex].m_Position.Y = 0;
  					break;  					

  				// --------------------------------------------
  				// SAM Missile
  				// --------------------------------------------
  				case (int) EnemyType.SAM_Missile:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartSamMissile();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  				// --------------------------------------------
  				// Magnet
  				// --------------------------------------------
  				case (int) EnemyType.Magnet_Concrete:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartMagnet();
					m_Enemy[objIndex].m_bShowHealth = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
  					break;  					  					
  					  					  					  					

  				// --------------------------------------------
  				// Digger DMS
  				// --------------------------------------------
  				case (int) EnemyType.Digger_DMS:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartDigger();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;	

  				// --------------------------------------------
  				// Mud
  				// --------------------------------------------
  				case (int) EnemyType.Mud:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartMud();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;  	  					

  				// --------------------------------------------
  				// Stuka
  				// --------------------------------------------
  				case (int) EnemyType.Stuka:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartStuka();
					break;

   				// --------------------------------------------
  				// Bat
  				// --------------------------------------------
				case (int)EnemyType.Stuka3:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					break;
					
  				// --------------------------------------------
  				// Pinball
  				// --------------------------------------------
  				case (int) EnemyType.Ite_Pinball:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					break;

  				// --------------------------------------------
  				// Pinball Ball
  				// --------------------------------------------
  				case (int) EnemyType.Ite_Pinball_Ball:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartPinball_Ball();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  				// --------------------------------------------
  				// Shark 3
  				// --------------------------------------------
  				case (int) EnemyType.Shark3:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartShark3();
					break;
					
  				// --------------------------------------------
  				// Jeep Boss
  				// --------------------------------------------
  				case (int) EnemyType.Jeep_Boss:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartJeepBoss();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;
  					
  				// --------------------------------------------
  				// Jeep Boss Rocket
  				// --------------------------------------------
  				case (int) EnemyType.Jeep_Boss_Missile:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartJeepBossMissile();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  				// --------------------------------------------
  				// Jeep
  				// --------------------------------------------
  				case (int) EnemyType.Jeep:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartJeep();
  					break;
  					
  				// --------------------------------------------
  				// Jeep Rocket
  				// --------------------------------------------
  				case (int) EnemyType.Jeep_Missile:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartJeepMissile();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  				// --------------------------------------------
  				// Stuka2
  				// --------------------------------------------
  				case (int) EnemyType.Stuka2:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartStuka2();
					break;	

  				// --------------------------------------------
  				// Heli Boss
  				// --------------------------------------------
  				case (int) EnemyType.Heli_Boss:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartHeliBoss();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;

  				// --------------------------------------------
  				// Heli Rocket
  				// --------------------------------------------
  				case (int) EnemyType.Heli_Missile:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartHeliBossMissile();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;	

  				// --------------------------------------------
  				// Stuka3
  				// --------------------------------------------
  				case (int) EnemyType.Stuka4:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartStuka3();
					break;					

  				// --------------------------------------------
  				// DrWeevil2 Boss
  				// --------------------------------------------
  				case (int) EnemyType.DrWeevil2:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartDrWeevil2();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;	
  					
  				// --------------------------------------------
  				// WeevilGenerator
  				// --------------------------------------------
  				case (int) EnemyType.WeevilGenerator:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartWeevilGenerator();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;	
  					
  				// --------------------------------------------
  				// Weevil Beam
  				// --------------------------------------------
  				case (int) EnemyType.WeevilBeam:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartWeevilBeam();
  					break;					  					  					  					  					  						
				
				
				// --------------------------------------------
  				// Bullet Weevil Boss
  				// --------------------------------------------
  				case (int) EnemyType.DrWeevil:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartDrWeevil();
					m_Enemy[objIndex].m_HealthScale = 2;
  					break;

				// --------------------------------------------
  				// Dog Fish
  				// --------------------------------------------
  				case (int) EnemyType.WMissile:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].StartWMissile();
					m_Enemy[objIndex].m_bShowHealth = false;
  					break;

  				// --------------------------------------------
  				// Weevil Shield
  				// --------------------------------------------
  				case (int) EnemyType.Weevil_Shield:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_bCastShadows = false;
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					break; 					
  				
  				// Any type without its own case gets its model but no collisions, so it neither
  				// blocks nor can be shot.
  				default:
					m_Enemy[objIndex].SetModel(m_Model[type], m_ModelLOD[type]);
					m_Enemy[objIndex].m_bHasBulletCollision = false;
					m_Enemy[objIndex].m_bHasPlayerCollision = false;
					break;
            }
            
            
			
			// This final height cap applies after any type-specific change to Y, so no enemy
			// starts above 9.
			if (m_Enemy[objIndex].m_Position.Y > 9)
			{
				m_Enemy[objIndex].m_Position.Y = 9;
			}

			// The screen position is computed last, from the final world position and depth, so
			// that it reflects every adjustment made above.
			testpos = Vector3.Zero;
			testpos.X = m_Enemy[objIndex].m_Position.X;
			testpos.Y = m_Enemy[objIndex].m_Position.Y;
			testpos.Z = m_Enemy[objIndex].m_ZDistance;
			m_Enemy[objIndex].m_ScreenPos = Program.m_CameraManager3D.WorldToScreen(testpos);

            // bIndexFound is always true at this point, because a missing slot already returned -1
            // above.
            if (!bIndexFound)
			{
				return -1;
			}

			return objIndex;
        }        

        // --------------------------------------------
        // Name: DeleteAll
        // Desc: Delete all active enemies
        // --------------------------------------------		
		public void DeleteAll()
		{
			// Delete is called only on slots in use. Free slots are left untouched.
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
			// The id must be a slot index from 0 to MAX_ENEMIES - 1, as returned by Create.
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
			// Enemies update in slot order, not in creation order, because slots are reused.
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
			// Enemies draw in slot order, so the draw order between two enemies depends on which
			// slots they happened to get.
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
				// A health bar is drawn only for live, non-dying enemies whose maximum health is
				// at least 20 and whose type allows it.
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
			// Min starts at float.MaxValue and max at float.MinValue, so the first vertex sets
			// both. A model with no vertices leaves these extreme values in place.
			m_ModelSizeMin3D[type] = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);			

			// Absolute bone transforms place each mesh in model space, so meshes parented to
			// offset bones still count toward the extents.
			Matrix[] boneTransforms = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(boneTransforms);
			
			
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
	                
	                // Each vertex is read as three floats at byte offsets 0, 4 and 8 from the
	                // start of its stride. This requires that every vertex begins with a float
	                // position.
	                for (int i = 0; i < data.Length; i+=elemSize)
	                {
	                	// get local space
						float x = System.BitConverter.ToSingle(data,i+0);
						float y = System.BitConverter.ToSingle(data,i+4);
						float z = System.BitConverter.ToSingle(data,i+8);
						
						// transfrom to world space
						Vector3 vtest = new Vector3(x,y,z);						
						// Each vertex uses the bone of its own mesh, so the extents are in model
						// space rather than in each mesh's local space.
						Vector3 vtest2 = Vector3.Transform(vtest, boneTransforms[mesh.ParentBone.Index]);
						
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

			
			// The box is measured as if placed at (0, 5, -12), which is the Z plane that Create
			// also uses for enemies.
			Vector3 pos = Vector3.Zero;
			pos.Y = 5;
			pos.Z = -12;
			// Only the min and max corners are rotated by a 90 degree yaw before the box is
			// rebuilt from them. With a yaw of PI/2, a point (x, y, z) maps to (z, y, -x).
			Matrix rotMatrix = Matrix.CreateFromYawPitchRoll((float)Math.PI/2, 0, 0);
			
			Vector3 v1 = Vector3.Transform(m_ModelSizeMin3D[type], rotMatrix);
			Vector3 v2 = Vector3.Transform(m_ModelSizeMax3D[type], rotMatrix);			
			
			// By default only the four corners on the v1.Z face are projected.
			int numPoints = 4;
			c[0] = new Vector3(v1.X, v1.Y, v1.Z);
			c[1] = new Vector3(v1.X, v2.Y, v1.Z);
			c[2] = new Vector3(v2.X, v1.Y, v1.Z);
			c[3] = new Vector3(v2.X, v2.Y, v1.Z);
				
			// When bUseAll is set, the four corners on the far face are projected as well, so
			// depth can widen the on-screen size under perspective.
			if (bUseAll)
			{
				numPoints = 8;
				c[4] = new Vector3(v1.X, v1.Y, v2.Z);
				c[5] = new Vector3(v1.X, v2.Y, v2.Z);
				c[6] = new Vector3(v2.X, v1.Y, v2.Z);
				c[7] = new Vector3(v2.X, v2.Y, v2.Z);
			}			
			
			Vector3 vTest;
			// The ±9999 start values assume that the projected corners fall within that pixel
			// range.
			Vector2 vMin = new Vector2(9999, 9999);
			Vector2 vMax = new Vector2(-9999, -9999);
			
			for (int i = 0; i < numPoints; i++)
			{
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
			
			// The stored size is the projected width and height in screen pixels, not a world
			// size. For example, corners projected between X 100 and X 164 give a width of 64.
			m_ModelSize2D[type].X = vMax.X - vMin.X;
			m_ModelSize2D[type].Y = vMax.Y - vMin.Y;			
		}
    		


        // --------------------------------------------
        // Name: FindObjectByType
        // Desc: Search for an enemy by type
        // --------------------------------------------
		public Enemy FindObjectByType(int type)
		{
            // The lowest-numbered live slot of the given type is returned. If none matches, null
            // is returned.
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
			// Only live enemies that are neither dying nor dead can be damaged.
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				if (m_Enemy[i].m_Id != -1 && 
				    !m_Enemy[i].m_bDying &&
				    !m_Enemy[i].m_bDead)
				    {
				    	switch (m_Enemy[i].m_Type)
				 	    {
				 	    	// The pinball, the invert object and the concrete magnet are never
				 	    	// damaged or knocked back by this area damage.
				 	    	case (int) EnemyType.Ite_Pinball:
				 	    	case (int) EnemyType.Invert:
                            case (int)EnemyType.Magnet_Concrete:
				 	    		    continue;
				 	    }
					
				    	// Distances are compared squared, so radiusSq must already be squared. For
				    	// example, a radius of 3 units is passed as 9.
				    	distanceSquared = (m_Enemy[i].m_Position - pos).LengthSquared();
					
				    	// The comparison is strict, so an enemy exactly on the edge of the radius
				    	// is not hit.
				    	if (distanceSquared < radiusSq)
				    	{
				    		// damage
				    		m_Enemy[i].TakeDamage(damage, ownerId);
				    		
				    		// Knock back
				    		m_Enemy[i].m_Velocity.X = (float) Program.m_App.m_Rand.NextDouble() - 0.5f;
				    		m_Enemy[i].m_Velocity.Y = 0.25f;
				    		
				    		m_Enemy[i].m_Rotation.X = (float) Program.m_App.m_Rand.NextDouble() - 0.5f;
				    		m_Enemy[i].m_Rotation.Y = (float) Program.m_App.m_Rand.NextDouble() - 0.5f;
				    		m_Enemy[i].m_Rotation.Z = (float) Program.m_App.m_Rand.NextDouble() - 0.5f;
				    		
				    	}
				    }
			}	
			
			// Always returns -1, whatever was hit.
			return -1;
		}
		
		public void ClearAllFlashes()
		{
			// The flash state is cleared on live slots only.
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
			// Copies only the fields listed here, for all MAX_ENEMIES slots, free ones included.
			// Both arrays must hold at least MAX_ENEMIES entries, none of them null.
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				// Copying m_Id carries over which slots are free (-1) and which are in use.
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
		/// Must run before CalcModelSize and Create, since both read these tables. Any type that is
		/// not loaded here keeps a null model.
		/// </summary>
		public void LoadContent(ContentManager Content)
		{
			// Load models
            m_Model[(int)EnemyType.Shark] = Content.Load<Model>(@"Models\shark");
            m_ModelLOD[(int)EnemyType.Shark] = Content.Load<Model>(@"Models\shark_lod");

            m_Model[(int)EnemyType.Shark2] = Content.Load<Model>(@"Models\shark2");
            // Several types share one LOD asset. ContentManager returns the same cached instance
            // for a repeated asset name.
            m_ModelLOD[(int)EnemyType.Shark2] = Content.Load<Model>(@"Models\shark_lod");

            m_Model[(int)EnemyType.Blimp] = Content.Load<Model>(@"Models\blimp");
            m_ModelLOD[(int)EnemyType.Blimp] = Content.Load<Model>(@"Models\blimp");

            m_Model[(int)EnemyType.Tank] = Content.Load<Model>(@"Models\tank1");
            m_ModelLOD[(int)EnemyType.Tank] = Content.Load<Model>(@"Models\tank1");

            m_Model[(int)EnemyType.Tower] = Content.Load<Model>(@"Models\tower");
            m_ModelLOD[(int)EnemyType.Tower] = Content.Load<Model>(@"Models\tower");

            m_Model[(int)EnemyType.Runway] = Content.Load<Model>(@"Models\runway");
            m_ModelLOD[(int)EnemyType.Runway] = Content.Load<Model>(@"Models\runway");
            
            m_Model[(int)EnemyType.House1] = Content.Load<Model>(@"Models\house1");
            m_ModelLOD[(int)EnemyType.House1] = Content.Load<Model>(@"Models\house1");
            
            m_Model[(int)EnemyType.House1B] = Content.Load<Model>(@"Models\house1B");
            m_ModelLOD[(int)EnemyType.House1B] = Content.Load<Model>(@"Models\house1B");

            m_Model[(int)EnemyType.House2] = Content.Load<Model>(@"Models\house2");
            m_ModelLOD[(int)EnemyType.House2] = Content.Load<Model>(@"Models\house2");            

            m_Model[(int)EnemyType.House2B] = Content.Load<Model>(@"Models\house2B");
            m_ModelLOD[(int)EnemyType.House2B] = Content.Load<Model>(@"Models\house2B");

            m_Model[(int)EnemyType.House3] = Content.Load<Model>(@"Models\house3");
            m_ModelLOD[(int)EnemyType.House3] = Content.Load<Model>(@"Models\house3");

            m_Model[(int)EnemyType.House3B] = Content.Load<Model>(@"Models\house3B");
            m_ModelLOD[(int)EnemyType.House3B] = Content.Load<Model>(@"Models\house3B");

            m_Model[(int)EnemyType.House5] = Content.Load<Model>(@"Models\house5");
            m_ModelLOD[(int)EnemyType.House5] = Content.Load<Model>(@"Models\house5");

            m_Model[(int)EnemyType.House5B] = Content.Load<Model>(@"Models\house5B");
            m_ModelLOD[(int)EnemyType.House5B] = Content.Load<Model>(@"Models\house5B");

            m_Model[(int)EnemyType.Office1] = Content.Load<Model>(@"Models\office1");
            m_ModelLOD[(int)EnemyType.Office1] = Content.Load<Model>(@"Models\office1");
            
            m_Model[(int)EnemyType.Office1B] = Content.Load<Model>(@"Models\office1B");
            m_ModelLOD[(int)EnemyType.Office1B] = Content.Load<Model>(@"Models\office1B");
                        
            m_Model[(int)EnemyType.Office2] = Content.Load<Model>(@"Models\office2");
            m_ModelLOD[(int)EnemyType.Office2] = Content.Load<Model>(@"Models\office2");
            
            m_Model[(int)EnemyType.Office2B] = Content.Load<Model>(@"Models\office2B");
            m_ModelLOD[(int)EnemyType.Office2B] = Content.Load<Model>(@"Models\office2B");
                        
            m_Model[(int)EnemyType.Office3] = Content.Load<Model>(@"Models\office3");
            m_ModelLOD[(int)EnemyType.Office3] = Content.Load<Model>(@"Models\office3");            
            
            m_Model[(int)EnemyType.Office3B] = Content.Load<Model>(@"Models\office3B");
            m_ModelLOD[(int)EnemyType.Office3B] = Content.Load<Model>(@"Models\office3B");

            m_Model[(int)EnemyType.Office4] = Content.Load<Model>(@"Models\office4");
            m_ModelLOD[(int)EnemyType.Office4] = Content.Load<Model>(@"Models\office4");
            
            m_Model[(int)EnemyType.Office4B] = Content.Load<Model>(@"Models\office4B");
            m_ModelLOD[(int)EnemyType.Office4B] = Content.Load<Model>(@"Models\office4B");                        

            m_Model[(int)EnemyType.Office5] = Content.Load<Model>(@"Models\office5");
            m_ModelLOD[(int)EnemyType.Office5] = Content.Load<Model>(@"Models\office5");
            
            m_Model[(int)EnemyType.Office5B] = Content.Load<Model>(@"Models\office5B");
            m_ModelLOD[(int)EnemyType.Office5B] = Content.Load<Model>(@"Models\office5B");           

            m_Model[(int)EnemyType.Skyscraper1] = Content.Load<Model>(@"Models\skyscraper1");
            m_ModelLOD[(int)EnemyType.Skyscraper1] = Content.Load<Model>(@"Models\skyscraper1");
            
            m_Model[(int)EnemyType.Skyscraper1B] = Content.Load<Model>(@"Models\skyscraper1B");
            m_ModelLOD[(int)EnemyType.Skyscraper1B] = Content.Load<Model>(@"Models\skyscraper1B");

            m_Model[(int)EnemyType.Skyscraper2] = Content.Load<Model>(@"Models\skyscraper2");
            m_ModelLOD[(int)EnemyType.Skyscraper2] = Content.Load<Model>(@"Models\skyscraper2");           
            
            m_Model[(int)EnemyType.Skyscraper2B] = Content.Load<Model>(@"Models\skyscraper2B");
            m_ModelLOD[(int)EnemyType.Skyscraper2B] = Content.Load<Model>(@"Models\skyscraper2B");

            m_Model[(int)EnemyType.Skyscraper3] = Content.Load<Model>(@"Models\skyscraper3");
            m_ModelLOD[(int)EnemyType.Skyscraper3] = Content.Load<Model>(@"Models\skyscraper3");
            
            m_Model[(int)EnemyType.Skyscraper3B] = Content.Load<Model>(@"Models\skyscraper3B");
            m_ModelLOD[(int)EnemyType.Skyscraper3B] = Content.Load<Model>(@"Models\skyscraper3B"); 
            
            m_Model[(int)EnemyType.Skyscraper4] = Content.Load<Model>(@"Models\skyscraper4");
            m_ModelLOD[(int)EnemyType.Skyscraper4] = Content.Load<Model>(@"Models\skyscraper4");
            
            m_Model[(int)EnemyType.Skyscraper4B] = Content.Load<Model>(@"Models\skyscraper4B");
            m_ModelLOD[(int)EnemyType.Skyscraper4B] = Content.Load<Model>(@"Models\skyscraper4B");

            m_Model[(int)EnemyType.Skyscraper5] = Content.Load<Model>(@"Models\skyscraper5");
            m_ModelLOD[(int)EnemyType.Skyscraper5] = Content.Load<Model>(@"Models\skyscraper5");
            
            m_Model[(int)EnemyType.Skyscraper5B] = Content.Load<Model>(@"Models\skyscraper5B");
            m_ModelLOD[(int)EnemyType.Skyscraper5B] = Content.Load<Model>(@"Models\skyscraper5B");
            
            // The six tree types all share the same full model and the same LOD asset.
            m_Model[(int)EnemyType.Tree1] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)EnemyType.Tree1] = Content.Load<Model>(@"Models\tree1lod");
            
            m_Model[(int)EnemyType.Tree1_2] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)EnemyType.Tree1_2] = Content.Load<Model>(@"Models\tree1lod");
            
            m_Model[(int)EnemyType.Tree1_3] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)EnemyType.Tree1_3] = Content.Load<Model>(@"Models\tree1lod");
            
            m_Model[(int)EnemyType.Tree1_4] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)EnemyType.Tree1_4] = Content.Load<Model>(@"Models\tree1lod");
            
            m_Model[(int)EnemyType.Tree1_5] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)EnemyType.Tree1_5] = Content.Load<Model>(@"Models\tree1lod");
            
            m_Model[(int)EnemyType.Tree1_6] = Content.Load<Model>(@"Models\tree1");
            m_ModelLOD[(int)EnemyType.Tree1_6] = Content.Load<Model>(@"Models\tree1lod");
            
            m_Model[(int)EnemyType.Weapon1_Pickup] = Content.Load<Model>(@"Models\pickup1");
            m_ModelLOD[(int)EnemyType.Weapon1_Pickup] = Content.Load<Model>(@"Models\pickup1");
                        
            m_Model[(int)EnemyType.Weapon3_Pickup] = Content.Load<Model>(@"Models\pickup3");
            m_ModelLOD[(int)EnemyType.Weapon3_Pickup] = Content.Load<Model>(@"Models\pickup3");            
            
            m_Model[(int)EnemyType.Weapon4_Pickup] = Content.Load<Model>(@"Models\pickup4");
            m_ModelLOD[(int)EnemyType.Weapon4_Pickup] = Content.Load<Model>(@"Models\pickup4");  

            m_Model[(int)EnemyType.Medal] = Content.Load<Model>(@"Models\medal");
            m_ModelLOD[(int)EnemyType.Medal] = Content.Load<Model>(@"Models\medal");              

            m_Model[(int)EnemyType.DrWeevil] = Content.Load<Model>(@"Models\drweevil");
            m_ModelLOD[(int)EnemyType.DrWeevil] = Content.Load<Model>(@"Models\drweevil");   
            
            m_Model[(int)EnemyType.WMissile] = Content.Load<Model>(@"Models\wmissile");
            m_ModelLOD[(int)EnemyType.WMissile] = Content.Load<Model>(@"Models\wmissile");   

            m_Model[(int)EnemyType.Weevil_Shield] = Content.Load<Model>(@"Models\weevilshield");            
            m_ModelLOD[(int)EnemyType.Weevil_Shield] = Content.Load<Model>(@"Models\weevilshield"); 
            
            m_Model[(int)EnemyType.Invert_Pickup] = Content.Load<Model>(@"Models\hammer_pickup");
            m_ModelLOD[(int)EnemyType.Invert_Pickup] = Content.Load<Model>(@"Models\hammer_pickup");   
            
            m_Model[(int)EnemyType.Invert] = Content.Load<Model>(@"Models\hammer");
            m_ModelLOD[(int)EnemyType.Invert] = Content.Load<Model>(@"Models\hammer");               

            m_Model[(int)EnemyType.Theli1] = Content.Load<Model>(@"Models\thelired");
            m_ModelLOD[(int)EnemyType.Theli1] = Content.Load<Model>(@"Models\thelired");   

            m_Model[(int)EnemyType.Theli2] = Content.Load<Model>(@"Models\theliyellow");
            m_ModelLOD[(int)EnemyType.Theli2] = Content.Load<Model>(@"Models\theliyellow");   
            
            m_Model[(int)EnemyType.CatapultTank] = Content.Load<Model>(@"Models\catapult");
            m_ModelLOD[(int)EnemyType.CatapultTank] = Content.Load<Model>(@"Models\catapult");               
            
            m_Model[(int)EnemyType.Ice_Cream_Dude] = Content.Load<Model>(@"Models\icecream");
            m_ModelLOD[(int)EnemyType.Ice_Cream_Dude] = Content.Load<Model>(@"Models\icecream");   
            
			m_Model[(int)EnemyType.Bomb] = Content.Load<Model>(@"Models\bomb");
			m_ModelLOD[(int)EnemyType.Bomb] = Content.Load<Model>(@"Models\bomb");   
			
			m_Model[(int)EnemyType.SAM] = Content.Load<Model>(@"Models\sam");
			m_ModelLOD[(int)EnemyType.SAM] = Content.Load<Model>(@"Models\sam");
			
			m_Model[(int)EnemyType.SAM_Missile] = Content.Load<Model>(@"Models\sammissile");
			m_ModelLOD[(int)EnemyType.SAM_Missile] = Content.Load<Model>(@"Models\sammissile");
			
			// The damage blocks reuse the runway model.
			m_Model[(int)EnemyType.DamageBlock] = Content.Load<Model>(@"Models\runway");
			m_ModelLOD[(int)EnemyType.DamageBlock] = Content.Load<Model>(@"Models\runway");
			
			m_Model[(int)EnemyType.Magnet_Pickup] = Content.Load<Model>(@"Models\magnet_pickup");
			m_ModelLOD[(int)EnemyType.Magnet_Pickup] = Content.Load<Model>(@"Models\magnet_pickup");
			
			m_Model[(int)EnemyType.Magnet_Concrete] = Content.Load<Model>(@"Models\magnet");
			m_ModelLOD[(int)EnemyType.Magnet_Concrete] = Content.Load<Model>(@"Models\magnet");
			
			m_Model[(int)EnemyType.Digger_DMS] = Content.Load<Model>(@"Models\digger");
			m_ModelLOD[(int)EnemyType.Digger_DMS] = Content.Load<Model>(@"Models\digger");
			
			m_Model[(int)EnemyType.Mud] = Content.Load<Model>(@"Models\mud");
			m_ModelLOD[(int)EnemyType.Mud] = Content.Load<Model>(@"Models\mud");
			
			m_Model[(int)EnemyType.DamageBlock2] = Content.Load<Model>(@"Models\runway");
			m_ModelLOD[(int)EnemyType.DamageBlock2] = Content.Load<Model>(@"Models\runway");
						
			// CatapultTank2 reuses the tower model, which matches it sharing the tower's setup
			// case in Create.
			m_Model[(int)EnemyType.CatapultTank2] = Content.Load<Model>(@"Models\tower");
			m_ModelLOD[(int)EnemyType.CatapultTank2] = Content.Load<Model>(@"Models\tower");
			
			m_Model[(int)EnemyType.Stuka] = Content.Load<Model>(@"Models\stuka");
			m_ModelLOD[(int)EnemyType.Stuka] = Content.Load<Model>(@"Models\stuka_lod");		
			
			m_Model[(int)EnemyType.StukaBomb_Pickup] = Content.Load<Model>(@"Models\cloud_pickup");
			m_ModelLOD[(int)EnemyType.StukaBomb_Pickup] = Content.Load<Model>(@"Models\cloud_pickup");		
			
			m_Model[(int)EnemyType.Stuka2Bomb_Pickup] = Content.Load<Model>(@"Models\bat_pickup");
			m_ModelLOD[(int)EnemyType.Stuka2Bomb_Pickup] = Content.Load<Model>(@"Models\bat_pickup");		
			
			m_Model[(int)EnemyType.Stuka3] = Content.Load<Model>(@"Models\bat");
			m_ModelLOD[(int)EnemyType.Stuka3] = Content.Load<Model>(@"Models\bat");							
			
			m_Model[(int)EnemyType.Blimp2] = Content.Load<Model>(@"Models\blimp2");
			m_ModelLOD[(int)EnemyType.Blimp2] = Content.Load<Model>(@"Models\blimp2");
			
			m_Model[(int)EnemyType.Pinball_Pickup] = Content.Load<Model>(@"Models\pinball_pickup");
			m_ModelLOD[(int)EnemyType.Pinball_Pickup] = Content.Load<Model>(@"Models\pinball_pickup");
			
			m_Model[(int)EnemyType.Ite_Pinball] = Content.Load<Model>(@"Models\pinball");
			m_ModelLOD[(int)EnemyType.Ite_Pinball] = Content.Load<Model>(@"Models\pinball");
			
			m_Model[(int)EnemyType.Ite_Pinball_Ball] = Content.Load<Model>(@"Models\pinball_ball");
			m_ModelLOD[(int)EnemyType.Ite_Pinball_Ball] = Content.Load<Model>(@"Models\pinball_ball");
			
			m_Model[(int)EnemyType.Shark3] = Content.Load<Model>(@"Models\shark3");
            m_ModelLOD[(int)EnemyType.Shark3] = Content.Load<Model>(@"Models\shark_lod");

            m_Model[(int)EnemyType.Jeep_Boss] = Content.Load<Model>(@"Models\jeepboss");
            m_ModelLOD[(int)EnemyType.Jeep_Boss] = Content.Load<Model>(@"Models\jeepboss");

            // Three missile types share the sammissile asset.
            m_Model[(int)EnemyType.Jeep_Boss_Missile] = Content.Load<Model>(@"Models\sammissile");
            m_ModelLOD[(int)EnemyType.Jeep_Boss_Missile] = Content.Load<Model>(@"Models\sammissile");

            m_Model[(int)EnemyType.Jeep] = Content.Load<Model>(@"Models\jeep");
            m_ModelLOD[(int)EnemyType.Jeep] = Content.Load<Model>(@"Models\jeep");
            
            m_Model[(int)EnemyType.Jeep_Missile] = Content.Load<Model>(@"Models\smallmissile");
            m_ModelLOD[(int)EnemyType.Jeep_Missile] = Content.Load<Model>(@"Models\smallmissile");
            
            m_Model[(int)EnemyType.Stuka2] = Content.Load<Model>(@"Models\stuka2");
			m_ModelLOD[(int)EnemyType.Stuka2] = Content.Load<Model>(@"Models\stuka_lod");	
			
            m_Model[(int)EnemyType.Heli_Boss] = Content.Load<Model>(@"Models\heliboss");
            m_ModelLOD[(int)EnemyType.Heli_Boss] = Content.Load<Model>(@"Models\heliboss");
            
            m_Model[(int)EnemyType.Heli_Missile] = Content.Load<Model>(@"Models\sammissile");
            m_ModelLOD[(int)EnemyType.Heli_Missile] = Content.Load<Model>(@"Models\sammissile");					
			
			m_Model[(int)EnemyType.Stuka4] = Content.Load<Model>(@"Models\stuka3");
			m_ModelLOD[(int)EnemyType.Stuka4] = Content.Load<Model>(@"Models\stuka_lod");	
			
			m_Model[(int)EnemyType.Blimp4] = Content.Load<Model>(@"Models\blimp3");
			m_ModelLOD[(int)EnemyType.Blimp4] = Content.Load<Model>(@"Models\blimp3");	
			
			
			// Both DrWeevil types share one model.
			m_Model[(int)EnemyType.DrWeevil2] = Content.Load<Model>(@"Models\drweevil");
			m_ModelLOD[(int)EnemyType.DrWeevil2] = Content.Load<Model>(@"Models\drweevil");

			m_Model[(int)EnemyType.WeevilGenerator] = Content.Load<Model>(@"Models\generator");
			m_ModelLOD[(int)EnemyType.WeevilGenerator] = Content.Load<Model>(@"Models\generator");			
			
			m_Model[(int)EnemyType.WeevilBeam] = Content.Load<Model>(@"Models\weevilbeam");
			m_ModelLOD[(int)EnemyType.WeevilBeam] = Content.Load<Model>(@"Models\weevilbeam");
		}
	}
}
