/*
 * Runs the per-frame behaviour of three boss enemies and of the beam shield that one of them
 * spawns. Each Update method moves the enemy by its velocity, reads game time in milliseconds, and
 * runs a switch on m_Status while the enemy is not dying. It then always calls that boss's
 * rotation and death-check helpers. Many states return early until a speech conversation has
 * ended, which holds the boss in that state. m_NextFire serves as a millisecond deadline and
 * m_bBulletDone as a one-shot flag, with a different use in each phase. Linked enemies such as the
 * shield, the generator, mud bombs and missiles are tracked as indices into the enemy manager's
 * array, where an m_Id of -1 means the slot is free.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using System.IO;

namespace AppNamespace
{
    public partial class Enemy : Actor
    {
	    public void UpdateDrWeevil2()
	    {
		    // Velocity is applied before the switch. The interpolating states zero it, so in those
		    // states only InterpMove changes the position.
		    m_Position.X += m_Velocity.X;
		    m_Position.Y += m_Velocity.Y;
    		
		    float CurrentTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;

		    // The shield is snapped onto the boss every frame. In the missile phase UpdateWeakspot
		    // then moves it to its offset beside the weakspot.
		    if (m_ShieldId != -1)
			    Program.m_EnemyManager.m_Enemy[m_ShieldId].m_Position = m_Position;

		    if (!m_bDying)
		    {
			    switch (m_Status)
			    {
			    case WEEVIL_L2_START:
				    MediaPlayer.Play(Program.m_App.m_MountainMusic); // Start own music
				    // The looped sound handle is kept so that LEAVE can stop it.
				    m_EnemySound = Program.m_SoundManager.PlayLooped((int)SoundManager.SFX.HeliSound);
				    m_Status = WEEVIL_L2_ENTRANCE;
				    break;
    				
			    case WEEVIL_L2_ENTRANCE:
				    // Unlike the other bosses, this state starts the entrance conversation and
				    // still advances in the same frame instead of waiting for it to end.
				    if (m_ScreenPos.X < 1050)
				    {
					    m_Velocity.X = 0;
					    if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L12_Weevil_Enter])
					    {					
						    Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L12_Weevil_Enter);
					    }
    					
					    m_Status = WEEVIL_L2_UP;
				    }
    				
				    // The weevil generator becomes the link whose health ends the corner loop in
				    // statuses 2 to 5. Scrolling also freezes once that enemy is on screen.
				    Enemy generator = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.WEEVILGENERATOR);
				    if (generator != null)
				    {
					    // The corner states index m_Enemy[m_LinkId], so they rely on this
					    // assignment having been made once the generator came within 1000 px.
					    if (generator.m_ScreenPos.X < 1000)
					    {
						    m_LinkId = generator.m_Id;
						    Program.m_App.m_ScrollSpeed = 0f;
						    Program.m_App.m_bScroll = false;
					    }
				    }
				    break;
    				
			    // The corner loop runs UP, LEFT, DOWN, RIGHT and back to UP. Arrival is tested
			    // before the link's health, so on the frame the boss reaches a corner the health
			    // check is deferred to the next state.
			    case WEEVIL_L2_UP:
				    m_Velocity = Vector2.Zero;
				    if (InterpMove(WEEVIL_TOPRIGHT))
				    {
					    m_Status = WEEVIL_L2_LEFT;
					    return;
				    }
				    else if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_Health < 0)
				    {
					    m_Status = WEEVIL_L2_RETURN;
					    m_Velocity.Y = 0;
					    Program.m_BulletManager.DeleteAll();
					    return;
				    }
    				
				    // Only one bullet is fired per lap, because m_bBulletDone is cleared only on
				    // reaching the bottom-right corner. The shot spawns 200 px left of and 100 px
				    // below the boss on screen and travels left.
				    if (m_NextFire < CurrentTime && !m_bBulletDone)
				    {
					    if (m_ScreenPos.Y < 360) // Target must be higher than weevil
					    {
						    Vector2 vel = new Vector2(-0.4f, 0);
						    Vector2 pos = new Vector2(m_ScreenPos.X-200.0f, m_ScreenPos.Y+100);
						    Program.m_BulletManager.Create((int)Trigger.OBJ.DRWEEVIL, Program.m_App.m_Bullet2Texture, pos, vel, -1);
						    Program.m_SoundManager.Play((int)SoundManager.SFX.MudBombSound);
						    Program.m_BulletManager.CreateZapEmitter(pos);
						    m_bBulletDone = true;
					    }
				    }
    				
				    break;
			    case WEEVIL_L2_LEFT:
				    m_Velocity = Vector2.Zero;
				    if (InterpMove(WEEVIL_TOPLEFT))
				    {
					    m_Status = WEEVIL_L2_DOWN;
					    return;
				    }
				    else if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_Health < 0)
				    {
					    m_Status = WEEVIL_L2_RETURN;
					    m_Velocity.Y = 0;
					    Program.m_BulletManager.DeleteAll();
					    return;
				    }
				    break;
			    case WEEVIL_L2_DOWN:
				    m_Velocity = Vector2.Zero;
				    if (InterpMove(WEEVIL_BOTTOMLEFT))
				    {					
					    m_Status = WEEVIL_L2_RIGHT;
					    return;
				    }
				    else if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_Health < 0)
				    {
					    m_Status = WEEVIL_L2_RETURN;
					    m_Velocity.Y = 0;
					    Program.m_BulletManager.DeleteAll();
					    return;
				    }
				    break;
    				
			    case WEEVIL_L2_RIGHT:
				    m_Velocity = Vector2.Zero;
				    if (InterpMove(WEEVIL_BOTTOMRIGHT))
				    {					
					    m_Status = WEEVIL_L2_UP;
					    m_bBulletDone = false;
					    return;
				    }
				    else if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_Health < 0)
				    {
					    m_Status = WEEVIL_L2_RETURN;
					    m_Velocity.Y = 0;
					    Program.m_BulletManager.DeleteAll();
					    return;
				    }
				    break;
			    // The boss glides to the middle right and, once there, removes the generator if
			    // its slot is still in use and removes any shield. It arms the timer with
			    // BEAM_OFF_TIME so the missile phase opens unshielded, and it resumes scrolling.
			    case WEEVIL_L2_RETURN:
				    m_Velocity = Vector2.Zero;
				    if (InterpMove(WEEVIL_MIDRIGHT))
				    {
					    if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_Id != -1)
						    Program.m_EnemyManager.Delete(m_LinkId);
					    
					    if (m_ShieldId != -1)
					    {
						    Program.m_EnemyManager.Delete(m_ShieldId);
						    m_ShieldId = -1;
					    }
					    m_NextFire = CurrentTime + BEAM_OFF_TIME;
					    m_bBulletDone = false;
					    m_Status = WEEVIL_L2_MISSILES;
					    m_SubStatus = WEEVIL2_GO_UP;
					    Program.m_App.m_bScroll = true;
				    }
				    break;
			    case WEEVIL_L2_MISSILES:
				    // While the conversation runs, the timer keeps counting in real time. If
				    // m_NextFire passes during the talk, the shield toggles on the first frame
				    // afterwards.
				    if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L12_Weevil_Missiles])
				    {					
					    Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L12_Weevil_Missiles);
					    return;
				    }

				    UpdateWeakspot();
				    
				    // The boss moves between the top-right and bottom-right points, switching
				    // target each time InterpMove reports arrival.
				    if (m_SubStatus == WEEVIL2_GO_UP)
				    {
					    if (InterpMove(WEEVIL_TOPRIGHT))
						    m_SubStatus = WEEVIL2_GO_DOWN;
				    }
				    else
				    {
					    if (InterpMove(WEEVIL_BOTTOMRIGHT))
						    m_SubStatus = WEEVIL2_GO_UP;						
				    }
				    
				    // The shield toggles on a timer. It stays present for BEAM_ON_TIME and absent
				    // for BEAM_OFF_TIME, and each removal re-arms the one-shot beam sound.
				    if (m_NextFire < CurrentTime)
				    {
					    if (m_ShieldId == -1)
					    {
						    m_ShieldId = Program.m_EnemyManager.Create((int)Trigger.OBJ.WEEVILBEAM, -1, Vector2.Zero, -1, -1);
						    Program.m_EnemyManager.m_Enemy[m_ShieldId].m_Position = m_Position;
						    m_NextFire = CurrentTime + BEAM_ON_TIME;
					    }
					    else
					    {
						    Program.m_EnemyManager.Delete(m_ShieldId);
						    m_ShieldId = -1;
						    m_NextFire = CurrentTime + BEAM_OFF_TIME;
						    m_bBulletDone = false;
					    }
				    }
    				
				    if (m_ShieldId == -1)
				    {
					    // The shake grows from 0 to 1 across the unshielded interval. Example:
					    // with half of BEAM_OFF_TIME left, shake is 0.5 times 0.25.
					    float shake = 1.0f-((m_NextFire-CurrentTime)/BEAM_OFF_TIME);
					    SetShake(shake*0.25f, 100);
					    if (!m_bBulletDone)
					    {
						    // The beam sound plays once, when 1750 ms or less remain before the
						    // shield returns.
						    if (m_NextFire-CurrentTime < 1750)
						    {
							    m_bBulletDone = true;
							    m_BeamSoundInstance = Program.m_SoundManager.Play((int)SoundManager.SFX.BeamSound);
						    }
					    }		    		
				    }
				    else
				    {
					    // While shielded, the boss and the shield shake at a fixed strength and
					    // the rumble is refreshed to 3 frames every frame.
					    SetShake(0.33f, 100);
					    Program.m_EnemyManager.m_Enemy[m_ShieldId].SetShake(0.33f, 100);
					    Program.m_App.m_RumbleFrames = 3;
				    }
    				    				
				    // Phase three starts with a fresh health pool. The beam sound is stopped here
				    // so it cannot keep playing.
				    if (m_Health < 0)
				    {
					    m_Status = WEEVIL_L2_ZOOM;
					    m_Health = WEEVIL2_STAGE3_HEALTH;
					    m_MaxHealth = WEEVIL2_STAGE3_HEALTH;
					    if (m_ShieldId != -1)
					    {
						    Program.m_EnemyManager.Delete(m_ShieldId);
						    m_ShieldId = -1;
					    }
					    if (m_BeamSoundInstance != null)
						    m_BeamSoundInstance.Stop();
					    // Phase three raises the scroll speed cap, and the first missile comes
					    // BEAM_ON_TIME after the phase starts.
					    Program.m_App.m_MaxScrollSpeed = 3f;
					    m_NextFire = CurrentTime + BEAM_ON_TIME;
					    return;
				    }
				    break;	

			    case WEEVIL_L2_ZOOM:
				    if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L12_Weevil_Zoom])
				    {					
					    Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L12_Weevil_Zoom);
					    return;
				    }
				    // Phase three shakes the camera every frame and drops a weevil missile at
				    // the boss every 1500 ms.
				    Program.m_CameraManager3D.Shake(1000, 0.1f);
    				
				    if (m_SubStatus == WEEVIL2_GO_UP)
				    {
					    if (InterpMove(WEEVIL_TOPRIGHT))
						    m_SubStatus = WEEVIL2_GO_DOWN;
				    }
				    else
				    {
					    if (InterpMove(WEEVIL_BOTTOMRIGHT))
						    m_SubStatus = WEEVIL2_GO_UP;						
				    }				    
				    
				    if (m_NextFire < CurrentTime)
				    {
					    // Create receives the boss's screen position, but the missile's world
					    // position is then set directly, offset by -1 on both axes, and it takes
					    // the same depth as the boss.
					    Vector2 pos = Vector2.Zero;
					    pos.X = m_ScreenPos.X;
					    pos.Y = m_ScreenPos.Y;
					    int missileId = Program.m_EnemyManager.Create((int)Trigger.OBJ.WMISSILE, -1, pos, -1, -1);
					    Program.m_EnemyManager.m_Enemy[missileId].m_Position = m_Position + new Vector2(-1, -1);
					    CreateWhooshEmitter();
					    Program.m_EnemyManager.m_Enemy[missileId].m_ZDistance = m_ZDistance;
					    m_NextFire = CurrentTime + 1500;
				    }

				    // On defeat the end music plays once, and m_NextFire is reused as a 25900 ms
				    // delay that the END state waits on before finishing the level.
				    if (m_Health < 0)
				    {
					    MediaPlayer.Play(Program.m_App.m_MountainEndMusic); // Start own music
					    MediaPlayer.IsRepeating = false;
					    m_NextFire = CurrentTime + 25900;
					    m_DeathSmokeId = CreateExhaustSmoke();
					    CreateBoomEmitter(new Vector2(0, -60));
					    Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);
					    m_Status = WEEVIL_L2_LEAVE;									    
				    }
				    break;

			    case WEEVIL_L2_LEAVE:
				    // The boss sinks 0.004 units per frame. Scroll speed decays by 2% per frame
				    // until it reaches 0.08, which then becomes the cap. Example: a speed of 3
				    // takes about 180 frames to fall to 0.08.
				    m_Velocity.X = 0;
				    m_Velocity.Y = -0.004f;
				    if (Program.m_App.m_ScrollSpeed > 0.08f)
					    Program.m_App.m_ScrollSpeed *= 0.98f;
				    else
					    Program.m_App.m_MaxScrollSpeed = 0.08f;


				    Program.m_App.m_bDrawSpeechEnd = true;
				    Program.m_App.m_SpeechEndPos = new Vector2(m_ScreenPos.X-500, m_ScreenPos.Y-300);
				    // Below 0.9 the boss explodes. Y is moved to -10, the speech-end box is
				    // hidden, and the looped engine sound is stopped.
				    if (m_Position.Y < 0.9f)
				    {
					    CreateKABoomExplosion(Vector2.Zero);
					    CreateKABoomExplosion(new Vector2(-100, 0));
					    CreateKABoomExplosion(new Vector2(100, -200));
					    CreateLargeExplosionBranches();
					    Program.m_SoundManager.Play((int)SoundManager.SFX.LargeExplosionSound);
					    Program.m_App.m_Bloom.StartCaughtFlyEffect();
					    m_Position.Y = -10;			    	
					    Program.m_App.m_bDrawSpeechEnd = false;
					    m_EnemySound.Stop();
					    m_Status = WEEVIL_L2_END;
				    }
				    break;

			    case WEEVIL_L2_END:
				    // The boss stays in this state until the 25900 ms set at defeat have passed.
				    // It then removes itself, awards the score and ends the level, all in one
				    // frame.
				    if (m_NextFire < CurrentTime)
				    {
					    Program.m_EnemyManager.Delete(m_Id);
					    Program.m_PlayerManager.AddScore(75000);
					    Program.m_App.SetLevelEnd();
				    }
				    break;
			    }
		    }

		    // These run every frame, including while dying, because they sit outside the m_bDying
		    // check.
		    UpdateDrWeevil2Rotation();
		    DrWeevil2CheckDead();
	    }

	    /// <summary>
	    /// Finds the boss's weakspot on screen, draws a blinking 40 by 40 px box there, and during
	    /// the missile phase converts bullet hits inside the box into damage. It also keeps the
	    /// shield at its own offset. The offset is rotated with m_Rotation.Z passed as the pitch
	    /// argument, then translated by the boss's world position and depth, then projected to
	    /// screen.
	    /// </summary>
	    void UpdateWeakspot()
	    {
		    Vector3 pos = new Vector3(-1.1f, -1.55f, 0);
		    Matrix world = Matrix.CreateFromYawPitchRoll(0, m_Rotation.Z, 0);
		    pos = Vector3.Transform(pos, world);
		    pos.X += m_Position.X;
		    pos.Y += m_Position.Y;
		    pos.Z += m_ZDistance;
		    Vector3 endpos = Program.m_CameraManager3D.WorldToScreen(pos);
    		
    		
    		
		    Vector2 tl = new Vector2(endpos.X, endpos.Y);
		    Vector2 tr = tl + new Vector2(40, 0);
		    Vector2 br = tl + new Vector2(40, 40);
		    Vector2 bl = tl + new Vector2(0, 40);

		    // Bit 2 of the post-incremented frame counter makes the box show for 4 frames and hide
		    // for 4.
		    if ((m_Frame++ & 4) > 0)
		    {
			    Program.m_App.DrawLine(tl, tr, Color.White, 2);
			    Program.m_App.DrawLine(tr, br, Color.White, 2);
			    Program.m_App.DrawLine(br, bl, Color.White, 2);
			    Program.m_App.DrawLine(bl, tl, Color.White, 2);
		    }
    		
    		
		    if (m_Status == WEEVIL_L2_MISSILES)
		    {
			    // TestBulletPos gets the box's left, right, top and bottom edges. Each hit costs
			    // 20 health and removes the bullet, so one bullet cannot hit twice.
			    int index = Program.m_BulletManager.TestBulletPos((int)tl.X, (int)tr.X, (int)tl.Y, (int)br.Y);
			    if (index != -1)
			    {
				    m_Health -= 20;
				    m_FlashModel = Actor.FLASH_ON;
				    
				    Program.m_BulletManager.Delete(index);
				    CreateWeakpointEmitter(App.TEXTID.POW, new Vector2(-70, 110));
				    Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);
			    }
		    }
    		
		    if (m_ShieldId != -1)
		    {
			    pos = new Vector3(-1.2f, -1.8f, 0);
			    world = Matrix.CreateFromYawPitchRoll(0, m_Rotation.Z, 0);
			    pos = Vector3.Transform(pos, world);
			    pos.X += m_Position.X;
			    pos.Y += m_Position.Y;
			    pos.Z += m_ZDistance;
			    Program.m_EnemyManager.m_Enemy[m_ShieldId].m_Position = new Vector2(pos.X, pos.Y);
			    Program.m_EnemyManager.m_Enemy[m_ShieldId].m_ZDistance = pos.Z;
		    }
	    }
	    
	    /// <summary>
	    /// Eases each axis toward the target and reports arrival once the remaining distance is
	    /// under 1 unit, since the squared distance is then under 1. SmoothStep with amount 0.07
	    /// works out to a factor of 0.07² × (3 − 2 × 0.07) ≈ 0.014. Example: a gap of 10 shrinks to
	    /// about 9.86 in one call, so arrival takes many frames and slows as the boss closes in.
	    /// </summary>
	    bool InterpMove(Vector2 vTarget)
	    {
		    m_Position.X = MathHelper.SmoothStep(m_Position.X, vTarget.X, 0.07f);
		    m_Position.Y = MathHelper.SmoothStep(m_Position.Y, vTarget.Y, 0.07f);
    		
		    float arrive = (m_Position-vTarget).LengthSquared();
		    if (arrive < 1)
			    return true;
    		
		    return false;
	    }


	    void UpdateDrWeevil2Rotation()
	    {
		    // The sway amplitude is 0.3 times the height above 0.9, capped at 1. Example: at Y =
		    // 1.4 the amplitude is 0.15. Below 0.9 the factor turns negative.
		    float height = m_Position.Y-0.9f;

		    if (!m_bDying)
		    {
    			
			    float clampedHeight = Math.Min(1, height);
			    float sway = (float)Math.Sin(m_Roll) * 0.3f * clampedHeight;
			    // Advancing 0.08335 radians per frame gives one sway cycle about every 75 frames.
			    m_Roll += 0.08335f;
			    m_Rotation.Z = sway;
		    }
		    else
		    {
			    m_Rotation.Z += m_fDeathRotation;
		    }
    		
		    // Pitch decays by 5% per frame, is nudged by vertical velocity when that exceeds 0.02,
		    // and is then clamped to ±0.47.
		    m_Rotation.X *= 0.95f;
    		
		    // Bank on hills
		    if (!m_bDying)
		    {
			    if (Math.Abs(m_Velocity.Y) > 0.02f)
				    m_Rotation.X += m_Velocity.Y;
		    }
		    else
		    {
			    if (Math.Abs(m_Velocity.Y) > 0.02f)
				    m_Rotation.X += m_Velocity.Y;
		    }
    		
    		
		    if (m_Rotation.X > 0.47f)
			    m_Rotation.X = 0.47f;
		    if (m_Rotation.X < -0.47f)
			    m_Rotation.X = -0.47f;
	    }
	    
	    /// <summary>
	    /// Returns false and ignores the hit during the corner loop, which relies on UP through
	    /// RIGHT having contiguous values, and during the missile phase, where only the weakspot
	    /// takes damage. Otherwise it subtracts the damage, flashes the model, and gives a valid
	    /// owning player 500 points times the difficulty multiplier.
	    /// </summary>
	    bool DrWeevil2TakeDamage(int damage, int ownerId)
	    {
		    if (m_Status >= WEEVIL_L2_UP && m_Status <= WEEVIL_L2_RIGHT)
			    return false;

		    if (m_Status == WEEVIL_L2_MISSILES)
			    return false;		    
		    
		    m_Health -= damage;
		    m_FlashModel = Actor.FLASH_ON;
    		
		    if (ownerId != -1 && Program.m_PlayerManager.m_Player[ownerId].m_Id != -1)
			    Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += 500*Program.m_App.DifficultyScoreMultiplier();		

		    return true;
	    }

	    void DrWeevil2CheckDead()
	    {
	    }

        // ***************************************************

        public void StartDigger()
	    {
		    // Faces the digger sideways, sends it left, and scales its health from 20999. It then
		    // resets the arm and bucket bones to their rest pose so a restart does not inherit the
		    // last swing angle.
		    m_Rotation.Y = MathHelper.PiOver2;
		    m_Velocity = new Vector2(-0.07f, 0);

		    m_Health = 20999;
		    m_MaxHealth = 20999;
		    ScaleBossHealth();
		    m_Position.Y = 0.1f;
		    
		    {
			    // The rest transforms of the three bones are captured once, guarded by m_sbDigger.
			    // Later calls reuse them, so the FIRE state's rotations are always applied on top
			    // of the rest pose.
			    if (!m_sbDigger)
			    {
				    m_sbDigger = true;
				    ModelBone b = m_Model.Bones["Arm01"];
				    m_Transform1 = b.Transform;
				    ModelBone b2 = m_Model.Bones["Arm02"];
				    m_Transform2 = b2.Transform;
				    ModelBone b3 = m_Model.Bones["Bucket01"];
				    m_Transform3 = b3.Transform;
			    }

			    ModelBone bfill = m_Model.Bones["Arm01"];
			    bfill.Transform = m_Transform1;
			    ModelBone bfill2 = m_Model.Bones["Arm02"];
			    bfill2.Transform = m_Transform2;
			    ModelBone bfill3 = m_Model.Bones["Bucket01"];
			    bfill3.Transform = m_Transform3;

			    // The absolute bone transforms are recomputed so that m_Transforms matches the
			    // restored pose.
			    m_Model.CopyAbsoluteBoneTransformsTo(m_Transforms);
		    }

		    m_bHold1 = false;
		    m_bHold2 = false;
	    }

	    public void UpdateDigger()
	    {
		    m_Position.X += m_Velocity.X;
		    m_Position.Y += m_Velocity.Y;
    		
		    float CurrentTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;

		    if (!m_bDying)
		    {
			    switch (m_Status)
			    {
			    case DIGGER_START:
				    MediaPlayer.Play(Program.m_App.m_FirebirdMusic); // Start own music
				    m_Status = DIGGER_ENTRANCE;
				    break;

			    case DIGGER_ENTRANCE:
				    // Unlike the weevil, the digger returns every frame until the entrance
				    // conversation has ended, and only then switches to FIRE.
				    if (m_ScreenPos.X < 1050)
				    {
					    m_Velocity.X = 0;
					    if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L4_Digger_Enter])
					    {					
						    Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L4_Digger_Enter);
						    return;
					    }

					    m_Status = DIGGER_FIRE;
					    // Starting m_Roll at π makes it wrap on the first FIRE frame, so a sound
					    // plays and the first bomb spawns at once. The 2000 ms deadline only holds
					    // back the second bomb.
					    m_NextFire = CurrentTime + 2000;
					    m_Roll = MathHelper.Pi;
					    Program.m_SoundManager.Play((int)SoundManager.SFX.DiggerSound);
				    }
				    break;

			    case DIGGER_FIRE:
				    SetShake(0.1f, 300);

				    bool bSound = false;
				    // m_Roll gains 0.04 radians per frame and wraps to 0 past π, so one arm swing
				    // lasts about 79 frames. bSound is true only on the wrap frame, which is the
				    // only frame new bombs can appear.
				    float yMove = (float)Math.Sin(m_Roll);
				    m_Roll += 0.04f;
				    if (m_Roll > MathHelper.Pi)
				    {
					    m_Roll = 0;
					    Program.m_SoundManager.Play((int)SoundManager.SFX.DiggerSound);
					    bSound = true;
				    }

				    // Once the swing passes 2.5 radians, held bombs are released with their mud
				    // effect at the bone position. Clearing the hold flags makes this happen once
				    // per swing even though the condition stays true for several frames.
				    if (m_Roll > 2.5f)
				    {
					    if (m_bHold1)
					    {
						    Program.m_EnemyManager.m_Enemy[m_Ice1Id].StartMud();
						    Program.m_SoundManager.Play((int)SoundManager.SFX.MudBombSound);
						    Vector3 pos = new Vector3(Program.m_App.m_BonePos.X, Program.m_App.m_BonePos.Y, m_ZDistance);
						    Vector3 endpos = Program.m_CameraManager3D.WorldToScreen(pos);
						    Vector2 vector = new Vector2(endpos.X, endpos.Y);
						    CreateHoofEmitter(vector);
					    }

					    if (m_bHold2)
					    {
						    Program.m_EnemyManager.m_Enemy[m_Ice2Id].StartMud();
						    Program.m_SoundManager.Play((int)SoundManager.SFX.MudBombSound);
						    Vector3 pos = new Vector3(Program.m_App.m_BonePos.X, Program.m_App.m_BonePos.Y, m_ZDistance);
						    Vector3 endpos = Program.m_CameraManager3D.WorldToScreen(pos);
						    Vector2 vector = new Vector2(endpos.X, endpos.Y);
						    CreateHoofEmitter(vector);
					    }

					    m_bHold1 = false;
					    m_bHold2 = false;
				    }

				    // The three bone angles scale the same sine by 0.5, 2.0 and 2.5 and are stored
				    // on the app object. The tip placement below reads them back.
				    Program.m_App.m_BoneRot1 = yMove * 0.5f;
				    Program.m_App.m_BoneRot2 = yMove * 2.0f;
				    Program.m_App.m_BoneRot3 = yMove * 2.5f;

				    Matrix rotation1 = Matrix.CreateRotationX(Program.m_App.m_BoneRot1);
				    Matrix rotation2 = Matrix.CreateRotationX(Program.m_App.m_BoneRot2);
				    Matrix rotation3 = Matrix.CreateRotationX(Program.m_App.m_BoneRot3);

				    ModelBone b = m_Model.Bones["Arm01"];
				    b.Transform = rotation1 * m_Transform1;
				    ModelBone b2 = m_Model.Bones["Arm02"];
				    b2.Transform = rotation2 * m_Transform2;
				    ModelBone b3 = m_Model.Bones["Bucket01"];
				    b3.Transform = rotation3 * m_Transform3;

				    m_Model.CopyAbsoluteBoneTransformsTo(m_Transforms);

				    // Bombs are created in level coordinates by adding m_LevelPos to the screen X,
				    // 400 px above the digger. The second bomb's spot is 300 px above.
				    Vector2 icepos = new Vector2(m_ScreenPos.X+Program.m_App.m_LevelPos, m_ScreenPos.Y-400);
				    bool bJustIce = false;


				    // A slot is free if it was never used or if its enemy's m_Id has been reset to
				    // -1.
				    if ((m_Ice1Id == -1) ||
					    (m_Ice1Id != -1 && Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_Id == -1))
				    {
					    if (bSound)
					    {
						    m_Ice1Id = Program.m_EnemyManager.Create((int)Trigger.OBJ.MUDBOMB, -1, icepos, -1, -1);
						    Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_ZDistance = m_ZDistance;
						    m_bHold1 = true;
						    bJustIce = true;
					    }
				    }

				    icepos = new Vector2(m_ScreenPos.X+Program.m_App.m_LevelPos, m_ScreenPos.Y-300);
				    if ((m_Ice2Id == -1) ||
					    (m_Ice2Id != -1 && Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_Id == -1))
				    {
					    // m_NextFire is set only on entering FIRE, so after the first 2000 ms this
					    // condition reduces to a free slot on a wrap frame that did not also
					    // create the first bomb.
					    if (bSound && m_NextFire < CurrentTime && !bJustIce)
					    {
						    m_Ice2Id = Program.m_EnemyManager.Create((int)Trigger.OBJ.MUDBOMB, -1, icepos, -1, -1);
						    Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_ZDistance = m_ZDistance;
						    m_bHold2 = true;
					    }
				    }


				    // now tie sprite to bone
				    Vector3 tipOffset = new Vector3(0.6f,-0.9f, 0);

				    // A held bomb rides the bucket tip. The tip offset is rolled by the negated
				    // sum of the three bone angles and added to the bone position. The bomb's
				    // velocity is zeroed so it does not drift away from the arm.
				    if (m_Ice1Id != -1 && m_bHold1)
				    {
					    Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_Rotation = m_Rotation;
					    Matrix world = Matrix.CreateFromYawPitchRoll(0, 0, -Program.m_App.m_BoneRot3 - Program.m_App.m_BoneRot2 - Program.m_App.m_BoneRot1);
					    Vector3 pos2 = Vector3.Transform(tipOffset, world);
					    Vector2 pos22 = new Vector2(Program.m_App.m_BonePos.X, Program.m_App.m_BonePos.Y) + new Vector2(pos2.X, pos2.Y);
					    Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_Position = pos22;
					    Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_Velocity = Vector2.Zero;
					    Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_ZDistance = m_ZDistance + pos2.Z;
				    }

				    if (m_Ice2Id != -1 && m_bHold2)
				    {
					    Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_Rotation = m_Rotation;
					    Matrix world = Matrix.CreateFromYawPitchRoll(0, 0, -Program.m_App.m_BoneRot3 - Program.m_App.m_BoneRot2 - Program.m_App.m_BoneRot1);
					    Vector3 pos2 = Vector3.Transform(tipOffset, world);
					    Vector2 pos22 = new Vector2(Program.m_App.m_BonePos.X, Program.m_App.m_BonePos.Y) + new Vector2(pos2.X, pos2.Y);
					    Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_Position = pos22;
					    Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_Velocity = Vector2.Zero;
					    Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_ZDistance = m_ZDistance + pos2.Z;
					    Program.m_EnemyManager.m_Enemy[m_Ice2Id].StartMud();
				    }

				    if (m_Health < 0)
				    {
					    m_Status = DIGGER_LEAVE; 
				    }
				    break;
    				
			    case DIGGER_LEAVE:
				    if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L4_Digger_Leave])
				    {					
					    Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L4_Digger_Leave);
					    return;
				    }
    				
				    m_Status = DIGGER_END;
				    break;

			    case DIGGER_END:
				    // Scoring, ending the level, the effects and self-removal all happen in the
				    // same frame.
				    Program.m_PlayerManager.AddScore(75000);
				    Program.m_App.SetLevelEnd();
				    CreateKABoomExplosion(Vector2.Zero);
				    CreateLargeExplosionBranches();
				    Program.m_SoundManager.Play((int)SoundManager.SFX.LargeExplosionSound);
				    Program.m_App.m_Bloom.StartCaughtFlyEffect();
				    Program.m_EnemyManager.Delete(m_Id);
				    break;
			    }
		    }

		    UpdateDiggerRotation();
		    DiggerCheckDead();
	    }

	    void UpdateDiggerRotation()
	    {
    		
	    }
	    
	    bool DiggerTakeDamage(int damage, int ownerId)
	    {
		    // Damage is always accepted, but the model only flashes for single hits above 1000.
		    m_Health -= damage;
		    if (damage > 1000)
			    m_FlashModel = 20;

		    return true;
	    }

	    void DiggerCheckDead()
	    {
		    // The digger is marked dying and dead as soon as its Y leaves the range 0 to 10, with
		    // three small explosions at one fixed offset.
		    if (m_Position.Y < 0 || m_Position.Y > 10)
		    {
			    m_bDying = true;
			    CreateSmallExplosionBranch(new Vector2(-30, -70));
			    CreateSmallExplosionBranch(new Vector2(-30, -70));
			    CreateSmallExplosionBranch(new Vector2(-30, -70));
			    Program.m_SoundManager.Play((int)SoundManager.SFX.GroundExplodeSound);
			    m_bDead = true;
		    }
	    }

	    public void StartWeevilBeam()
	    {
		    // Clearing m_bBulletDone makes the first UpdateWeevilBeam call create the beam
		    // emitter, exactly once.
		    m_Health = 10000;
		    m_MaxHealth = 10000;
		    m_bBulletDone = false;
	    }

	    public void UpdateWeevilBeam()
	    {
		    if (!m_bBulletDone)
		    {
			    CreateBeamEmitter();
			    m_bBulletDone = true;
		    }
	    }
	    
	    bool WeevilBeamTakeDamage(int damage, int ownerId)
	    {
		    // The shield absorbs every hit. It flashes and reports the hit as taken, but its
		    // health never changes.
		    m_FlashModel = Actor.FLASH_ON;
		    return true;
	    }

        // **************************************************************

	    public void StartJeepBoss()
	    {
		    // Faces the jeep sideways, sends it left with no acceleration, and scales its health
		    // from 1999. The smoke trail id and the looped engine sound are kept, the sound so
		    // that its pitch can follow speed each frame and END can stop it.
		    m_Rotation.Y = MathHelper.PiOver2;
		    m_Velocity = new Vector2(-0.07f, 0);
		    m_Health = 1999;
		    m_MaxHealth = 1999;
		    ScaleBossHealth();
		    m_Position.Y = 0.1f;
		    m_Accel = Vector2.Zero;
		    m_SmokeTrailId = CreateExhaustSmoke();
		    m_EnemySound = Program.m_SoundManager.PlayLooped((int)SoundManager.SFX.JeepSound);
	    }

	    public void UpdateJeepBoss()
	    {
		    // Acceleration is integrated first, then horizontal speed is clamped between -0.25 and
		    // JEEPBOSS_VELX.
		    m_Velocity += m_Accel;
		    if (m_Velocity.X > JEEPBOSS_VELX)
			    m_Velocity.X = JEEPBOSS_VELX;
		    if (m_Velocity.X < -0.25f)
			    m_Velocity.X = -0.25f;

		    m_Position.X += m_Velocity.X;
		    m_Position.Y += m_Velocity.Y;

		    float CurrentTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;

		    Program.m_App.m_BoneRot += 0.1f + m_Velocity.X * 1.0f;

		    // Engine pitch follows the magnitude of horizontal speed. Example: at -0.25 the pitch
		    // is 0.75, and any speed of 0.34 or more hits the cap of 1.
		    float pitch = Math.Abs(m_Velocity.X*3);
		    pitch = MathHelper.Clamp(pitch, -1.0f, 1.0f);
		    m_EnemySound.Pitch = pitch;

		    if (!m_bDying)
		    {
			    switch (m_Status)
			    {
			    case JEEPBOSS_START:
				    MediaPlayer.Play(Program.m_App.m_FirebirdMusic); // Start own music
				    m_Status = JEEPBOSS_ENTRANCE;
				    break;

			    case JEEPBOSS_ENTRANCE:
				    // The jeep stops once it is under 800 px on screen, waits out the entrance
				    // conversation, and fires its first missile 1000 ms after entering HOLD.
				    if (m_ScreenPos.X < 800.0f)
				    {
					    m_Velocity.X = 0;
					    if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L8_JeepBoss_Enter])
					    {					
						    Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L8_JeepBoss_Enter);
						    return;
					    }

					    m_Status = JEEPBOSS_HOLD;
					    m_NextFire = CurrentTime + 1000;
				    }
				    break;

			    case JEEPBOSS_HOLD:
				    // Shake grows as health drops. It is 0.1 at full health and 0.35 at half.
				    float shake = 0.5f-(float)m_Health/(float)m_MaxHealth*0.5f;
				    SetShake(0.1f+shake, 300);

				    if (m_NextFire < CurrentTime)
				    {
					    Program.m_EnemyManager.Create((int)Trigger.OBJ.JEEPBOSS_MISSILE, -1, Vector2.Zero, -1, -1);
					    m_NextFire = CurrentTime + 3000.0f;
				    }

				    // At half health the jeep starts accelerating forward and fires again after
				    // 2000 ms.
				    if (m_Health < m_MaxHealth*0.5f)
				    {
					    m_Status = JEEPBOSS_FIRE; 
					    m_Accel.X = 0.06f;
					    m_NextFire = CurrentTime + 2000;
				    }
				    break;
    				
			    case JEEPBOSS_FIRE:
				    SetShake(0.1f, 300);

				    // Acceleration only changes outside the band from 550 to 810 px. Inside it the
				    // last value holds, so the jeep keeps surging back and forth across the band.
				    if (m_ScreenPos.X < 550)
					    m_Accel.X = JEEPBOSS_ACCEL;
				    else if (m_ScreenPos.X > 810)
					    m_Accel.X = -0.01f;

				    if (m_NextFire < CurrentTime)
				    {
					    Program.m_EnemyManager.Create((int)Trigger.OBJ.JEEPBOSS_MISSILE, -1, Vector2.Zero, -1, -1);
					    m_NextFire = CurrentTime + 3000.0f;
				    }

				    if (m_Health < 0)
				    {
					    m_Status = JEEPBOSS_LEAVE; 
				    }
				    break;

			    case JEEPBOSS_LEAVE:
				    if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L8_JeepBoss_Leave])
				    {					
					    Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L8_JeepBoss_Leave);
					    return;
				    }
    				
				    m_Status = JEEPBOSS_END;
				    break;

			    case JEEPBOSS_END:
				    m_EnemySound.Stop();
				    Program.m_PlayerManager.AddScore(75000);
				    Program.m_App.SetLevelEnd();
				    CreateKABoomExplosion(Vector2.Zero);
				    CreateLargeExplosionBranches();
				    Program.m_SoundManager.Play((int)SoundManager.SFX.LargeExplosionSound);
				    Program.m_App.m_Bloom.StartCaughtFlyEffect();
				    Program.m_EnemyManager.Delete(m_Id);
				    break;
			    }
		    }

		    UpdateJeepBossRotation();
		    JeepBossCheckDead();
	    }

	    void UpdateJeepBossRotation()
	    {
    		
	    }
    }
}
