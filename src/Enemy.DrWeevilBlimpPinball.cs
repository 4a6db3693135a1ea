/*
 * Runs per-frame behaviour for several enemy kinds: a boss with a phased state machine, a blimp,
 * homing missiles, a ground generator, a ball that bounces around the screen, and the setup for a
 * second boss. Start methods set health, velocity and random roll. Update methods move by
 * velocity, then update rotation and check for death. TakeDamage methods lower health, flash the
 * model and credit score to the owning player. The boss and its missiles share the enemy manager's
 * m_WMissiles and m_WMissilesDown counters: the boss reads them to decide when to leave and resets
 * them when it goes. Several boss phases wait until a speech conversation's ended flag is set
 * before moving on.
 */
namespace AppNamespace
{
	using System;
	using System.IO;
	using System.IO.IsolatedStorage;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Media;

public partial class Enemy : Actor
{
	/// <summary>
	/// Moves by velocity, then runs the phase switch only while not dying. Phases go start,
	/// entrance, bobbing with gunfire, missiles, leave, end. Rotation and the death check run
	/// afterwards on every frame that does not return early.
	/// </summary>
	public void UpdateDrWeevil()
	{
		m_Position.X += m_Velocity.X;
		m_Position.Y += m_Velocity.Y;
		
		// Game time in milliseconds, compared against m_NextFire deadlines.
		float ctime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;
		
		if (!m_bDying)
		{
		    switch (m_Status)
		    {
		         // Lasts one frame. The looped engine sound handle is kept in m_EnemySound so the
		         // end phase can stop it.
		         case WEEVIL_L1_START:
		         {
		         	MediaPlayer.Play(Program.m_App.m_MountainMusic);
		         	m_EnemySound = Program.m_SoundManager.PlayLooped((int)SoundManager.SFX.JeepSound);
		         	m_Status = WEEVIL_L1_ENTRANCE;
		         	break;
		         }
		         case WEEVIL_L1_ENTRANCE:
		         {
		         	// The boss drifts in with its starting velocity until its screen X drops below
		         	// 1050, then halts horizontally. The ended flag keeps a finished conversation
		         	// from being started again.
		         	if (m_ScreenPos.X < 1050)
		         	{
		         		m_Velocity.X = 0;
		         		if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L1_Weevil_Enter])
		         		{
		         			Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L1_Weevil_Enter);
		         		}
		         		m_Status = WEEVIL_L1_MOVE_VERT;
		         	}
		         	break;
		         }
		         case WEEVIL_L1_MOVE_VERT:
		         {
		         	// Vertical velocity follows a sine with amplitude 0.05 and a phase step of
		         	// 0.08 per frame, wrapped at 2π, so one bob takes about 79 frames.
		         	m_Velocity.Y = ((float)Math.Sin(m_SinMotion) * 0.05f);
		         
					m_SinMotion += 0.08f;
					if (m_SinMotion > MathHelper.TwoPi)
					{
						m_SinMotion = 0.0f;
					}
					
					// Below 30 health the boss switches to the missile phase with 999 health, and
					// DrWeevilTakeDamage refuses damage from then on. Clearing bullets removes any
					// still in flight at the switch.
					if (m_Health < 30)
					{
						m_Health = 999;
						m_Status = WEEVIL_L1_MISSILES;
						m_Velocity.Y = 0;
						Program.m_BulletManager.DeleteAll();
					}
					else
					{
						// Fires only after the entrance conversation has ended, at most once per
						// 150 ms.
						if (m_NextFire < ctime && Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L1_Weevil_Enter])
						{
							// The bullet heads along (-1, 0) rotated by m_Rotation.X about Z and
							// scaled to 0.6, so a level boss fires (-0.6, 0). It spawns offset by
							// (-200, +100) from the boss's screen position.
							Matrix mm = Matrix.CreateFromYawPitchRoll(0, 0, m_Rotation.X);
							Vector2 bvel = new Vector2(-1, 0);
							bvel = Vector2.Transform(bvel, mm);
							
							Vector2 bpos = new Vector2(m_ScreenPos.X - 200.0f, m_ScreenPos.Y+100);
							bvel.X *= 0.6f;
							bvel.Y *= 0.6f;
							Program.m_BulletManager.Create((int)Trigger.OBJ.DRWEEVIL, Program.m_App.m_Bullet2Texture, bpos, bvel, -1);
							
							m_NextFire = ctime+150;
							Program.m_SoundManager.Play((int)SoundManager.SFX.BulletSound);
							Program.m_BulletManager.CreateZapEmitter(bpos);
						}
					}
					
		         	break;
		         }
		         case WEEVIL_L1_MISSILES:
		         {
		         	// Until the missiles conversation has ended, each frame starts it and returns
		         	// early, which also skips rotation and the death check.
		         	if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L1_Weevil_Missiles])
		         	{
		         		Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L1_Weevil_Missiles);
		         		return;
		         	}
		         	else if (Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L1_Weevil_Missiles] && m_ShieldId == -1)
		         	{
		         		// Runs once, while m_ShieldId is still -1. It places the shield on the
		         		// boss and schedules the first missile 3 s later.
		         		m_ShieldId = Program.m_EnemyManager.Create((int)Trigger.OBJ.WEEVILSHIELD, -1, Vector2.Zero, -1, -1);
		         		Program.m_EnemyManager.m_Enemy[m_ShieldId].m_Position = m_Position;
		         		m_NextFire = ctime+3000.0f;
		         		CreateShieldStarEmitter();
		         		Program.m_SoundManager.Play((int)SoundManager.SFX.LaserSound);
		         	}
		         	
		         	// Missiles launch one per timer expiry until NUM_MISSILES are out. Each later
		         	// missile comes sooner: the delay shrinks by m_WMissiles times 200 ms.
		         	if (m_NextFire < ctime && !m_AllMissilesOut)
		         	{
		         		if (Program.m_EnemyManager.m_WMissiles < NUM_MISSILES)
		         		{
			         		Vector2 spawnPos = Vector2.Zero;
			         		spawnPos.X = m_ScreenPos.X;
			         		spawnPos.Y = m_ScreenPos.Y;
			         		int missileId = Program.m_EnemyManager.Create((int)Trigger.OBJ.WMISSILE, -1, spawnPos, -1, -1);
			         		
			         		
							
			         		// Replaces the screen-based spawn position given to Create with the
			         		// boss's world position offset by (-1, -1).
			         		Program.m_EnemyManager.m_Enemy[missileId].m_Position = m_Position + new Vector2(-1, -1);
							CreateWhooshEmitter();
							// Missile n, counting from zero, has its ZDistance reduced by n × 0.5.
							// The third missile, for example, loses 1.0.
							Program.m_EnemyManager.m_Enemy[missileId].m_ZDistance -= (Program.m_EnemyManager.m_WMissiles*0.5f);
		         			// Traced: after missile 0 the next launch waits 3000 ms, after missile
		         			// 1 it waits 2800 ms, and after missile 2 it waits 2600 ms.
		         			m_NextFire = ctime+3000.0f-(Program.m_EnemyManager.m_WMissiles*200.0f);
		         			Program.m_EnemyManager.m_WMissiles++;
		         		}
		         		
		         		// Tested after the increment, so the flag is set on the same frame the
		         		// last missile launches.
		         		if (Program.m_EnemyManager.m_WMissiles == NUM_MISSILES)
		         		{
		         			m_AllMissilesOut = true;
		         		}
		         	}
		         	
		         	// The boss moves on only once m_WMissilesDown reaches NUM_MISSILES.
		         	if (Program.m_EnemyManager.m_WMissilesDown >= NUM_MISSILES)
		         	{
		         		m_Status = WEEVIL_L1_LEAVE;
		         	}
		         	break;
		         }
		         case WEEVIL_L1_LEAVE: //stage 3: destroy all the weevils, weevil flies offscreen
		         {
		         	if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L1_Weevil_Leave])
		         	{
		         		Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L1_Weevil_Leave);
		         	}
		         	else
		         	{
			         	// After the leave conversation the shield is removed and the boss heads
			         	// right at 0.1 per frame. The shared missile counters go back to zero.
			         	if (m_ShieldId != -1)
			         	{
			         		Program.m_EnemyManager.Delete(m_ShieldId);
			         	}
		         		m_Velocity.X = 0.1f;
		         		m_Status = WEEVIL_L1_END;
		         		Program.m_EnemyManager.m_WMissiles = 0;
		         		Program.m_EnemyManager.m_WMissilesDown = 0;
		         		Program.m_SoundManager.Play((int)SoundManager.SFX.EngineStartSound);
		         	}
		         	break;
		         }
		         case WEEVIL_L1_END:
		         {
		         	// Past screen X 1500 it stops the looped sound from the start phase, awards
		         	// 75000, ends the level and deletes itself.
		         	if (m_ScreenPos.X > 1500)
		         	{
		         		m_EnemySound.Stop();
		         		Program.m_PlayerManager.AddScore(75000);
		         		Program.m_App.SetLevelEnd();
		         		Program.m_EnemyManager.Delete(m_Id);
		         	}
		         	
		         	break;
		         }
		         case WEEVIL_FRONTEND:
		         {
		         	// In this phase the boss holds still horizontally.
		         	m_Velocity.X = 0f;
		         	break;
		         }
		    }
		}
         	
		UpdateWeevilRotation();
		DrWeevilCheckDead();
	}
	
	
	/// <summary>
	/// Roll is a sine of m_Roll scaled by 0.3 and by height above 0.9, capped at 1. At Y = 1.4 the
	/// factor is 0.5, so the roll peaks at 0.15. Pitch decays 5% per frame, gains vertical velocity
	/// only when its magnitude exceeds 0.02, and is clamped to ±0.47.
	/// </summary>
	private void UpdateWeevilRotation()
	{
		//lets bank and roll
		float height = m_Position.Y - 0.9f;

		
		if (!m_bDying)
		{
			float heightFactor = Math.Min(1, height);
			
			float roll = (float)Math.Sin(m_Roll)*0.3f*heightFactor;
			m_Roll += 0.08335f;
			
			m_Rotation.Z = roll;
		}
		else
		{
			m_Rotation.Z += m_fDeathRotation;
		}
		
		m_Rotation.X *= 0.95f;
		if (!m_bDying)
		{
			if (Math.Abs(m_Velocity.Y) > 0.02f)
			{
				m_Rotation.X += m_Velocity.Y;
			}
		}
		else
		{
			if (Math.Abs(m_Velocity.Y) > 0.02f)
			{
				m_Rotation.X += m_Velocity.Y;
			}
		}
		

		if (m_Rotation.X > 0.47f) m_Rotation.X = 0.47f;
		if (m_Rotation.X < -0.47f) m_Rotation.X = -0.47f;
	}
	
	private bool DrWeevilTakeDamage(int damage, int ownerId)
	{
		// Any status numerically at or above WEEVIL_L1_MISSILES takes no damage and reports false.
		// Health is never checked for death here: dropping below 30 is what advances the phase.
		if (m_Status >= WEEVIL_L1_MISSILES) return false;
		m_Health -= damage;


		m_FlashModel = Actor.FLASH_ON;
		if (ownerId != -1 && Program.m_PlayerManager.m_Player[ownerId].m_Id != PlayerManager.NOT_IN_USE)
		{
			// Each accepted hit credits 100 × the difficulty multiplier, but only when the owner
			// index is set and that player slot is in use.
			Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += 100*Program.m_App.DifficultyScoreMultiplier();
		}

		return true;
	}
	
	private void DrWeevilCheckDead()
	{
		// Dies outside the Y band 0.9 to 10. Both dying and dead are set on the same frame.
		if (m_Position.Y < 0.9f || m_Position.Y > 10)
		{
			m_bDying = true;
			CreateSmallExplosion(new Vector2(-30, 0));
			CreateSmallExplosionBranch(new Vector2(-30, -70));
			CreateSmallExplosionBranch(new Vector2(-30, -70));
			CreateSmallExplosionBranch(new Vector2(-30, -70));
			CreateCrashEmitter();
			Program.m_SoundManager.Play((int)SoundManager.SFX.GroundExplodeSound);
			m_bDead = true;
		}

	}
	
	/// <summary>
	/// The blimp faces sideways, cruises at BLIMP_VELX and starts its roll phase at a random value
	/// in [-1.5, 1.5). With health 399 it falls once 400 damage has been taken. Its altitude is
	/// capped at 8.
	/// </summary>
	public void StartBlimp()
	{
		m_Rotation.Y = MathHelper.PiOver2;
		m_Velocity = new Vector2(BLIMP_VELX, 0);
		m_Roll = (float)Program.m_App.m_Rand.NextDouble()*3f-1.5f;
		m_Health = 400-1;
		m_MaxHealth = 400-1;
		
		if (m_Position.Y > 8)
		{
			m_Position.Y = 8;
		}
	}
	
	public void UpdateBlimp()
	{	

		m_Position.X += m_Velocity.X;
		m_Position.Y += m_Velocity.Y;
		
		UpdateBlimpRotation();

		BlimpCheckDead();
	}
	
	
	/// <summary>
	/// Matches the boss rotation, but rolls with a smaller step (0.03334 against 0.08335) and spins
	/// at a tenth of the death rate. While dying, pitch follows vertical velocity with no
	/// threshold.
	/// </summary>
	private void UpdateBlimpRotation()
	{
		//lets bank and roll
		float height = m_Position.Y - 0.9f;

		
		if (!m_bDying)
		{
			float heightFactor = Math.Min(1, height);
			
			float roll = (float)Math.Sin(m_Roll)*0.3f*heightFactor;
			m_Roll += 0.03334f;
			
			m_Rotation.Z = roll;
		}
		else
		{
			m_Rotation.Z += m_fDeathRotation*0.1f;
		}
		
		m_Rotation.X *= 0.95f;
		if (!m_bDying)
		{
			if (Math.Abs(m_Velocity.Y) > 0.02f)
			{
				m_Rotation.X += m_Velocity.Y;
			}
		}
		else
		{
			m_Rotation.X += m_Velocity.Y;
		}
		

		if (m_Rotation.X > 0.47f) m_Rotation.X = 0.47f;
		if (m_Rotation.X < -0.47f) m_Rotation.X = -0.47f;
	}
	
	private bool BlimpTakeDamage(int damage, int ownerId)
	{
		m_Health -= damage;

		// The !m_bDying guard makes the death effects and the 2000-point award happen once. The
		// blimp then dives left and down, and the smoke and sparks ids are stored.
		if (m_Health < 0 && !m_bDying)
		{
			this.SetDying();
			m_Velocity.X = -0.0175f;
			m_Velocity.Y = -0.025f;
			m_DeathSmokeId = CreateDeathSmokeLarge();
			m_DeathSparksId = CreateDeathSparks(new Vector2(-200, 0));
			CreateBoomEmitter(new Vector2(-350, -60));
			
			Program.m_SoundManager.Play((int)SoundManager.SFX.LargeExplosionSound);
			m_bDiving = true;
			
			if (ownerId != -1 && Program.m_PlayerManager.m_Player[ownerId].m_Id != PlayerManager.NOT_IN_USE)
			{
				Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += 2000*Program.m_App.DifficultyScoreMultiplier();
			}
			
			// Random.Next(-100, 100) yields -100 to 99, so the spin per frame lies between -0.1
			// and 0.099.
			m_fDeathRotation = Program.m_App.m_Rand.Next(-100, 100)*0.001f;
		}
		m_FlashModel = Actor.FLASH_ON;

		return true;
	}
	
	private void BlimpCheckDead()
	{
		// Crashes below Y 2, higher than the boss's 0.9. At -0.025 per frame the dive reaches that
		// height steadily.
		if (m_Position.Y < 2f || m_Position.Y > 10)
		{
			m_bDying = true;
			CreateCrashEmitter();
			CreateLargeExplosionBranches();
			CreateLargeExplosion(Vector2.Zero);
			Program.m_SoundManager.Play((int)SoundManager.SFX.GroundExplodeSound);
			m_bDead = true;
		}

	}
	
	
	public void StartWMissile()
	{
		m_Rotation.Y = MathHelper.PiOver2;
		// Starts with a random vertical velocity in [-0.05, 0.05) and a turn rate in [0.04, 0.08).
		// The invulnerability deadline is one second after spawn.
		m_Velocity = new Vector2(0, 0.1f*(float)Program.m_App.m_Rand.NextDouble()-0.05f);
		m_Roll = (float)Program.m_App.m_Rand.NextDouble()*3f-1.5f;
		m_Health = 59;
		m_MaxHealth = 59;
		m_SmokeTrailId = CreateMissileTrail();
		m_TurnRate = 0.04f + (float)Program.m_App.m_Rand.NextDouble()*0.04f;
		m_InvulnerableTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds+1000.0f;
		Program.m_SoundManager.Play((int)SoundManager.SFX.MissileSound);
	}
	
	
	public void UpdateWMissile()
	{	
		m_Position.X += m_Velocity.X;
		m_Position.Y += m_Velocity.Y;
		
		//seek
		Vector2 sp = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
		Vector2 gp = Program.m_PlayerManager.FindNearestScreenPos(sp);
		
		// Homes only while right of the nearest player's screen position. Once past it, the
		// missile keeps its last velocity. That condition also keeps svel.X positive, so Normalize
		// never sees a zero vector.
		if (!m_bDying && m_ScreenPos.X > gp.X)
		{
			Vector2 svel = gp - sp;
			svel = Vector2.Normalize(svel);
			svel *= WMISSILE_MAXVEL;

		
			// Eases 1% per frame toward the aim vector of length WMISSILE_MAXVEL. Y is negated
			// because the aim vector is in screen coordinates while the velocity is in world
			// coordinates.
			m_Velocity.X = MathHelper.Lerp(m_Velocity.X, svel.X, 0.01f);
			m_Velocity.Y = MathHelper.Lerp(m_Velocity.Y, -svel.Y, 0.01f);
		
			
			// The heading angle from Atan2(x, -y) plus π/2 is approached at m_TurnRate. Each axis
			// then jitters by up to ±0.025.
			float fr = (float)Math.Atan2(svel.X, -svel.Y);
			
			m_Rotation.X = Maths.Fn.Clerp(m_Rotation.X, fr+MathHelper.PiOver2, m_TurnRate);
			
			m_Position.X += ((float)Program.m_App.m_Rand.NextDouble()*0.05f - 0.025f);
			m_Position.Y += ((float)Program.m_App.m_Rand.NextDouble()*0.05f - 0.025f);
		}
		
		WMissileUpdateRotation();
		WMissileCheckDead();
	}
	
	
	private void WMissileUpdateRotation()
	{
		// A live missile spins 0.1 per frame about Z. A dying one tumbles on both axes at the
		// random death rate.
		if (!m_bDying)
		{
			m_Rotation.Z += 0.1f;
			
		}
		else
		{
			m_Rotation.Z += m_fDeathRotation;
			m_Rotation.X += m_fDeathRotation*2;
		}
	}
	
	private bool WMissileTakeDamage(int damage, int ownerId)
	{
		m_Health -= damage;

		// Health 59 means the missile falls after 60 damage. The owner earns 100 × the multiplier
		// once.
		if (m_Health < 0 && !m_bDying)
		{
			this.SetDying();
			
			m_Velocity.X = -0.07f;
			m_Velocity.Y = -0.025f - (float)Program.m_App.m_Rand.NextDouble()*0.04f;
			m_DeathSmokeId = CreateDeathSmoke();
			m_DeathSparksId = CreateDeathSparks(Vector2.Zero);
			CreateBoomEmitter(new Vector2(0, -60));
			Program.m_SoundManager.Play((int)SoundManager.SFX.LargeExplosionSound);
			m_bDiving = true;
			
			if (ownerId != -1 && Program.m_PlayerManager.m_Player[ownerId].m_Id != PlayerManager.NOT_IN_USE)
			{
				Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += 100*Program.m_App.DifficultyScoreMultiplier();
			}
			
			m_fDeathRotation = Program.m_App.m_Rand.Next(-100, 100)*0.001f;
		}
		m_FlashModel = Actor.FLASH_ON;

		return true;
	}
	
	private void WMissileCheckDead()
	{
		// Hitting Y below 0 explodes the missile and removes its smoke trail, if it has one.
		if (m_Position.Y < 0f)
		{
			m_bDying = true;
			CreateSmallExplosion(new Vector2(0, 0));
			CreateSmallExplosionBranch(new Vector2(0, -70));
			CreateSmallExplosionBranch(new Vector2(0, -70));
			CreateSmallExplosionBranch(new Vector2(0, -70));
			CreateCrashEmitter();
			Program.m_SoundManager.Play((int)SoundManager.SFX.GroundExplodeSound);
			m_bDead = true;
			
			if (m_SmokeTrailId != -1)
			{
				Program.m_ParticleManager.Delete(m_SmokeTrailId);
			}

		}

	}
	

	
	/// <summary>
	/// Sits at ground level with 2000 health, pushed back 3 in ZDistance. Its emitter id is kept in
	/// m_SmokeTrailId.
	/// </summary>
	public void StartWeevilGenerator()
	{
		m_Health = 2000;
		m_MaxHealth = 2000;	
		m_Position.Y = 0;
		m_ZDistance -= 3;
		m_Rotation.Y = -0.3f;
		m_SmokeTrailId = CreateGeneratorEmitter(new Vector2(80, -350));
	}

	private bool WeevilGeneratorTakeDamage(int damage, int ownerId)
	{
		m_Health -= damage;


		// Destruction credits 500 × the multiplier once. The generator gets no velocity change.
		if (m_Health < 0 && !m_bDying)
		{
			this.SetDying();
			CreateGeneratorExplosion();
			Program.m_SoundManager.Play((int)SoundManager.SFX.LargeExplosionSound);
			
			if (ownerId != -1 && Program.m_PlayerManager.m_Player[ownerId].m_Id != PlayerManager.NOT_IN_USE)
			{
				Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += 500*Program.m_App.DifficultyScoreMultiplier();
			}
			
		}
		
		m_FlashModel = Actor.FLASH_ON;

		return true;
	}
	

	public void StartPinball_Ball()
	{
		m_Rotation.Y = MathHelper.PiOver2;
		m_Velocity = new Vector2(PBALL_VEL, 0);
		m_Roll = (float)Program.m_App.m_Rand.NextDouble()*3f-1.5f;
		m_Health = 59;
		m_MaxHealth = 59;
		// m_NextFire = 0 marks the ball as inactive until m_bHold1 arms it.
		m_NumBursts = 0;
		m_bHold1 = false;
		Program.m_SoundManager.Play((int)SoundManager.SFX.PinballReadySound);
		m_NextFire = 0;
	}

	
	public void UpdatePinball_Ball()
	{	
		m_Position.X += m_Velocity.X;
		m_Position.Y += m_Velocity.Y;
		
		if (m_bHold1)
		{
			// m_bHold1 set elsewhere starts the ball's lifetime: it lives 10 s from
			// then. Until that happens m_NextFire stays 0 and the ball neither bounces nor dies.
			m_NextFire = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 10000.0f;
			m_bHold1 = false;
		}
		
		if (m_NextFire != 0)
		{
			// Each bounce re-aims the ball at a target and shows one of two text pops, chosen
			// 50/50, with a bell.
			if (CheckEdges())
			{
				PickTarget();
				if (Program.m_App.m_Rand.NextDouble() > 0.5)
				{
					CreateTextEmitter(App.TEXTID.TRRING);
				}
				else
				{
					CreateTextEmitter(App.TEXTID.BRRING);
				}
				Program.m_SoundManager.Play((int)SoundManager.SFX.PinballBellSound1);
			}
			
			
			
			CheckEnemyCollision();
			Pinball_BallCheckDead();
		}
	}
	
	
	private bool PickTarget()
	{
		// Skips unused slots, dying enemies, the listed types and anything with screen X outside 0
		// to 1000. Every remaining enemy overwrites the velocity, so the last one in slot order
		// wins. If none qualify, the bounced velocity stands.
		for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
		{
			if (Program.m_EnemyManager.m_Enemy[i].m_Id == PlayerManager.NOT_IN_USE) continue;
			if (Program.m_EnemyManager.m_Enemy[i].m_bDying) continue;
			
			
			int type = Program.m_EnemyManager.m_Enemy[i].m_Type;
			
			if (type == (int)Trigger.OBJ.JEEP || type == EnemyManager.TYPE.WOODMINE || 
				type == (int)Trigger.OBJ.BOMB || type == EnemyManager.TYPE.LANDTURRET || 
				type == EnemyManager.TYPE.GUNTOWER || type == EnemyManager.TYPE.JEEP2 || 
				type == EnemyManager.TYPE.BIKE1 || type == EnemyManager.TYPE.BIKE2)
			{
				continue;
			}
			
			if (type == (int)Trigger.OBJ.WEEVILGENERATOR || type == (int)Trigger.OBJ.DRWEEVIL2 ||
				type == EnemyManager.TYPE.FATBOMBER || type == EnemyManager.TYPE.BOMBER || 
				type == EnemyManager.TYPE.JET1 || type == EnemyManager.TYPE.JET2 || 
				type == EnemyManager.TYPE.JETTURRET ||
				type == (int)Trigger.OBJ.PINBALL || type == EnemyManager.TYPE.PYLON)
			{
				continue;
			}
			
			if (type == EnemyManager.TYPE.FRUIT)
			{
				continue;
			}
			
			//dont set our target super off screen, its kind of pointless
			if (Program.m_EnemyManager.m_Enemy[i].m_ScreenPos.X > 1000 || Program.m_EnemyManager.m_Enemy[i].m_ScreenPos.X < 0)
			{
				continue;
			}
			
				m_Velocity = Program.m_EnemyManager.m_Enemy[i].m_Position - m_Position;
				
				
				m_Velocity = Vector2.Normalize(m_Velocity);
				m_Velocity *= PBALL_VEL;
		}
		
		return false;
	}
	
	/// <summary>
	/// The right edge is at 1200, the bottom at 640, and the left and top at PBALL_SCREEN_SIZE. A
	/// component flips only when it points outward, so a ball still beyond the edge on the next
	/// frame is not turned back out. The method reports true if any component flipped.
	/// </summary>
	private bool CheckEdges()
	{
		bool hit = false;
		
		if (m_ScreenPos.X > (1200))
		{
			if (m_Velocity.X > 0)
			{
				m_Velocity.X = -m_Velocity.X;
				hit = true;
			}
		}
		
		if (m_ScreenPos.X < PBALL_SCREEN_SIZE)
		{
			if (m_Velocity.X < 0)
			{
				m_Velocity.X = -m_Velocity.X;
				hit = true;
			}
		}
		
		if (m_ScreenPos.Y > (640))
		{
			if (m_Velocity.Y < 0)
			{
				m_Velocity.Y = -m_Velocity.Y;
				hit = true;
			}
		}
		
		if (m_ScreenPos.Y < PBALL_SCREEN_SIZE)
		{
			if (m_Velocity.Y > 0)
			{
				m_Velocity.Y = -m_Velocity.Y;
				hit = true;
			}
		}
		
		return hit;
	}
	
	
	private void Pinball_BallCheckDead()
	{
		// Dies well off screen, beyond -100 to 1380 by -100 to 820, or once its 10 s lifetime has
		// passed. It deletes itself at once.
		if (m_ScreenPos.X < -100 || m_ScreenPos.X > 1380 || 
			m_ScreenPos.Y < -100 || m_ScreenPos.Y > 820 ||
			m_NextFire < (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds)
		{
			m_bDying = true;
			m_bDead = true;
			
			CreateSmallExplosion(new Vector2(-30, 0));
			CreateSmallExplosionBranch(new Vector2(-30, -70));
			CreateSmallExplosionBranch(new Vector2(-30, -70));
			CreateSmallExplosionBranch(new Vector2(-30, -70));
			CreateCrashEmitter();
			Program.m_SoundManager.Play((int)SoundManager.SFX.PinballEndSound);
			Program.m_EnemyManager.Delete(m_Id);

		}

	}


	public void StartDrWeevil2()
	{
		m_Rotation.Y = MathHelper.PiOver2;
		m_Velocity = new Vector2(DRWEEVIL2_VELX, 0);
		m_Roll = (float)Program.m_App.m_Rand.NextDouble()*3f-1.5f;
		m_Health = WEEVIL2_STAGE2_HEALTH;
		m_MaxHealth = WEEVIL2_STAGE2_HEALTH;
		// Health is set from WEEVIL2_STAGE2_HEALTH before scaling. The second boss starts at Y 5
		// with its shield created at its position.
		ScaleBossHealth();
		
		m_Position.Y = 5;

		m_ShieldId = Program.m_EnemyManager.Create((int)Trigger.OBJ.WEEVILSHIELD, -1, Vector2.Zero, -1, -1);
		Program.m_EnemyManager.m_Enemy[m_ShieldId].m_Position = m_Position;
		
		m_Status = WEEVIL_L2_START;
	}
}
}
