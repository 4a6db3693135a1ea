/*
 * Runs the per-frame behaviour of three enemy kinds in the partial Enemy class. A shark follows
 * the primary player's height or copies its leader's velocity. A magnet hangs below a linked
 * player and grabs nearby tanks and jeeps onto its cable. A helicopter boss runs as a state
 * machine that fires missiles and ends the level. Each kind has a Start method that seeds fields
 * and an Update method called once per frame, which moves by velocity, steers, runs a rotation
 * pass and, for shark and heli, a height check. State lives in Enemy fields and in managers
 * reached through Program, with enemy ids used directly as indexes into m_EnemyManager.m_Enemy.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Maths;

namespace AppNamespace
{
	public partial class Enemy : Actor
	{
		/// <summary>
		/// Velocity is applied before steering, so a velocity set in this call moves the shark only
		/// on the next call. While alive, a shark with no leader steers toward the primary player's
		/// height, and a follower copies its leader's whole velocity vector.
		/// </summary>
		public void UpdateShark()
		{
			m_Position.X += m_Velocity.X;
			m_Position.Y += m_Velocity.Y;
			
			if (!m_bDying)
			{
				if (m_Leader == -1)
				{
					// Tracking only happens while the shark's screen X is strictly between 400 and
					// 1000. Outside that band, or with no primary player, vertical speed decays
					// toward zero.
					if (	m_ScreenPos.X < 1000 &&
							m_ScreenPos.X > 400 &&
							Program.m_PlayerManager.GetPrimaryPlayer() != null)
					{
						// There is a 60-pixel dead band starting at the player's screen Y. Past
						// player+60 the shark gets +0.025, and below the player's Y it gets
						// -0.025. Inside the band, speed loses 10% per frame, so 0.025 becomes
						// 0.0225, then 0.02025.
						if (m_ScreenPos.Y > (Program.m_PlayerManager.GetPrimaryPlayer().m_ScreenPos.Y + 60))
						{
							m_Velocity.Y = 0.025f;
						}
						else if (m_ScreenPos.Y < Program.m_PlayerManager.GetPrimaryPlayer().m_ScreenPos.Y)
						{
							m_Velocity.Y = -0.025f;
						}
						else
						{
							m_Velocity.Y = MathHelper.Lerp(m_Velocity.Y, 0, 0.1f);
						}
					}
					else
					{
						m_Velocity.Y = MathHelper.Lerp(m_Velocity.Y, 0, 0.1f);
					}
				}
				else
				{
					//	we following our lead now!
					if (Program.m_EnemyManager.m_Enemy[m_Leader].m_Id != -1 && !Program.m_EnemyManager.m_Enemy[m_Leader].m_bDying)
					{
						// m_Leader is used as an index into the enemy array. A follower whose
						// leader slot is empty or dying falls back to flying straight at -0.07 in
						// X with no vertical motion.
						m_Velocity = Program.m_EnemyManager.m_Enemy[m_Leader].m_Velocity;
					}
					else
					{
						m_Velocity.X = -0.07f;
						m_Velocity.Y = 0;
					}
				}
			}
			SharkUpdateRotation();
			// Runs last so the check sees this frame's final position; it may delete the shark
			// from the enemy manager.
			SharkCheckDead();
		}
		private void SharkUpdateRotation()
		{
			// This is the height above 0.9, the same floor SharkCheckDead treats as a crash. It
			// scales the roll so the sway shrinks near that floor: at Y 1.4 the amplitude is 0.3 ×
			// 0.5 = 0.15 rad, and from Y 1.9 up it is the full 0.3.
			float fTopCheck = (m_Position.Y - 0.9f);

			//	roll side to side
			if (!m_bDying)
			{
				float fBottomForce = System.Math.Min(1.0f, fTopCheck);
				float fSin = ((float)System.Math.Sin(m_Roll)) * 0.3f * fBottomForce;
				// This phase step gives one full roll cycle about every 75 calls (2π / 0.08335 ≈
				// 75.4).
				m_Roll += 0.08335f;
				m_Rotation.Z = fSin;
			}
			else
			{
				// While dying, the roll stops swaying and instead spins at the constant
				// m_fDeathRotation set in SharkTakeDamage.
				m_Rotation.Z += m_fDeathRotation;
			}

			// Pitch decays 5% per call and gains the vertical speed only when that speed exceeds
			// 0.02 in size, so small drifts don't bank. A steady 0.025 climb would settle at 0.025
			// / 0.05 = 0.5, which the clamp cuts to 0.47.
			m_Rotation.X *= 0.95f;
			if (!m_bDying)
			{
				//	bank with climbing and diving
				if (System.Math.Abs(m_Velocity.Y) > 0.02f)
				{
					m_Rotation.X += m_Velocity.Y;
				}
			}
			else
			{
				//	dive
				if (System.Math.Abs(m_Velocity.Y) > 0.02f)
				{
					m_Rotation.X += m_Velocity.Y;
				}
			}


			if (m_Rotation.X > 0.47f){m_Rotation.X = 0.47f;}
			if (m_Rotation.X < -0.47f){m_Rotation.X = -0.47f;}
		}
		/// <summary>
		/// Health must drop strictly below zero to trigger death, so exactly 0 leaves the shark
		/// alive. The !m_bDying guard makes the death effects and score run once even if hits keep
		/// landing. Every hit flashes the model, and the method always returns true.
		/// </summary>
		private bool SharkTakeDamage(int damage, int ownerId)
		{
			m_Health -= damage;
			if (m_Health < 0 && !m_bDying)
			{
				SetDying();

				m_Velocity.X = -0.07f;
				// The fall speed is randomised between -0.025 and -0.065, so killed sharks dive at
				// different rates toward the 0.9 floor checked in SharkCheckDead.
				m_Velocity.Y = -0.025f - (float)Program.m_App.m_Rand.NextDouble() * 0.04f;
				
				//	send out smoke! & explosion!
				m_DeathSmokeId = CreateDeathSmoke();
				m_DeathSparksId = CreateDeathSparks(new Vector2(0, 0));
				CreateBoomEmitter(new Vector2(0, -60));
				Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);
				Program.m_SoundManager.Play((int)SoundManager.SFX.DiveSound);
				m_bDiving = true;

                // The 500-point bonus, scaled by difficulty, goes only to an active player; an
                // ownerId of -1 gets nothing.
                if (ownerId != -1 && Program.m_PlayerManager.m_Player[ownerId].m_Id != -1)
                {
                    Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += 500 * Program.m_App.DifficultyScoreMultiplier();
                }

				// Next(-100, 100) excludes 100, so the death spin per frame ranges from -0.1 to
				// 0.099 radians.
				m_fDeathRotation = Program.m_App.m_Rand.Next(-100, 100) * 0.001f;

			}
            m_FlashModel = Actor.FLASH_ON;
            return true;
		}
		private void SharkCheckDead()
		{
			// Leaving the 0.9 to 10 height band counts as a crash whether or not the shark is
			// dying. The shark then stops its looped sound and is removed from the enemy manager
			// in the same frame.
			if (m_Position.Y < 0.9f || m_Position.Y > 10f)
			{
				m_bDying = true;
				CreateSmallExplosion(new Vector2(-30, 0));
				CreateSmallExplosionBranch(new Vector2(-30, -70));
				CreateSmallExplosionBranch(new Vector2(-30, -70));
				CreateSmallExplosionBranch(new Vector2(-30, -70));
				CreateCrashEmitter();
				Program.m_SoundManager.Play((int)SoundManager.SFX.GroundExplodeSound);
				if (m_EnemySound != null)
				{
					m_EnemySound.Stop();
				}
				m_bDead = true;
				Program.m_EnemyManager.Delete(m_Id);
			}
		}




		//	magnet boss
		public void StartMagnet()
		{
			// UpdateMagnet subtracts m_Velocity.X from the position, so this scroll speed carries
			// the magnet toward lower X until a player links to it.
			m_Position.Y = 1.1f;
			m_Rotation.Y = (float)(Math.PI * 0.5);
			m_LinkId = -1;
			m_LineStart = Vector2.Zero;
			m_LineEnd = Vector2.Zero;
			m_Velocity.X = Program.m_App.m_ScrollSpeed;
			m_Velocity.Y = 0;
			m_Health = 4999;
			m_MagEmitter = -1;

			// Every capture slot starts empty. The methods below treat an id of -1 as a free slot.
			for (int i = 0; i < MAX_MAG_ENEMIES; i++)
			{
				m_MagEnemy[i].m_EnemyId = -1;
				m_MagEnemy[i].m_State = MAG_NONE;
				m_MagEnemy[i].m_Timer = 0;
				m_MagEnemy[i].m_bInPosition = false;
			}
		}
		/// <summary>
		/// Only a linked, living magnet swings under its player, draws its cable and grabs enemies.
		/// Otherwise it just drifts by velocity while its swing decays.
		/// </summary>
		public void UpdateMagnet()
		{
			m_Position.X -= m_Velocity.X;
			m_Position.Y += m_Velocity.Y;

			if (!m_bDying && m_LinkId != -1)
			{
				// Zeroing velocity hands position control to the follow code below, so the drift
				// at the top of the next call adds nothing.
				m_Velocity.X = 0;
				m_Velocity.Y = 0;

				Vector2 pos = Program.m_PlayerManager.m_Player[m_LinkId].m_Position;

				// If the player moved more than 0.02 units since the last frame, the swing
				// acceleration is pushed by 0.001 in the direction of that move.
				if (pos.X > m_PrevPosition.X + 0.02f)
				{
					m_Accel.X += 0.001f;
				}
				if (pos.X < m_PrevPosition.X - 0.02f)
				{
					m_Accel.X -= 0.001f;
				}
				m_PrevPosition = pos;

				// Acceleration integrates into the swing angle m_Rotation.X. The 0.0008 pushes
				// below work against it and, together with the 0.98 decay in MagnetUpdateRotation,
				// make the magnet sway like a pendulum.
				m_Rotation.X += m_Accel.X;
				if (m_Rotation.X > 0.0008f)
				{
					m_Accel.X -= 0.0008f;
				}
				if (m_Rotation.X < 0.0008f)
				{
					m_Accel.X += 0.0008f;
				}

				// The cable is traced from the player as a 0.5-unit vector pointing down, rotated
				// about Z by the swing angle.
				Vector2 start = new Vector2(0, -0.5f);
				Matrix mat = Matrix.CreateFromYawPitchRoll(0.0f, 0.0f, -m_Rotation.X);

				start = Vector2.Transform(start, mat);

				m_LineEnd.X = start.X + pos.X;
				m_LineEnd.Y = start.Y + pos.Y;
				
				m_LineStart.X = pos.X;
				m_LineStart.Y = pos.Y - 0.4f;

				// The target hangs twice the rotated vector below the player, plus 0.3 more; with
				// no swing it is (pos.X, pos.Y - 1.3). The magnet moves a quarter of the way there
				// each frame, so it trails the player. The cable end is then snapped to the magnet
				// itself.
				Vector2 pos2 = m_LineEnd;
				pos2.X -= (0 - start.X);
				pos2.Y -= (0.3f - start.Y);
				pos2.X = MathHelper.Lerp(m_Position.X, pos2.X, 0.25f);
				pos2.Y = MathHelper.Lerp(m_Position.Y, pos2.Y, 0.25f);
				m_Position = pos2;
				m_LineEnd = m_Position;

				// Both cable ends are projected to screen space at the magnet's depth and drawn as
				// a 2-pixel black line from 0.4 below the player to the magnet.
				Vector3 wstart = new Vector3(m_LineStart.X, m_LineStart.Y, m_ZDistance);
				Vector3 sstart = Program.m_CameraManager3D.WorldToScreen(wstart);
				Vector2 v2start = new Vector2(sstart.X, sstart.Y);

				Vector3 wend = new Vector3(m_LineEnd.X, m_LineEnd.Y, m_ZDistance);
				Vector3 send = Program.m_CameraManager3D.WorldToScreen(wend);
				Vector2 v2end = new Vector2(send.X, send.Y);

				Program.m_App.DrawLine(v2start, v2end, Color.Black, 2);

				// Both calls rely on m_LineStart and m_LineEnd set above in this frame, since
				// UpdateMagnetEnemies hangs grabbed enemies off that line.
				FindMagnetEnemies();
				UpdateMagnetEnemies();
			}
			MagnetUpdateRotation();
		}
		private void MagnetUpdateRotation()
		{
			if (!m_bDying)
			{
				// The swing decays 2% per call. Beyond ±0.47 the acceleration is also cut by 10%
				// per call, but the angle itself is not clamped here.
				m_Rotation.X *= 0.98f;
				if (m_Rotation.X > 0.47f) { m_Accel *= 0.9f; }
				if (m_Rotation.X < -0.47f) { m_Accel *= 0.9f; }
			}
			else
			{
				m_Rotation.X *= 0.98f;
			}
		}
		private void FindMagnetEnemies()
		{
			// The probe point sits straight below the magnet at height 0 while the magnet is at
			// most 5 up, and 5 below it otherwise. A magnet at Y 3 gives offset -3 (point Y 0); at
			// Y 7 the offset clamps to -5 (point Y 2). The point is then rotated with the swing,
			// so it sweeps sideways as the magnet sways.
			float fYCheck = 0 - m_Position.Y;
			if (fYCheck < -5)
			{
				fYCheck = -5;
			}

			Vector2 point = new Vector2(0, fYCheck);

			Matrix mat = Matrix.CreateFromYawPitchRoll(0.0f, 0.0f, -m_Rotation.X);
			point = Vector2.Transform(point, mat);
			point += m_Position;

			// A white X 0.2 units across marks the probe point. The screen end of the second
			// stroke, v2end, is reused as the spot for the magnetise effect on shaken enemies.
			Vector3 wstart = new Vector3(point.X - 0.1f, point.Y - 0.1f, m_ZDistance);
			Vector3 sstart = Program.m_CameraManager3D.WorldToScreen(wstart);
			Vector2 v2start = new Vector2(sstart.X, sstart.Y);

			Vector3 wend = new Vector3(point.X + 0.1f, point.Y + 0.1f, m_ZDistance);
			Vector3 send = Program.m_CameraManager3D.WorldToScreen(wend);
			Vector2 v2end = new Vector2(send.X, send.Y);

			Program.m_App.DrawLine(v2start, v2end, Color.White, 2);

			wstart = new Vector3(point.X - 0.1f, point.Y + 0.1f, m_ZDistance);
			sstart = Program.m_CameraManager3D.WorldToScreen(wstart);
			v2start = new Vector2(sstart.X, sstart.Y);

			wend = new Vector3(point.X + 0.1f, point.Y - 0.1f, m_ZDistance);
			send = Program.m_CameraManager3D.WorldToScreen(wend);
			v2end = new Vector2(send.X, send.Y);

			Program.m_App.DrawLine(v2start, v2end, Color.White, 2);


			// A live, non-dying enemy within squared distance 5 (about 2.24 units) of the probe is
			// a candidate. Grabbed enemies are flagged dying in UpdateMagnetEnemies, so this loop
			// skips them.
			for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
			{
				if (	Program.m_EnemyManager.m_Enemy[i].m_Id != -1 &&
						!Program.m_EnemyManager.m_Enemy[i].m_bDying)
				{
					float dist = (point - Program.m_EnemyManager.m_Enemy[i].m_Position).LengthSquared();
					
					if (dist < 5)
					{
						//	find an empty slot for this enemy
						for (int j = 0; j < MAX_MAG_ENEMIES; j++)
						{
							// An enemy is taken only if some magnet slot is free and no magnet
							// is already holding it.
							if (	m_MagEnemy[j].m_EnemyId == -1 &&
									this.IsMagEnemyTargeted(Program.m_EnemyManager.m_Enemy[i].m_Id) == -1 &&
									Program.m_EnemyManager.m_Enemy[i].m_AttachedToMagnet == -1)
							{
								// Types other than tanks and jeeps are only shaken and never captured;
								// only these two types get pulled onto the line.
								if (	Program.m_EnemyManager.m_Enemy[i].m_Type != (int)Trigger.OBJ.TANK_LEFT &&
										Program.m_EnemyManager.m_Enemy[i].m_Type != (int)Trigger.OBJ.JEEP)
								{
									// Other types only shake. A magnetise emitter and its sound
									// are created only when none exists or the previous emitter's
									// slot has been freed (id -1).
									Program.m_EnemyManager.m_Enemy[i].SetShake(0.25f, 1000);
									if (	m_MagEmitter == -1 ||
											(m_MagEmitter != -1 && Program.m_ParticleManager.m_Emitter[m_MagEmitter].m_Id == -1))
									{
										m_MagEmitter = CreateMagnetiseEmitter(v2end);
										Program.m_SoundManager.Play((int)SoundManager.SFX.MagnetSound);
									}
								}
								else
								{
									// The stored id is later used as an index into m_Enemy. The
									// 500 ms timer starts a MAG_START grace period during which
									// the enemy can leave the range and be released, and m_OrgY
									// keeps its height to restore at that point.
									m_MagEnemy[j].m_EnemyId = Program.m_EnemyManager.m_Enemy[i].m_Id;

									if (m_MagEnemy[j].m_Timer != 0)
									{
										break;
									}
									
									m_MagEnemy[j].m_Timer = (float)(Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds) + 500;
									m_MagEnemy[j].m_State = MAG_START;

									m_MagEnemy[j].m_OrgY = Program.m_EnemyManager.m_Enemy[i].m_Position.Y;

									break;
								}
							}
						}
					}
					else
					{
						//	okay, is this enemy in our list of magnet enemies?
						int index = IsMagEnemyTargeted(Program.m_EnemyManager.m_Enemy[i].m_Id);
						// IsMagEnemyTargeted returns a slot index. Only a capture still in
						// MAG_START is undone here, so an enemy that has reached MAG_MOVE is not
						// freed by leaving the probe range.
						if (index != -1)
						{
							//	reset this enemy y position
							if (m_MagEnemy[index].m_State == MAG_START)
							{
								Program.m_EnemyManager.m_Enemy[m_MagEnemy[index].m_EnemyId].m_Position.Y = m_MagEnemy[index].m_OrgY;
								m_MagEnemy[index].m_Timer = 0;
								m_MagEnemy[index].m_State = MAG_NONE;
								m_MagEnemy[index].m_EnemyId = -1;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Advances each occupied slot. MAG_START shakes the enemy until its timer passes, then
		/// MAG_MOVE drags the enemy onto the cable every frame.
		/// </summary>
		private void UpdateMagnetEnemies()
		{
			for(int i = 0; i < MAX_MAG_ENEMIES; i++)
			{
				if (	m_MagEnemy[i].m_State != MAG_NONE &&
						m_MagEnemy[i].m_EnemyId != -1)
				{
					switch (m_MagEnemy[i].m_State)
					{
						case MAG_START:
						{
							if (m_MagEnemy[i].m_Timer < (float)(Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds))
							{
								m_MagEnemy[i].m_State = MAG_MOVE;
								// m_AttachedToMagnet receives the linked player's index, not this
								// magnet's id. The random pitch offset, from -0.8 to -0.3 radians,
								// gives each grabbed enemy its own hanging tilt.
								Program.m_EnemyManager.m_Enemy[m_MagEnemy[i].m_EnemyId].m_AttachedToMagnet = m_LinkId;
								m_MagEnemy[i].m_PitchOffset = -0.8f + (float)Program.m_App.m_Rand.NextDouble() * 0.5f;
							}

							//	update the enemy
							int id2 = m_MagEnemy[i].m_EnemyId;
							Program.m_EnemyManager.m_Enemy[id2].SetShake(0.25f, 1000);							

							if (	m_MagEmitter == -1 ||
									(m_MagEmitter != -1 && Program.m_ParticleManager.m_Emitter[m_MagEmitter].m_Id == -1))
							{
								m_MagEmitter = CreateMagnetiseEmitter(new Vector2(Program.m_EnemyManager.m_Enemy[id2].m_ScreenPos.X, Program.m_EnemyManager.m_Enemy[id2].m_ScreenPos.Y));
								Program.m_SoundManager.Play((int)SoundManager.SFX.MagnetSound);
							}
							
							break;
						}
						case MAG_MOVE:
						{
							if (!m_MagEnemy[i].m_bInPosition)
							{
								// A squared distance under 25 means within 5 units. m_bInPosition
								// makes the clang play once per capture.
								float dist = (m_Position - Program.m_EnemyManager.m_Enemy[m_MagEnemy[i].m_EnemyId].m_Position).LengthSquared();

								if (dist < 25)
								{
									m_MagEnemy[i].m_bInPosition = true;
									Program.m_SoundManager.Play((int)SoundManager.SFX.MagnetClangSound);
								}

							}

							//	update the enemy
							int id = m_MagEnemy[i].m_EnemyId;

							// The cable direction points from the magnet up toward the player, so
							// subtracting it places the hang point 1.1 units beyond the magnet
							// along the cable. Jeeps sit a further 0.5 lower in X.
							float extend = 1.1f;
							Vector2 line = m_LineStart - m_LineEnd;
							line = Vector2.Normalize(line);

							Vector2 end = m_LineEnd - (line * extend);
							if (Program.m_EnemyManager.m_Enemy[id].m_Type == (int)Trigger.OBJ.JEEP)
							{
								end.X -= 0.5f; 
							}
							// Setting m_bDying every frame keeps the grabbed enemy out of
							// FindMagnetEnemies' candidates; MagDrop clears it. The enemy closes a
							// quarter of the remaining gap per frame and is pitched π plus its
							// offset relative to the swing. Jeeps tilt a further -π/4.
							Program.m_EnemyManager.m_Enemy[id].m_bDying = true;
							Program.m_EnemyManager.m_Enemy[id].m_Position = Vector2.Lerp(Program.m_EnemyManager.m_Enemy[id].m_Position, end, 0.25f);
							Program.m_EnemyManager.m_Enemy[id].m_Rotation.X = m_Rotation.X + (float)System.Math.PI + m_MagEnemy[i].m_PitchOffset;
							if (Program.m_EnemyManager.m_Enemy[id].m_Type == (int)Trigger.OBJ.JEEP)
							{
								Program.m_EnemyManager.m_Enemy[id].m_Rotation.X -= 0.7853981632f; 
							}

							Program.m_EnemyManager.m_Enemy[id].m_ZDistance = -12;

							break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Searches the capture slots of every enemy whose type is MAGNET. It returns the slot
		/// index k of the first match, not the magnet's id, or -1 if no magnet holds the id.
		/// </summary>
		private int IsMagEnemyTargeted(int id)
		{
			for (int j = 0; j < EnemyManager.MAX_ENEMIES; j++)
			{
				if (Program.m_EnemyManager.m_Enemy[j].m_Type == (int)Trigger.OBJ.MAGNET)
				{
					for (int k = 0; k < MAX_MAG_ENEMIES; k++)
					{
						if (Program.m_EnemyManager.m_Enemy[j].m_MagEnemy[k].m_EnemyId == id)
						{
							return k;
						}
					}
				}
			}
			return -1;
		}		
		/// <summary>
		/// Releases every held enemy that still exists. Each gets a downward speed of -0.07, and
		/// m_bDying is cleared so its normal update resumes. The slot becomes MAG_DROPPED with id
		/// -1, which UpdateMagnetEnemies skips and FindMagnetEnemies treats as free. Slots whose
		/// enemy no longer exists keep their contents.
		/// </summary>
		public void MagDrop()
		{
			for (int i = 0; i < MAX_MAG_ENEMIES; i++)
			{
				int id = m_MagEnemy[i].m_EnemyId;
				if (id != -1 && Program.m_EnemyManager.m_Enemy[id].m_Id != -1)
				{
					Program.m_EnemyManager.m_Enemy[id].m_Velocity.Y = -0.07f;
					Program.m_EnemyManager.m_Enemy[id].m_bDying = false;
					
					m_MagEnemy[i].m_EnemyId = -1;
					m_MagEnemy[i].m_State = MAG_DROPPED;
					m_MagEnemy[i].m_Timer = 0;
					m_MagEnemy[i].m_bInPosition = false;
					m_MagEnemy[i].m_OrgY = 0;
					m_MagEnemy[i].m_PitchOffset = 0;

				}
			}
		}
		/// <summary>
		/// Frees every slot holding id, so duplicate entries are all cleared. The enemy itself is
		/// not touched.
		/// </summary>
		public void MagRemove(int id)
		{
			for (int i = 0; i < MAX_MAG_ENEMIES; i++)
			{
				if( m_MagEnemy[i].m_EnemyId == id)
				{
					m_MagEnemy[i].m_EnemyId = -1;
					m_MagEnemy[i].m_State = MAG_NONE;
					m_MagEnemy[i].m_Timer = 0;
					m_MagEnemy[i].m_bInPosition = false;
					m_MagEnemy[i].m_OrgY = 0f;
					m_MagEnemy[i].m_PitchOffset = 0f;
				}
			}
		}
		/// <summary>
		/// Clears only occupied slots; a MAG_DROPPED slot already has id -1 and keeps its state.
		/// </summary>
		public void MagRemoveAll()
		{
			for (int i = 0; i < MAX_MAG_ENEMIES; i++)
			{
				if (m_MagEnemy[i].m_EnemyId != -1)
				{
					m_MagEnemy[i].m_EnemyId = -1;
					m_MagEnemy[i].m_State = MAG_NONE;
					m_MagEnemy[i].m_Timer = 0;
					m_MagEnemy[i].m_bInPosition = false;
					m_MagEnemy[i].m_OrgY = 0f;
					m_MagEnemy[i].m_PitchOffset = 0f;
				}
			}
		}
		/// <summary>
		/// Counts every slot holding an id whatever its state, so grabs still in MAG_START count as
		/// well as those on the cable.
		/// </summary>
		public int MagEnemyCount()
		{
			int count = 0;
			for (int i = 0; i < MAX_MAG_ENEMIES; i++)
			{
				if (m_MagEnemy[i].m_EnemyId != -1){ count++; }
			}
			return count;
		}





		//heli boss
		public void StartHeliBoss()
		{
			m_Rotation.Y = (float)(Math.PI * 0.5);
			m_Velocity = new Vector2(HELIBOSS_VELX, 0);
			// The random start for m_Roll gives each boss a different sway phase.
			m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3.0f - 1.5f;			//	range -1.5, 1.5
			m_Health = 4500;
			m_MaxHealth = 4500;
			ScaleBossHealth();
			m_Position.Y = 5;
			// Each slot holds the enemy id of a missile. A slot of -1 is free for CreateMissiles
			// to fill.
			m_MissileSlots = new int[4];
			for (int i = 0; i < 4; i++)
			{
				m_MissileSlots[i] = -1;
			}
			m_SubStatus = 0;
			m_SinMotion = 0;
		}
		/// <summary>
		/// Runs the boss states in order: start, entrance, spin-and-shoot until below 60% health,
		/// then flying between corner targets while firing until health drops below zero, then
		/// leaving. The two conversation waits return early, which skips the rotation pass and
		/// height check for that frame.
		/// </summary>
		public void UpdateHeliBoss()
		{
			m_Position.X += m_Velocity.X;
			m_Position.Y += m_Velocity.Y;

			float gametime = (float)(Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds);

			if (!m_bDying)
			{
				switch (m_Status)
				{
					case HELIBOSS_START:
					{
						MediaPlayer.Play(Program.m_App.m_MountainMusic);
						// The looped heli sound is kept in m_EnemySound so the leave state can
						// stop it.
						m_EnemySound = Program.m_SoundManager.PlayLooped((int)SoundManager.SFX.HeliSound);
						m_Status = HELIBOSS_ENTRANCE;
						break;
					}
					case HELIBOSS_ENTRANCE:
					{
						// Once the boss reaches screen X under 1050 it stops and waits.
						// StartConversation is called each frame until the entry conversation has
						// ended.
						if (m_ScreenPos.X < 1050)
						{
							m_Velocity.X = 0;
							if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L10_HeliBoss_Enter])
							{
								Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L10_HeliBoss_Enter);
								return;
							}
							else
							{
								m_Status = HELIBOSS_SPINSHOOT;
								MediaPlayer.Play(Program.m_App.m_DanceMusic);
							}

						}
						break;
					}
					case HELIBOSS_SPINSHOOT:
					{
						//	bob up and down
						m_Velocity.Y = (float)System.Math.Sin(m_SinMotion) * 0.03f;
						// The bob phase advances 0.18 per frame and wraps at 2π, about 35 frames
						// per cycle. At its peaks the vertical speed of ±0.03 passes the 0.02
						// banking threshold.
						m_SinMotion += 0.18f;
						if (m_SinMotion > (2*3.1415927f))
						{
							m_SinMotion = 0.0f;
						}

						// With a max health of 4500, the switch comes once health falls below
						// 2700. Spinning and firing still run for this frame.
						if (m_Health < (int)((float)m_MaxHealth * 0.6f))
						{
							m_Status = HELIBOSS_PICK_TARGET_POS;
							m_Velocity.Y = 0;
							MediaPlayer.Play(Program.m_App.m_BumblebeeMusic);
						}

						m_Rotation.Y += 0.05f;
						// The boss tries one missile per 500 ms. CreateMissiles adds nothing when
						// all four slots are taken, and none of these methods sets a slot back to
						// -1.
						if (m_NextFire < gametime)
						{
							//	talk?
							if (Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L10_HeliBoss_Enter])
							{
								m_NextFire = gametime + 500;
								CreateMissiles();
							}
						}
						break;
					}
					case HELIBOSS_PICK_TARGET_POS:
					{
						// Next(0, 4) yields 0 to 3. A roll equal to the current target is bumped
						// by one with wrap-around, so the same value never repeats: a current
						// value of 3 with a roll of 3 gives 0.
						int newSub = Program.m_App.m_Rand.Next(0, 4);
						if (newSub == m_SubStatus)
						{
							newSub++;
							if (newSub > 3)
							{
								newSub = 0;
							}
						}
						
						// HeliBossTakeDamage never kills the boss, so negative health is the
						// defeat signal. The boss is sent to HELIBOSS_POS_TOP_RIGHT, where the
						// move state switches to leaving.
						if (m_Health < 0)
						{
							newSub = HELIBOSS_POS_TOP_RIGHT;
						}

						m_SubStatus = newSub;
						m_Status = HELIBOSS_MOVE_TO_TARGET;

						break;
					}
					case HELIBOSS_MOVE_TO_TARGET:
					{
						// Velocity is zeroed so position comes only from SmoothStep. An amount of
						// 0.07 smooths to about 0.014, so each frame covers roughly 1.4% of the
						// remaining gap.
						m_Velocity = Vector2.Zero;
						Vector2 target = Vector2.Zero;
						switch (m_SubStatus)
						{
							case HELIBOSS_POS_TOP_LEFT: target = TOPLEFT; break;
							case HELIBOSS_POS_BOTTOM_LEFT: target = BOTTOMLEFT; break;
							case HELIBOSS_POS_TOP_RIGHT: target = TOPRIGHT; break;
							case HELIBOSS_POS_BOTTOM_RIGHT: target = BOTTOMRIGHT; break;
						}
						m_Position.X = MathHelper.SmoothStep(m_Position.X, target.X, 0.07f);
						m_Position.Y = MathHelper.SmoothStep(m_Position.Y, target.Y, 0.07f);

						// Arrival means a squared distance under 1, i.e. within one unit. The
						// break on leaving exits this case and skips the turn and firing below for
						// that frame.
						float dist = (m_Position - target).LengthSquared();
						if (dist < 1)
						{
							//	we've gotta check here for drweevil!
							if (m_Health < 0 && m_SubStatus == HELIBOSS_POS_TOP_RIGHT)
							{
								m_Status = HELIBOSS_LEAVE;
								break;
							}
							else
							{
								m_Status = HELIBOSS_PICK_TARGET_POS;
							}
						}

						// The boss turns toward yaw π/2 on the positive X side and -π/2 otherwise.
						if (m_Position.X > 0)
						{
							m_Rotation.Y = Maths.Fn.ClerpT(m_Rotation.Y, (float)(Math.PI * 0.5), 0.02f, 0.1f);
						}
						else
						{
							m_Rotation.Y = Maths.Fn.ClerpT(m_Rotation.Y, (float)(Math.PI * -0.5), 0.02f, 0.1f);
						}

						if (m_NextFire < gametime)
						{
							m_NextFire = gametime + 500;
							CreateMissiles();
						}

						break;
					}
					case HELIBOSS_LEAVE:
					{
						// Like the entrance, this waits on the leave conversation by restarting it
						// each frame and returning. Once it has ended, the boss explodes, 75000
						// points are added, the level ends and every enemy is deleted, this one
						// included.
						if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L10_HeliBoss_Leave])
						{
							Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L10_HeliBoss_Leave);
							return;
						}
						m_EnemySound.Stop();
						CreateKABoomExplosion(Vector2.Zero);
						CreateLargeExplosionBranches();
						CreateLargeExplosion(Vector2.Zero);
						Program.m_SoundManager.Play((int)SoundManager.SFX.LargeExplosionSound);

						Program.m_App.m_Bloom.StartCaughtFlyEffect();

						if (Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L10_HeliBoss_Leave])
						{
							Program.m_PlayerManager.AddScore(75000);
						
							Program.m_App.SetLevelEnd();
							Program.m_EnemyManager.DeleteAll();
						}

						break;
					}

				}
			}

			UpdateHeliBossRotation();
			HeliBossCheckDead();
		}
		/// <summary>
		/// Fills only the first free slot of the four, so at most one missile is made per call.
		/// Each is a new HBMISSILE enemy placed at the boss, with m_LinkId pointing back to the
		/// boss id.
		/// </summary>
		private void CreateMissiles()
		{

			int enemyid;

			//	fire missiles

			if (m_MissileSlots[0] == -1)
			{
				enemyid = Program.m_EnemyManager.Create((int)Trigger.OBJ.HBMISSILE, -1, Vector2.Zero, -1, -1);

				Program.m_EnemyManager.m_Enemy[enemyid].m_Position = this.m_Position;
				Program.m_EnemyManager.m_Enemy[enemyid].m_LinkId = m_Id;
				m_MissileSlots[0] = enemyid;
			}
			else if (m_MissileSlots[1] == -1)
			{
				enemyid = Program.m_EnemyManager.Create((int)Trigger.OBJ.HBMISSILE, -1, Vector2.Zero, -1, -1);
				
				Program.m_EnemyManager.m_Enemy[enemyid].m_Position = this.m_Position;
				Program.m_EnemyManager.m_Enemy[enemyid].m_LinkId = m_Id;
				m_MissileSlots[1] = enemyid;
			}
			else if (m_MissileSlots[2] == -1)
			{
				enemyid = Program.m_EnemyManager.Create((int)Trigger.OBJ.HBMISSILE, -1, Vector2.Zero, -1, -1);

				Program.m_EnemyManager.m_Enemy[enemyid].m_Position = this.m_Position;
				Program.m_EnemyManager.m_Enemy[enemyid].m_LinkId = m_Id;
				m_MissileSlots[2] = enemyid;
			}
			else if (m_MissileSlots[3] == -1)
			{
				enemyid = Program.m_EnemyManager.Create((int)Trigger.OBJ.HBMISSILE, -1, Vector2.Zero, -1, -1);

				Program.m_EnemyManager.m_Enemy[enemyid].m_Position = this.m_Position;
				Program.m_EnemyManager.m_Enemy[enemyid].m_LinkId = m_Id;
				m_MissileSlots[3] = enemyid;
			}
		}
		/// <summary>
		/// Uses the same roll and pitch rules as SharkUpdateRotation: roll shrinks near height 0.9,
		/// and pitch follows vertical speed above 0.02, clamped to ±0.47.
		/// </summary>
		private void UpdateHeliBossRotation()
		{
			float fTopCheck = (m_Position.Y - 0.9f);

			//	roll side to side
			if (!m_bDying)
			{
				float fBottomForce = System.Math.Min(1.0f, fTopCheck);
				float fSin = ((float)System.Math.Sin(m_Roll)) * 0.3f * fBottomForce;
				m_Roll += 0.08335f;
				m_Rotation.Z = fSin;
			}
			else
			{
				m_Rotation.Z += m_fDeathRotation;
			}

			m_Rotation.X *= 0.95f;
			if (!m_bDying)
			{
				//	bank with climbing and diving
				if (System.Math.Abs(m_Velocity.Y) > 0.02f)
				{
					m_Rotation.X += m_Velocity.Y;
				}
			}
			else
			{
				//	dive
				if (System.Math.Abs(m_Velocity.Y) > 0.02f)
				{
					m_Rotation.X += m_Velocity.Y;
				}
			}


			if (m_Rotation.X > 0.47f){m_Rotation.X = 0.47f;}
			if (m_Rotation.X < -0.47f){m_Rotation.X = -0.47f;}
		}
		/// <summary>
		/// Damage never triggers death here, since UpdateHeliBoss watches for health below zero.
		/// Every hit, even on negative health, scores 100 × the difficulty multiplier for an active
		/// owning player.
		/// </summary>
		private bool HeliBossTakeDamage(int damage, int ownerId)
		{
			m_Health -= damage;
			m_FlashModel = Actor.FLASH_ON;
            if (ownerId != -1 && Program.m_PlayerManager.m_Player[ownerId].m_Id != -1)
            {
                Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += 100 * Program.m_App.DifficultyScoreMultiplier();
            }
			return true;
		}
		private void HeliBossCheckDead()
		{
			// Leaving the 0.9 to 10 height band crashes the boss with the same effects as the
			// shark. Unlike the shark, it stays in the enemy manager and m_EnemySound is not
			// stopped.
			if (m_Position.Y < 0.9f || m_Position.Y > 10f)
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
		//	drweevil
		public void StartDrWeevil()
		{
			// Uses the same setup as StartHeliBoss, with 999 health and DRWEEVIL_VELX.
			// m_MissileSlots is not created here, and the shield starts at -1 with
			// m_AllMissilesOut false.
			m_Rotation.Y = (float)(Math.PI * 0.5);
			m_Velocity = new Vector2(DRWEEVIL_VELX, 0);
			m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3.0f - 1.5f;			//	range -1.5, 1.5
			m_Health = 999;
			m_MaxHealth = 999;
			ScaleBossHealth();
			m_Position.Y = 5;
			m_SinMotion = 0;
			m_AllMissilesOut = false;
			m_ShieldId = -1;
		}
	}
}
