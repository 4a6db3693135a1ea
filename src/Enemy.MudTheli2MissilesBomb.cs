/*
 * Adds per-frame behaviour for several enemy kinds to the shared Enemy class: a spinning
 * projectile that falls under gravity, a swaying drifter that passes its hits to a linked enemy,
 * two missiles that steer toward the nearest player, and a bomb a player can hook, carry and drop.
 * Each kind pairs a Start method, which seeds health, rotation and velocity, with an Update method
 * that adds velocity to position and then applies its own rotation and death check. The missiles
 * step through MISSILE_WAITING, MISSILE_WARMUP and MISSILE_LAUNCH in that order, timed against
 * m_NextFire in game milliseconds. The bomb and its carrier refer to each other through m_LinkId
 * and the player's m_BombId.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace AppNamespace
{
	// Summary:
	//     Represents an enemy.
	public partial class Enemy : Actor
	{
		public static SoundEffectInstance m_BeamSoundInstance = null;

		private static Vector2 WEEVIL_TOPLEFT = new Vector2(-5.5f, 8.0f);
		private static Vector2 WEEVIL_TOPRIGHT = new Vector2(5.5f, 8.0f);
		private static Vector2 WEEVIL_BOTTOMLEFT = new Vector2(-5.5f, 3.0f);
		private static Vector2 WEEVIL_BOTTOMRIGHT = new Vector2(5.5f, 3.0f);
		private static Vector2 WEEVIL_MIDRIGHT = new Vector2(5.5f, 5.5f);
		private static Vector2 WEAKSPOTTL = new Vector2(-100.0f, 110.0f);
		private static Vector2 WEAKSPOTBR = new Vector2(-60.0f, 150.0f);
		
		private static int WEEVIL2_GO_UP = 0;
		private static int WEEVIL2_GO_DOWN = 1;

		private static bool m_sbDigger = false;

		/// <summary>
		/// Gravity lowers Y velocity by MUD_GRAVITY each update, so the projectile follows a
		/// falling arc while its Z spin advances 0.1 rad per update. Collision with other enemies
		/// is checked only once m_bBulletDone is set, which MudTakeDamage does on the first
		/// deflecting hit.
		/// </summary>
		public void UpdateMud()
		{
			m_Velocity.Y = m_Velocity.Y - MUD_GRAVITY;
			m_Position.X = m_Position.X + m_Velocity.X;
			m_Position.Y = m_Position.Y + m_Velocity.Y;
			m_Rotation.Z = m_Rotation.Z + 0.1f;

			if (m_bBulletDone == true)
				CheckEnemyCollision();

			MudCheckDead();
		}

		/// <summary>
		/// Alive, it spins 0.1 rad per update about Z; while dying it tumbles by the random
		/// m_fDeathRotation on Z and by twice that on X.
		/// </summary>
		private void MudUpdateRotation()
		{
			if (m_bDying == false)
				m_Rotation.Z = m_Rotation.Z + 0.1f;
			else
			{
				m_Rotation.Z = m_Rotation.Z + m_fDeathRotation;
				m_Rotation.X = m_Rotation.X + (m_fDeathRotation * 2);
			}
		}

		private bool MudTakeDamage( int damage, int ownerId )
		{
			// The first hit while m_bBulletDone is still false, unless the damage is exactly 101,
			// does no harm: it reverses X velocity, zeroes Y velocity, marks the projectile as
			// returned and reports false to the caller.
			if( m_bBulletDone == false && damage != 101 )
			{
				m_Velocity.X = -m_Velocity.X;
				m_Velocity.Y = 0;
				m_bBulletDone = true;

				Program.m_SoundManager.Play( (int)SoundManager.SFX.MudSound );

				return false;
			}

			// Later hits of exactly 20 damage are ignored and also report false.
			if( damage == 20 )
				return false;

			m_Health = m_Health - damage;
			// Death needs health strictly below zero, and the m_bDying check keeps the effects and
			// score from being granted twice.
			if( m_Health < 0 && m_bDying == false ) 
			{
				SetDying();

				m_DeathSmokeId      = CreateDeathSmoke();
				m_DeathSparksId     = CreateDeathSparks( Vector2.Zero );
				CreateBoomEmitter( new Vector2( 0.0f, -60.0f ) );

				Program.m_SoundManager.Play( (int)SoundManager.SFX.ExplodeSound );

				m_bDiving = true;

				// Score goes only to a valid owner: ownerId -1 means no player, and a player slot
				// whose m_Id is -1 is skipped.
				if( ownerId != -1 && Program.m_PlayerManager.m_Player[ ownerId ].m_Id != -1 )
					Program.m_PlayerManager.m_Player[ ownerId ].m_ScoreTally += ( 5000 * Program.m_App.DifficultyScoreMultiplier() );

				// Rand.Next(-100, 100) yields -100 to 99, so the tumble rate is -0.1 to 0.099 rad
				// per update.
				m_fDeathRotation = Program.m_App.m_Rand.Next( -100, 100 ) * 0.001f;
			}

			m_FlashModel = Actor.FLASH_ON;

			return true;
		}

		private void MudCheckDead()
		{
			// Dropping below world Y 0 counts as hitting the ground: the explosions, crash emitter
			// and sound fire, m_bDead is set and any smoke trail is released from the particle
			// manager.
			if ( m_Position.Y < 0 )
			{
				m_bDying = true;

				CreateSmallExplosion( new Vector2( 0.0f, 0.0f ) );
				CreateSmallExplosionBranch( new Vector2( 0.0f, -70.0f ) );
				CreateSmallExplosionBranch( new Vector2( 0.0f, -70.0f ) );
				CreateSmallExplosionBranch( new Vector2( 0.0f, -70.0f ) );
				CreateCrashEmitter();

				Program.m_SoundManager.Play( (int)SoundManager.SFX.LargeExplosionSound );

				m_bDead = true;

				if( m_SmokeTrailId != -1 )
					Program.m_ParticleManager.Delete( m_SmokeTrailId );
			}
		}
		
		/// <summary>
		/// Starts turned a quarter turn about Y, drifting left 0.07 units per update, with 5999
		/// health and a random sway phase in m_Roll of -1.5 to 1.5.
		/// </summary>
		public void StartTheli2()
		{
			m_Rotation.Y = (float)( Math.PI * 0.5f );
			m_Velocity = new Vector2( -0.07f, 0.0f );
			m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3.0f - 1.5f;
			m_Health = 5999;
			m_MaxHealth = 5999;
		}

		public void UpdateTheli2()
		{
			m_Position.X = m_Position.X + m_Velocity.X;
			m_Position.Y = m_Position.Y + m_Velocity.Y;

			UpdateTheli2Rotation();
			Theli2CheckDead();
		}

		private void UpdateTheli2Rotation()
		{
			// Sway amplitude scales with height above 0.9, capped at 1.0: at Y 1.4 the height is
			// 0.5, giving a Z tilt of at most 0.15 rad, and above Y 1.9 it is the full 0.3. m_Roll
			// advances 0.08335 per update, so one sway cycle takes about 75 updates.
			float height = m_Position.Y - 0.9f;

			if (m_bDying == false)
			{
				float clampHeight = Math.Min( 1.0f, height );
				float sinHeight = (float) Math.Sin( m_Roll ) * 0.3f * clampHeight;
				m_Roll += 0.08335f;

				m_Rotation.Z = sinHeight;
			}
			else
			{
				m_Rotation.Z = m_Rotation.Z + m_fDeathRotation;
			}

			// X tilt decays by 5% per update; while dying, any vertical speed over 0.02 is added
			// to it, and the result is clamped to plus or minus 0.47 rad.
			m_Rotation.X = m_Rotation.X * 0.95f;
			if (m_bDying == true && Math.Abs(m_Velocity.Y) > 0.02f )
				m_Rotation.X += m_Velocity.Y;

			if (m_Rotation.X > 0.47f)
				m_Rotation.X = 0.47f;
			if (m_Rotation.X < -0.47f)
				m_Rotation.X = -0.47f;
		}

		private bool Theli2TakeDamage(int damage, int ownerId)
		{
			// Hits are forwarded in full to the enemy at m_LinkId, so this body's own health never
			// changes here and it only flashes. m_LinkId has to index a valid enemy slot.
			Program.m_EnemyManager.m_Enemy[m_LinkId].TakeDamage( damage, ownerId );
			m_FlashModel = Actor.FLASH_ON;

			return true;
		}

		private void Theli2CheckDead()
		{
			// Leaving the band from Y 0.9 to 10.0 in either direction destroys it, with the
			// explosions placed 30 units left of centre.
			if (m_Position.Y < 0.9f
				|| m_Position.Y > 10.0f )
			{
				m_bDying = true;

				CreateSmallExplosion( new Vector2( -30.0f, 0.0f ) );
				CreateSmallExplosionBranch( new Vector2( -30.0f, -70.0f ) );
				CreateSmallExplosionBranch( new Vector2( -30.0f, -70.0f ) );
				CreateSmallExplosionBranch( new Vector2( -30.0f, -70.0f ) );
				CreateCrashEmitter();

				Program.m_SoundManager.Play( (int)SoundManager.SFX.LargeExplosionSound );

				m_bDead = true;
			}
		}
		
		public void StartJeepBossMissile()
		{
			// Starts riding a beam from the jeep boss: tilted a quarter turn about X, with 19
			// health so a single hit of 20 or more kills it, a turn rate of 0.04 to 0.08,
			// m_InvulnerableTime 3000 ms ahead and beam riding for the first 2000 ms.
			m_Rotation.Y = (float)(Math.PI / 2);
			m_Rotation.X = (float)( Math.PI / 2 );
			m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3.0f - 1.5f;
			m_Health = 19;
			m_MaxHealth = 19;
			m_TurnRate = 0.04f + (float)Program.m_App.m_Rand.NextDouble() * 0.04f;
			m_InvulnerableTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 3000;
			m_Status = MISSILE_WAITING;
			m_Velocity = Vector2.Zero;
			m_Velocity.Y = 0.2f;
			m_SmokeTrailId = CreateMissileTrail();
			m_NextFire = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;
			m_NextFire += 2000;

			// Moves the missile 0.5 nearer or farther in depth, chosen at random.
			if( Program.m_App.m_Rand.NextDouble() > 0.5 )
				m_ZDistance -= 0.5f;
			else
				m_ZDistance += 0.5f;

			// Launch offset from the jeep boss; its Y climbs by 0.1 per update to at most 5.0
			// while on the beam.
			m_TriggerPos = new Vector2( 2.9f, 2.0f );
		}

		public void UpdateJeepBossMissile()
		{
			m_Position.X = m_Position.X + m_Velocity.X;
			m_Position.Y = m_Position.Y + m_Velocity.Y;

			// Steering works in screen positions, aiming at whichever player is nearest on screen.
			Vector2 enemyPos = new Vector2( m_ScreenPos.X, m_ScreenPos.Y );
			Vector2 playerPos = Program.m_PlayerManager.FindNearestScreenPos( enemyPos );

			float ticks = (float) Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;
			switch( m_Status )
			{
				case MISSILE_WAITING:							// Firing missile with beam
					SetShake(0.2f, 3000);

					// While riding the beam the missile stays fixed to the jeep boss; with
					// none found it stays in state 1 without moving further.
					Enemy enemy = Program.m_EnemyManager.FindObjectByType( (int)Trigger.OBJ.JEEPBOSS );
					if( enemy != null )
					{
						if( m_NextFire > ticks )
						{
							// The offset's Y starts at 2.0 and gains 0.1 per update, reaching the
							// 5.0 cap after 30 updates; assigning m_Position every update
							// overrides the velocity step above.
							m_TriggerPos.Y += 0.1f;
							if( m_TriggerPos.Y >= 5.0f )
								m_TriggerPos.Y = 5.0f;
							m_Position = enemy.m_Position + m_TriggerPos;
						}
						else
							m_Status = MISSILE_WARMUP;
					}

					break;
				case MISSILE_WARMUP:							// Switching from beam to boost
					// This state lasts one update: it sets an upward velocity of 0.2, plays the
					// launch effects and opens a 2000 ms steering window in m_NextFire.
					m_Velocity.X = 0.0f;
					m_Velocity.Y = 0.2f;
					m_Status = MISSILE_LAUNCH;
					SetShake( 0.25f, 1000 );
					Program.m_SoundManager.Play( (int)SoundManager.SFX.MissileLaunchSound );
					CreateTextEmitterUp( App.TEXTID.WHOOSH_SMALL );
					m_NextFire = ticks + 2000;

					break;
				case MISSILE_LAUNCH:							// Flying free
					if( m_bDying == false )
					{
						// Steering lasts only until m_NextFire; after that the missile keeps its
						// last velocity. Each update moves velocity 1% of the way toward a vector
						// of length 0.4 pointing at the player, so (0, 0.2) aimed at (0.4, 0)
						// becomes (0.004, 0.198). Screen Y is negated to match world Y.
						if( m_NextFire > ticks )
						{
							Vector2 vectorToPlayer = playerPos - enemyPos;
							vectorToPlayer = Vector2.Normalize( vectorToPlayer );
							vectorToPlayer *= 0.4f;
							m_Velocity.X = MathHelper.Lerp( m_Velocity.X, vectorToPlayer.X, 0.01f);
							m_Velocity.Y = MathHelper.Lerp( m_Velocity.Y, -vectorToPlayer.Y, 0.01f);

							float targetRadians = (float)Math.Atan2( m_Velocity.X, m_Velocity.Y );
							// The nose angle eases toward the heading of the velocity, offset by a
							// quarter turn, at m_TurnRate per update.
							m_Rotation.X = Maths.Fn.Clerp( m_Rotation.X, targetRadians + (float)(Math.PI/2), m_TurnRate );
						}

						// Random jitter of up to 0.025 on each axis is added while alive.
						m_Position.X += ((float)(Program.m_App.m_Rand.NextDouble() * 0.05f) - 0.025f);
						m_Position.Y += ((float)(Program.m_App.m_Rand.NextDouble() * 0.05f) - 0.025f);
					}

					JeepBossMissileUpdateRotation();
					
					break;
			}
			
			JeepBossMissileCheckDead();
		}

		private void JeepBossMissileUpdateRotation()
		{
			if (m_bDying == false)
				m_Rotation.Z = m_Rotation.Z + 0.1f;
			else
			{
				m_Rotation.Z = m_Rotation.Z + m_fDeathRotation;
				m_Rotation.X = m_Rotation.X + (m_fDeathRotation * 2);
			}
		}
		
		private bool JeepBossMissileTakeDamage( int damage, int ownerId )
		{
			m_Health = m_Health - damage;
			// Dying missiles get a fixed leftward speed of 0.07 and a downward speed of 0.025 to
			// 0.065, and the killer earns 100 times the difficulty multiplier. Unlike the spinning
			// projectile, there is no deflection step.
			if (m_Health < 0 && m_bDying == false )
			{
				SetDying();
				m_Velocity.X = -0.07f;
				m_Velocity.Y = -0.025f - ((float)Program.m_App.m_Rand.NextDouble() * 0.04f);

				m_DeathSmokeId      = CreateDeathSmoke();
				m_DeathSparksId     = CreateDeathSparks( Vector2.Zero );
				CreateBoomEmitter( new Vector2( 0.0f, -60.0f ) );

				Program.m_SoundManager.Play( (int)SoundManager.SFX.ExplodeSound );

				m_bDiving = true;

				if( ownerId != -1 && Program.m_PlayerManager.m_Player[ ownerId ].m_Id != -1 )
					Program.m_PlayerManager.m_Player[ ownerId ].m_ScoreTally += ( 100 * Program.m_App.DifficultyScoreMultiplier() );

				m_fDeathRotation = Program.m_App.m_Rand.Next( -100, 100 ) * 0.001f;
			}

			m_FlashModel = Actor.FLASH_ON;

			return true;
		}

		private void JeepBossMissileCheckDead()
		{
			// Destroyed on leaving the band from Y 0 to 20, whether it was shot down and falling
			// or has flown off the top.
			if (m_Position.Y < 0 || m_Position.Y > 20.0f )
			{
				m_bDying = true;

				CreateSmallExplosion( new Vector2( 0.0f, 0.0f ) );
				CreateSmallExplosionBranch( new Vector2( 0.0f, -70.0f ) );
				CreateSmallExplosionBranch( new Vector2( 0.0f, -70.0f ) );
				CreateSmallExplosionBranch( new Vector2( 0.0f, -70.0f ) );
				CreateCrashEmitter();

				Program.m_SoundManager.Play( (int)SoundManager.SFX.LargeExplosionSound );

				m_bDead = true;

				if( m_SmokeTrailId != -1 )
					Program.m_ParticleManager.Delete( m_SmokeTrailId );
			}
		}

		/// <summary>
		/// Starts motionless, tilted an eighth turn about X, with 4999 health, a turn rate of 0.04
		/// to 0.08 and m_InvulnerableTime 1000 ms ahead. It stays in MISSILE_WAITING until a player
		/// passes it.
		/// </summary>
		public void StartSamMissile()
		{
			m_Rotation.Y = (float)( -Math.PI / 2.0 );
			m_Rotation.X = (float)(Math.PI / 4.0);
			m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3.0f - 1.5f;
			m_Health = 4999;
			m_MaxHealth = 4999;
			m_TurnRate = 0.04f + (float)Program.m_App.m_Rand.NextDouble() * 0.04f;
			m_InvulnerableTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 1000;
			m_Status = MISSILE_WAITING;
			m_Velocity = Vector2.Zero;
			m_SmokeTrailId = CreateMissileTrail();
		}
		
		public void UpdateSamMissile()
		{
			m_Position.X = m_Position.X + m_Velocity.X;
			m_Position.Y = m_Position.Y + m_Velocity.Y;

			Vector2 enemyPos = new Vector2( m_ScreenPos.X, m_ScreenPos.Y );
			Vector2 playerPos = Program.m_PlayerManager.FindNearestScreenPos( enemyPos );

			switch( m_Status )
			{
				case MISSILE_WAITING:						// Entering screen
					{
						// Waiting and warmup both scroll the missile with the ground at
						// m_ScrollSpeed. Once the nearest player is right of the missile on
						// screen, launch is scheduled 0 to 2000 ms later.
						m_Position.X -= Program.m_App.m_ScrollSpeed;

						playerPos = Program.m_PlayerManager.FindNearestScreenPos( enemyPos );
						if ( playerPos.X > m_ScreenPos.X )
						{
							m_Status = MISSILE_WARMUP;
							m_NextFire = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;
							m_NextFire += (float) (Program.m_App.m_Rand.NextDouble() * 2000);
						}
					}
					break;
				case MISSILE_WARMUP:						// Firing
					{
						m_Position.X -= Program.m_App.m_ScrollSpeed;
						if( m_NextFire < (float) Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds )
						{
							// On launch it jumps to a velocity of (0.5, 0.5) and then steers
							// toward the player with no time limit, unlike the jeep boss missile.
							m_Velocity.X = 0.5f;
							m_Velocity.Y = 0.5f;
							m_Status = MISSILE_LAUNCH;
							SetShake( 0.25f, 1000 );
							Program.m_SoundManager.Play( (int)SoundManager.SFX.MissileLaunchSound );
							CreateTextEmitterUp( App.TEXTID.WHOOSH_SMALL );
						}
					}
					break;
				case MISSILE_LAUNCH:						// Boost
					if( m_bDying == false )
					{
						Vector2 vectorToPlayer = playerPos - enemyPos;
						vectorToPlayer = Vector2.Normalize( vectorToPlayer );
						vectorToPlayer *= 0.4f;
						m_Velocity.X = MathHelper.Lerp( m_Velocity.X, vectorToPlayer.X, 0.01f );
						m_Velocity.Y = MathHelper.Lerp( m_Velocity.Y, -vectorToPlayer.Y, 0.01f );
					}

					SamMissileUpdateRotation();
					
					break;
			}
			
			SamMissileCheckDead();
		}

		private void SamMissileUpdateRotation()
		{
			if (m_bDying == false)
				m_Rotation.Z = m_Rotation.Z + 0.1f;
			else
			{
				m_Rotation.Z = m_Rotation.Z + m_fDeathRotation;
				m_Rotation.X = m_Rotation.X + (m_fDeathRotation * 2);
			}
		}
		
		private bool SamMissileTakeDamage( int damage, int ownerId )
		{
			m_Health = m_Health - damage;
			// The score on a kill is 500 times the difficulty multiplier; the rest matches the
			// jeep boss missile.
			if (m_Health < 0 && m_bDying == false )
			{
				SetDying();
				m_Velocity.X = -0.07f;
				m_Velocity.Y = -0.025f - ((float)Program.m_App.m_Rand.NextDouble() * 0.04f);

				m_DeathSmokeId      = CreateDeathSmoke();
				m_DeathSparksId     = CreateDeathSparks( Vector2.Zero );
				CreateBoomEmitter( new Vector2( 0.0f, -60.0f ) );

				Program.m_SoundManager.Play( (int)SoundManager.SFX.ExplodeSound );

				m_bDiving = true;

				if( ownerId != -1 && Program.m_PlayerManager.m_Player[ ownerId ].m_Id != -1 )
					Program.m_PlayerManager.m_Player[ ownerId ].m_ScoreTally += ( 500 * Program.m_App.DifficultyScoreMultiplier() );

				m_fDeathRotation = Program.m_App.m_Rand.Next( -100, 100 ) * 0.001f;
			}

			m_FlashModel = Actor.FLASH_ON;

			return true;
		}

		private void SamMissileCheckDead()
		{
			if (m_Position.Y < 0 || m_Position.Y > 20.0f )
			{
				m_bDying = true;

				CreateSmallExplosion( new Vector2( 0.0f, 0.0f ) );
				CreateSmallExplosionBranch( new Vector2( 0.0f, -70.0f ) );
				CreateSmallExplosionBranch( new Vector2( 0.0f, -70.0f ) );
				CreateSmallExplosionBranch( new Vector2( 0.0f, -70.0f ) );
				CreateCrashEmitter();

				Program.m_SoundManager.Play( (int)SoundManager.SFX.LargeExplosionSound );

				m_bDead = true;

				if( m_SmokeTrailId != -1 )
					Program.m_ParticleManager.Delete( m_SmokeTrailId );
			}
		}
		
		public void StartBomb()
		{
			// Placed at Y 1.1 with an X velocity equal to the scroll speed. UpdateBomb subtracts X
			// velocity, so the bomb drifts left with the ground until a player hooks it; m_LinkId
			// -1 means unhooked.
			m_Position.Y = 1.1f;
			m_Rotation.Y = (float)(Math.PI * 0.5f);
			m_Velocity.X = Program.m_App.m_ScrollSpeed;
			m_Velocity.Y = 0;
			m_Health = 4999;
			m_SubStatus = BOMB_LIFTING;
			m_LinkId = -1;
			m_LineStart = Vector2.Zero;
			m_LineEnd = Vector2.Zero;
		}

		public void UpdateBomb()
		{
			m_Position.X = m_Position.X - m_Velocity.X;
			m_Position.Y = m_Position.Y + m_Velocity.Y;

			if( m_bDying == false )
			{
				// While hooked, the bomb swings below the player like a pendulum. Player X
				// movement of more than 0.02 since the last update pushes m_Accel.X by BOMB_ACCEL,
				// and m_Accel.X is shifted by BOMB_REST depending on which side of BOMB_REST the
				// swing angle lies.
				if( m_LinkId != -1 )
				{
					m_Velocity.X = 0.0f;
					m_Velocity.Y = 0.0f;

					Vector2 playerPos = Program.m_PlayerManager.m_Player[ m_LinkId ].m_Position;

					if( playerPos.X > ( m_PrevPosition.X + 0.02f ) )
						m_Accel.X += BOMB_ACCEL;
					if( playerPos.X < ( m_PrevPosition.X - 0.02f ) )
						m_Accel.X -= BOMB_ACCEL;
					m_PrevPosition = playerPos;

					m_Rotation.X += m_Accel.X;
					if( m_Rotation.X > BOMB_REST )
						m_Accel.X -= BOMB_REST;
					if( m_Rotation.X < BOMB_REST )
						m_Accel.X += BOMB_REST;

					// The rope direction is straight down, rotated by -m_Rotation.X. At zero swing
					// it is (0, -1), so the target is the player position plus twice that vector
					// minus 0.3 in Y, which is 2.3 below the player. The bomb closes 25% of the
					// gap each update.
					Vector2 vector2d = new Vector2( 0.0f, -1.0f );
					Matrix rotMat = Matrix.CreateFromYawPitchRoll( 0.0f, 0.0f, -m_Rotation.X );
					vector2d = Vector2.Transform( vector2d, rotMat );
					m_LineEnd.X = ( vector2d.X + playerPos.X ) * 1.0f;
					m_LineEnd.Y = vector2d.Y + playerPos.Y;
					m_LineStart.X = playerPos.X;
					m_LineStart.Y = playerPos.Y - 0.4f;

					Vector2 targetPos = m_LineEnd;
					targetPos.X -= ( 0 - vector2d.X );
					targetPos.Y -= ( (0.3f) - vector2d.Y );
					targetPos.X = MathHelper.Lerp( m_Position.X, targetPos.X, 0.25f );
					targetPos.Y = MathHelper.Lerp( m_Position.Y, targetPos.Y, 0.25f );
					m_Position = targetPos;
					// The drawn rope runs from 0.4 below the player to the bomb, projected to the
					// screen at the bomb's depth.
					m_LineEnd = m_Position;

					Vector3 pos3d = new Vector3( m_LineStart.X, m_LineStart.Y, m_ZDistance );
					Vector3 pos2d = Program.m_CameraManager3D.WorldToScreen( pos3d );
					Vector2 startPos = new Vector2( pos2d.X, pos2d.Y );

					Vector3 pos3dEnd = new Vector3( m_LineEnd.X, m_LineEnd.Y, m_ZDistance );
					Vector3 pos2dEnd = Program.m_CameraManager3D.WorldToScreen( pos3dEnd );
					Vector2 endPos = new Vector2( pos2dEnd.X, pos2dEnd.Y );

					Program.m_App.DrawLine( startPos, endPos, Color.Black, 2.0f );

					// The bomb counts as lifted only after rising above Y 2.0, and that arms
					// BombCheckDead.
					if( m_Position.Y > 2.0f )
						m_SubStatus = BOMB_LIFTED;
				}
				else
				{
					m_Velocity.Y = 0.0f;

					// The search point is 0.5 right of and 1.0 above the bomb, and it is passed to
					// NearPos together with 4.0.
					Vector2 linkPos = m_Position;
					linkPos.X += 0.5f;
					linkPos.Y -= 1.0f;

					m_LinkId = Program.m_PlayerManager.NearPos( linkPos + new Vector2( 0.0f, 2.0f ), 4.0f );
					if( m_LinkId != -1 )
					{
						// A player already carrying a bomb is not hooked, so this bomb drifts on with the ground.
						if( Program.m_PlayerManager.m_Player[ m_LinkId ].m_BombId == -1 )
						{
							Program.m_PlayerManager.SetBombAttached( m_Id, m_LinkId );
							Program.m_SoundManager.Play( (int)SoundManager.SFX.PickupBombSound  );
						}
						else
							m_LinkId = -1;
					}
				}
			}
			else
			{
				// Dive as balloon popped
				m_Velocity.Y -= 0.002f;

				// After a fatal hit the bomb falls along its tilted downward direction at 0.1 per
				// update, so the swing angle at release decides where it lands.
				Vector2 vecMove = new Vector2( 0.0f, -1.0f );
				Matrix rotMat = Matrix.CreateFromYawPitchRoll( 0.0f, 0.0f, -m_Rotation.X );
				vecMove = Vector2.Transform( vecMove, rotMat );
				m_Velocity = vecMove * 0.1f;
			}

			BombUpdateRotation();
			BombCheckDead();
		}

		private void BombUpdateRotation()
		{
			// X swing decays by 2% per update; past 0.47 rad in either direction the pendulum
			// acceleration is also damped by 10%.
			if( m_bDying == false )
			{
				m_Rotation.X = m_Rotation.X * 0.98f;

				if (m_Rotation.X > 0.47f)
					m_Accel *= 0.9f;
				if (m_Rotation.X < -0.47f)
					m_Accel *= 0.9f;
			}
			else
				m_Rotation.X = m_Rotation.X * 0.98f;
		}
		
		private bool BombTakeDamage( int damage, int ownerId )
		{
			// Don't take power shot damage
			if( damage < 5000 )
				return true;
			if( m_bDying )
				return true;

			m_Health = m_Health - damage;
			if( m_Health < 0 )
				m_bDying = true;

			CreateTextEmitter( App.TEXTID.BOMBSAWAY );
			Program.m_SoundManager.Play( (int)SoundManager.SFX.Clang1Sound );
			Program.m_SoundManager.Play( (int)SoundManager.SFX.PickupPointsSound );

			if( ownerId != -1 && Program.m_PlayerManager.m_Player[ ownerId ].m_Id != -1 )
				Program.m_PlayerManager.m_Player[ ownerId ].m_ScoreTally += ( 1000 * Program.m_App.DifficultyScoreMultiplier() );

			return true;
		}

		private void BombCheckDead()
		{
			// Explodes only when lifted and back below Y 1.0, so a bomb that never rose past 2.0
			// does not detonate here. It clears the carrier's m_BombId so that player can hook
			// another bomb, calls DamageAll at its position with the carrier's id and then removes
			// itself from the enemy manager.
			if (m_Position.Y < 1.0f && m_SubStatus == BOMB_LIFTED)
			{
				m_bDying = true;

				CreateBombExplosion();

				Program.m_App.m_Bloom.StartCaughtFlyEffect();
				Program.m_SoundManager.Play( (int)SoundManager.SFX.GroundExplodeSound );

				m_bDead = true;

				if( m_SmokeTrailId != -1 )
					Program.m_ParticleManager.Delete( m_SmokeTrailId );

				if( m_LinkId != -1 && Program.m_PlayerManager.m_Player[ m_LinkId ].m_Id != -1 )
					Program.m_PlayerManager.m_Player[ m_LinkId ].m_BombId = -1;

				Program.m_EnemyManager.DamageAll( m_Position, 2500.0f, 10000, m_LinkId );
				Program.m_EnemyManager.Delete( m_Id );
			}
		}
	}
}
