/*
 * Runs the per-frame behaviour of several enemy kinds that share the partial Enemy class: a jeep
 * and the missile it carries, a boss-mounted missile, a diving Stuka, a Sam base, a medal pickup
 * and mud. Most kinds use a Start method that sets health, velocity and rotation, an Update method
 * that adds velocity to position and then runs a bounds test, and a TakeDamage method. TakeDamage
 * flashes the model and, the first time health goes below zero, sets the enemy dying, spawns
 * effects and credits the owning player with a score scaled by difficulty. Missiles linked through
 * m_LinkId ride on their parent during a warm-up state and launch along a direction taken from the
 * parent's rotation. All of this shares the Program-wide managers (enemies indexed by id, players,
 * sound, particles) and the App's game clock, random generator and scroll speed.
 */
using Microsoft.Xna.Framework;
using System;

namespace AppNamespace
{
    public partial class Enemy : Actor
    {
        private const int SCREEN_X_LEFT = 1000;
        private const int SCREEN_X_RIGHT = 280;
        private const int SCREEN_BOTTOM = 700;
        /// <summary>
        /// About π/2 radians. It is the starting yaw for most kinds here and the base pitch for
        /// missiles, and missile launch windows are measured as ±0.2 around it.
        /// </summary>
        private const float ZERO_ROT_Y = 1.5707964f;

        /// <summary>
        /// This is the Stuka's base X speed per frame. The curve subtracts its sine term from it,
        /// and a shot-down Stuka drifts at this speed.
        /// </summary>
        private const float STUKA_VELX = -0.07f;
        /// <summary>
        /// These scale the random bullet direction. Next(100)*0.005 lies in 0..0.495, so X
        /// magnitude reaches about 0.876 and Y about 0.258 after the +0.01.
        /// </summary>
        private const float STUKA_BULLET_X = -1.75f;
        private const float STUKA_BULLET_Y = -0.5f;

        /// <summary>
        /// Takes damage without ever setting dying, so this kind only ends through the bounds test.
        /// It credits 100 × multiplier on every hit rather than only on a kill. An ownerId of -1,
        /// or a player slot whose m_Id is -1, credits nobody.
        /// </summary>
        private bool JeepBossTakeDamage(int damage, int ownerId)
        {
            m_Health -= damage;
            m_FlashModel = Actor.FLASH_ON;


            if (ownerId != -1)
            {
                if (Program.m_PlayerManager.m_Player[ownerId].m_Id != -1)
                {
                    Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += (100 * Program.m_App.DifficultyScoreMultiplier());
                }
            }
            return (true);
        }


        /// <summary>
        /// The wreck counts as gone once Y leaves [0, 10]. It sets dying and dead in the same call
        /// and fires three small explosion branches at one offset.
        /// </summary>
        private void JeepBossCheckDead()
        {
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



        /// <summary>
        /// Places the jeep on the ground plane (Y 0) at depth -14, moving along X only. Health 199
        /// means damage must total at least 200 to kill it, because TakeDamage needs health below
        /// zero.
        /// </summary>
        public void StartJeep()
        {
            m_Position.Y = 0;
            m_ZDistance = -14;
            m_Rotation.Y = ZERO_ROT_Y;
            m_Velocity = new Vector2(JEEP_VELX, 0);
            m_Roll = 0;
            m_Health = 199;
            m_MaxHealth = 199;
        }

        /// <summary>
        /// While alive the jeep moves by its own velocity. Once dying it only slides left by the
        /// scroll speed and keeps its Y velocity.
        /// </summary>
        public void UpdateJeep()
        {

            if (!m_bDying)
            {
                m_Position.X += m_Velocity.X;
                m_Position.Y += m_Velocity.Y;

                // m_BoneRot lives on the App, so each live jeep adds 0.1 + velocity.X to it every
                // frame. For example, a velocity.X of -0.05 adds 0.05.
                Program.m_App.m_BoneRot += 0.1f + (m_Velocity.X * 1.0f);
            }
            else
            {
                m_Position.X -= Program.m_App.m_ScrollSpeed;
                m_Position.Y += m_Velocity.Y;
            }



            float time = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;

            // Firing continues after death only while m_AttachedToMagnet is not -1.
            if (m_bDying == false || m_AttachedToMagnet != -1)
            {
                if (m_NextFire < time)
                {
                    // The jeep holds fire until its screen X is under 900. m_NextFire is not
                    // advanced while it waits, so it fires on the first frame it crosses.
                    if (m_ScreenPos.X < 900)
                    {
                        // Create returns -1 when no enemy slot is free. Otherwise the new missile
                        // starts at the jeep and links back to it, so UpdateJeepMissile mounts it
                        // on this jeep.
                        int missileId = Program.m_EnemyManager.Create((int)Trigger.OBJ.JEEP_MISSILE, -1, Vector2.Zero, -1, -1);
                        if (missileId != -1)
                        {
                            Program.m_EnemyManager.m_Enemy[missileId].m_Position = m_Position;
                            Program.m_EnemyManager.m_Enemy[missileId].m_LinkId = m_Id;
                        }
                        // The 5500 ms delay is set even when Create failed, so a failed spawn
                        // waits a full cycle instead of retrying next frame.
                        m_NextFire = time + 5500;
                    }
                }
            }

            JeepCheckDead();

        }


        /// <summary>
        /// Only the first drop below zero runs the kill branch, because m_bDying is checked. Later
        /// hits only subtract and flash. A kill credits 750 × multiplier.
        /// </summary>
        private bool JeepTakeDamage(int damage, int ownerId)
        {
            m_Health -= damage;
            if (m_Health < 0 && m_bDying == false)
            {
                SetDying();
                // X velocity is zeroed here. UpdateJeep's dying branch uses scroll speed for X
                // anyway, and only Y velocity still moves the wreck.
                m_Velocity.X = 0;
                m_DeathSmokeId = CreateDeathSmokeSmall(new Vector2(-50, -70));
                CreateBoomLargeEmitter(new Vector2(-400, -250));
                CreateUpExplosion();
                CreateSmallExplosion2();

                Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);
                m_bDiving = true;


                if (ownerId != -1)
                {
                    if (Program.m_PlayerManager.m_Player[ownerId].m_Id != -1)
                    {
                        Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += (750 * Program.m_App.DifficultyScoreMultiplier());
                    }
                }
                // Death spin is a random integer in -100..99 times 0.001, and can be either
                // sign.
                m_fDeathRotation = ((Program.m_App.m_Rand.Next(-100, 100)) * 0.001f);

                // The wreck's yaw is knocked by a random integer in -30..29 times 0.01.
                m_Rotation.Y = ZERO_ROT_Y + (Program.m_App.m_Rand.Next(-30, 30) * 0.01f);

            }
            m_FlashModel = Actor.FLASH_ON;
            return (true);
        }


        /// <summary>
        /// Uses the same [0, 10] Y bounds as the boss version but larger explosions. It sets dying
        /// and dead together.
        /// </summary>
        private void JeepCheckDead()
        {
            if (m_Position.Y < 0 || m_Position.Y > 10)
            {
                m_bDying = true;
                CreateCrashEmitter();
                CreateLargeExplosionBranches();
                CreateLargeExplosion(Vector2.Zero);
                Program.m_SoundManager.Play((int)SoundManager.SFX.GroundExplodeSound);
                m_bDead = true;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////

        public void StartHeliBossMissile()
        {
            // Pitch and yaw both start at ZERO_ROT_Y, and roll is random in [-1.5, 1.5). Turn rate
            // falls in [0.04, 0.08) and damage immunity lasts 1000 ms. Zero velocity plus
            // MISSILE_WAITING keeps the missile still until the update state machine moves it. The
            // trail id is kept so the bounds check can delete the trail.
            m_Rotation.Y = ZERO_ROT_Y;
            m_Rotation.X = ZERO_ROT_Y;
            m_Roll = ((float)Program.m_App.m_Rand.NextDouble() * 3) - 1.5f;
            m_Health = 19;
            m_MaxHealth = 19;
            m_TurnRate = 0.04f + (float)Program.m_App.m_Rand.NextDouble() * 0.04f;
            m_InvulnerableTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 1000;
            m_Status = MISSILE_WAITING;
            m_Velocity = Vector2.Zero;

            m_SmokeTrailId = CreateMissileTrail();

        }

        /// <summary>
        /// The state machine runs WAITING for one frame, then WARMUP, where the missile is glued to
        /// its parent until m_NextFire passes, then LAUNCH. Position moves by velocity first in
        /// every state. The bounds check runs last in every state.
        /// </summary>
        public void UpdateHeliBossMissile()
        {


            m_Position.X += m_Velocity.X;
            m_Position.Y += m_Velocity.Y;

            Vector2 pos = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Program.m_PlayerManager.FindNearestScreenPos(pos);
            float currentTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;

            switch (m_Status)
            {
                case MISSILE_WAITING:
                    m_Status = MISSILE_WARMUP;
                    // Next(0, 500) gives 0..499. For example, at currentTime 10000 the launch time
                    // lands in 10500..10999.
                    m_NextFire = currentTime + 500 + Program.m_App.m_Rand.Next(0, 500);
                    break;
                case MISSILE_WARMUP:
                    // The parent counts as alive only while the link is set and that enemy slot
                    // still holds an id.
                    if (m_LinkId != -1 && Program.m_EnemyManager.m_Enemy[m_LinkId].m_Id != -1)
                    {

                        m_Rotation = Program.m_EnemyManager.m_Enemy[m_LinkId].m_Rotation;

                        // Yaw, pitch and roll come from the parent's Y, X and Z rotation, matching
                        // the rotation copied just above.
                        Matrix rotMat = Matrix.CreateFromYawPitchRoll(Program.m_EnemyManager.m_Enemy[m_LinkId].m_Rotation.Y, Program.m_EnemyManager.m_Enemy[m_LinkId].m_Rotation.X, Program.m_EnemyManager.m_Enemy[m_LinkId].m_Rotation.Z);


                        Vector3 mountOffset = Vector3.Zero;


                        // The missile's slot index selects its mount offset on the parent. If its
                        // id is in no slot, the offset stays zero and it sits at the parent's
                        // origin.
                        for (int i = 0; i < 4; i++)
                        {
                            if (m_MissileSlots[i] == m_Id)
                            {
                                switch (i)
                                {
                                    case 0: mountOffset = new Vector3(-2.4f, -0.3f, 0.0f); break;
                                    case 1: mountOffset = new Vector3(-1.5f, 0.0f, 0.0f); break;
                                    case 2: mountOffset = new Vector3(2.4f, -0.3f, 0.0f); break;
                                    case 3: mountOffset = new Vector3(1.5f, 0.0f, 0.0f); break;
                                }
                            }
                        }


                        // The offset is turned into the parent's orientation. Its X/Y go onto
                        // position and its Z onto depth. For example, slot 0 under a zero rotation
                        // puts the missile at parent + (-2.4, -0.3).
                        mountOffset = Vector3.Transform(mountOffset, rotMat);
                        m_Position = Program.m_EnemyManager.m_Enemy[m_LinkId].m_Position + new Vector2(mountOffset.X, mountOffset.Y);
                        m_ZDistance = Program.m_EnemyManager.m_Enemy[m_LinkId].m_ZDistance + mountOffset.Z;


                        // The shake is renewed every warm-up frame for both parent and missile, so
                        // it lasts until about 1000 ms after launch.
                        Program.m_EnemyManager.m_Enemy[m_LinkId].SetShake(0.1f, 1000);

                        SetShake(0.1f, 1000);

                        // While the parent spins, m_NextFire is pushed 100 ms ahead each frame
                        // unless the normalised yaw is within ±0.2 of ZERO_ROT_Y. Setting it to 0
                        // then lets the launch through immediately, overriding the random delay.
                        if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_Status == HELIBOSS_SPINSHOOT)
                        {
                            m_Rotation.Y = Maths.Fn.NormRot(m_Rotation.Y);


                            if (m_Rotation.Y < ZERO_ROT_Y - 0.2f || m_Rotation.Y > ZERO_ROT_Y + 0.2f)
                            {
                                m_NextFire = currentTime + 100;
                            }
                            else
                            {
                                m_NextFire = 0;
                            }
                        }

                        // While the parent moves to its target, launch is allowed when yaw is
                        // within ±0.2 of either +ZERO_ROT_Y or -ZERO_ROT_Y. In other parent states
                        // the delay set in WAITING stands.
                        if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_Status == HELIBOSS_MOVE_TO_TARGET)
                        {
                            m_Rotation.Y = Maths.Fn.NormRot(m_Rotation.Y);

                            if ((m_Rotation.Y > ZERO_ROT_Y - 0.2f && m_Rotation.Y < ZERO_ROT_Y + 0.2f) || (m_Rotation.Y > -ZERO_ROT_Y - 0.2f && m_Rotation.Y < -ZERO_ROT_Y + 0.2f))
                            {
                                m_NextFire = 0;
                            }
                            else
                            {
                                m_NextFire = currentTime + 100;
                            }
                        }


                    }
                    else
                    {
                        // A missile whose parent is gone launches on this frame and drops its
                        // link, so the firing block takes the unlinked path.
                        m_NextFire = 0;
                        m_LinkId = -1;
                    }





                    // ROCKET FIRING CODE
                    if (m_NextFire < currentTime)
                    {
                        if (m_LinkId != -1 && Program.m_EnemyManager.m_Enemy[m_LinkId].m_Id != -1)
                        {
                            // Velocity is the parent's local +Z axis after rotation, kept in XY
                            // and scaled by -0.2. For example, parent yaw ZERO_ROT_Y with zero
                            // pitch and roll turns (0,0,1) into about (1,0,0), giving velocity
                            // about (-0.2, 0).
                            Matrix rot = Matrix.CreateFromYawPitchRoll(Program.m_EnemyManager.m_Enemy[m_LinkId].m_Rotation.Y, Program.m_EnemyManager.m_Enemy[m_LinkId].m_Rotation.X, Program.m_EnemyManager.m_Enemy[m_LinkId].m_Rotation.Z);
                            Vector3 localZ = new Vector3(0, 0, 1);
                            Vector3 result = Vector3.Transform(localZ, rot);

                            m_Velocity = new Vector2(result.X, result.Y) * -0.2f;
                            // Horizontal speed is scaled by a random factor in [0.9, 1.1).
                            m_Velocity.X *= 0.9f + ((float)Program.m_App.m_Rand.NextDouble() * 0.2f);


                            // The missile and its parent are both immune to enemy collisions for
                            // 3000 ms, so the launch does not hit its own carrier.
                            m_InvulnerableEnemyTime = currentTime + 3000.0f;
                            Program.m_EnemyManager.m_Enemy[m_LinkId].m_InvulnerableEnemyTime = currentTime + 3000.0f;
                        }
                        else
                        {
                            // An unlinked missile flies straight left at 0.2 per frame.
                            m_Velocity = new Vector2(-0.2f, 0);
                        }






                        // Any slot entry holding this missile's id is set to -1, so the warm-up
                        // slot search no longer matches it.
                        for (int i = 0; i < 4; i++)
                        {
                            if (m_MissileSlots[i] == m_Id)
                            {
                                m_MissileSlots[i] = -1;
                            }

                        }

                        // A stronger 0.25 shake marks the launch itself.
                        m_Status = MISSILE_LAUNCH;
                        SetShake(0.25f, 1000);
                        Program.m_SoundManager.Play((int)SoundManager.SFX.MissileLaunchSound);
                    }
                    break;
                // Only launched missiles test enemy collisions and spin.
                case MISSILE_LAUNCH:
                    CheckEnemyCollision();
                    HeliBossMissileUpdateRotation();
                    break;

            }
            HeliBossMissileCheckDead();

        }

        /// <summary>
        /// A live missile spins its Z rotation 0.1 rad per frame. A dying one turns Z by
        /// m_fDeathRotation and X by twice that.
        /// </summary>
        private void HeliBossMissileUpdateRotation()
        {
            if (m_bDying == false)
            {
                m_Rotation.Z += 0.1f;
            }

            else
            {
                m_Rotation.Z += m_fDeathRotation;
                m_Rotation.X += m_fDeathRotation * 2;

            }
        }

        /// <summary>
        /// With health 19, a kill needs at least 20 total damage. Only the kill credits 500 ×
        /// multiplier. Death spin is -0.1..0.099 per frame.
        /// </summary>
        private bool HeliBossMissileTakeDamage(int damage, int ownerId)
        {
            m_Health -= damage;
            if (m_Health < 0 && m_bDying == false)
            {
                SetDying();
                m_Velocity.X = -0.07f;
                // The wreck falls at 0.025-0.065 per frame while drifting back at 0.07.
                m_Velocity.Y = -0.025f - ((float)Program.m_App.m_Rand.NextDouble() * 0.04f);
                m_DeathSmokeId = CreateDeathSmoke();
                m_DeathSparksId = CreateDeathSparks(Vector2.Zero);
                CreateBoomEmitter(new Vector2(0, -60));
                Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);
                m_bDiving = true;

                if (ownerId != -1)
                {
                    if (Program.m_PlayerManager.m_Player[ownerId].m_Id != -1)
                    {
                        Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += (500 * Program.m_App.DifficultyScoreMultiplier());
                    }
                }
                m_fDeathRotation = ((Program.m_App.m_Rand.Next(-100, 100)) * 0.001f);
            }
            m_FlashModel = Actor.FLASH_ON;
            return (true);
        }

        /// <summary>
        /// The missile is removed once it leaves Y [0, 20] or X [-9, 9]. The smoke trail is deleted
        /// only when a trail id was recorded.
        /// </summary>
        private void HeliBossMissileCheckDead()
        {
            if (m_Position.Y < 0 || m_Position.Y > 20 || m_Position.X > 9 || m_Position.X < -9)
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


        ///////////////////////////////////////////////////////////////////////////////////////////
        

        public void StartStuka()
        {
            // The Stuka drifts left at STUKA_VELX. The random m_Roll is the starting phase of the
            // wing wobble in StukaUpdateRotation. Health is 39.
            m_Rotation.Y = ZERO_ROT_Y;
            m_Velocity = new Vector2(STUKA_VELX, 0);
            m_Roll = ((float)Program.m_App.m_Rand.NextDouble() * 3) - 1.5f;
            m_Health = 39;
            m_MaxHealth = 39;

            m_SmokeTrailId = CreateSmokeTrail();
            

        }

        /// <summary>
        /// Position moves every frame, even while dying. A live Stuka follows a sine dive inside
        /// the curve window (screen X between CURVE_END and CURVE_START, screen Y between 10 and
        /// SCREEN_BOTTOM) and flies flat outside it.
        /// </summary>
        public void UpdateStuka()
        {
            m_Position.X += m_Velocity.X;
            m_Position.Y += m_Velocity.Y;
            if (!m_bDying)
            {
                if (m_ScreenPos.X < CURVE_START && m_ScreenPos.X > CURVE_END && m_ScreenPos.Y > 10 && m_ScreenPos.Y < SCREEN_BOTTOM)
                {

                    // The distance past CURVE_END is scaled by CURVE_RANGE and turned around, then
                    // clamped to [0, 1]. For example, a screen X of CURVE_END + CURVE_RANGE/2
                    // gives 0.5.
                    float move = 1.0f - ((m_ScreenPos.X - CURVE_END) / CURVE_RANGE);
                    if (move > 1.0f) { move = 1.0f; }
                    if (move < 0.0f) { move = 0.0f; }

                    // sin(move·3.14)·0.1 is near 0 at both ends and peaks at 0.1 when move is 0.5.
                    float moveSin = (float)Math.Sin(move * 3.14f) * 0.1f;


                    // Y velocity takes the sign of m_DiveDir. X speeds up by the same amount, so
                    // at the peak X is -0.07 - 0.1 = -0.17.
                    m_Velocity.Y = moveSin * m_DiveDir;
                    m_Velocity.X = STUKA_VELX - moveSin;



                    // m_bBulletDone latches after one shot, so each plane fires at most once while
                    // it is in the window.
                    if (m_bBulletDone == false)
                    {
                        // The shot triggers once the plane passes a random point left of
                        // CURVE_START, so shots from several planes are staggered.
                        if (m_ScreenPos.X < CURVE_START - Program.m_App.m_Rand.Next(50))
                        {
                            // Worked example: Next(100) = 50 gives 0.25 × -1.75 + 0.01 = -0.4275
                            // for X and 0.25 × -0.5 + 0.01 = -0.115 for Y. Each sign is then
                            // flipped with odds of one half.
                            float bulletDirX = Program.m_App.m_Rand.Next(100) * 0.005f * STUKA_BULLET_X + 0.01f;
                            float bulletDirY = Program.m_App.m_Rand.Next(100) * 0.005f * STUKA_BULLET_Y + 0.01f;
                            if (Program.m_App.m_Rand.NextDouble() > 0.5) bulletDirX = -bulletDirX;
                            if (Program.m_App.m_Rand.NextDouble() > 0.5) bulletDirY = -bulletDirY;

                            // The bullet starts in screen coordinates, offset 30 in -X and 30 in
                            // +Y from the plane.
                            Vector2 StartPos = new Vector2(m_ScreenPos.X - 30, m_ScreenPos.Y + 30);
                            Vector2 Dir = new Vector2(bulletDirX, bulletDirY);


                            Program.m_BulletManager.Create((int)Trigger.OBJ.STUKA, Program.m_App.m_Bullet2Texture, StartPos, Dir, -1);

                            Program.m_SoundManager.Play((int)SoundManager.SFX.BulletSound);
                            m_bBulletDone = true;
                        }
                    }
                }
                else
                {
                    // Outside the window, flight is flat at STUKA3_VELX. m_DiveDir is re-chosen
                    // every frame here, so the value set just before the plane enters the window
                    // governs the whole dive.
                    m_Velocity.Y = 0;
                    m_Velocity.X = STUKA3_VELX;
                    if (m_ScreenPos.Y > 300)
                    {
                        m_DiveDir = 1;
                    }
                    else
                    {
                        m_DiveDir = -1;
                    }
                }
            }


            // Rotation and the bounds check run every frame, dying or not.
            StukaUpdateRotation();

            StukaCheckDead();

        }

        /// <summary>
        /// Wing wobble is sin(m_Roll)·0.3·min(1, Y - 0.9), with m_Roll advancing 0.08335 per frame.
        /// Near the 0.9 floor the wobble shrinks; for example, at Y = 1.4 the bank stays within
        /// ±0.15.
        /// </summary>
        private void StukaUpdateRotation()
        {
            float ty = m_Position.Y - 0.9f;

            if (m_bDying == false)
            {
                float val = Math.Min(1, ty);

                m_Rotation.Z = (float)Math.Sin(m_Roll) * 0.3f * val;
                m_Roll += 0.08335f;
            }

            else
            {
                m_Rotation.Z += m_fDeathRotation;
            }


            // Pitch decays by 5% per frame (0.4 becomes 0.38). It gains the Y velocity only when
            // that exceeds 0.02 in size, so the pitch follows a dive and levels out afterwards.
            m_Rotation.X *= 0.95f;

            if (m_bDying == false)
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


            // Pitch is clamped to ±0.47 after the decay and the velocity kick.
            if (m_Rotation.X > 0.47f) { m_Rotation.X = 0.47f; }
            if (m_Rotation.X < -0.47f) { m_Rotation.X = -0.47f; }

        }

        /// <summary>
        /// With health 39, a kill needs at least 40 total damage. The wreck keeps drifting left and
        /// falls at 0.04..0.08 per frame. The explosion sound plays twice, and the kill credits
        /// 1000 × multiplier.
        /// </summary>
        private bool StukaTakeDamage(int damage, int ownerId)
        {
            m_Health -= damage;
            if (m_Health < 0 && m_bDying == false)
            {
                SetDying();
                m_Velocity.X = STUKA_VELX;
                m_Velocity.Y = -0.04f - ((float)Program.m_App.m_Rand.NextDouble() * 0.04f);
                m_DeathSmokeId = CreateDeathSmoke();
                m_DeathSparksId = CreateDeathSparks(Vector2.Zero);
                CreateBoomEmitter(new Vector2(0, -60));
                Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);
                Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);
                m_bDiving = true;

                if (ownerId != -1)
                {
                    if (Program.m_PlayerManager.m_Player[ownerId].m_Id != -1)
                    {
                        Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += (1000 * Program.m_App.DifficultyScoreMultiplier());
                    }
                }
                m_fDeathRotation = ((Program.m_App.m_Rand.Next(-100, 100)) * 0.001f);
            }
            m_FlashModel = Actor.FLASH_ON;
            return (true);
        }

        /// <summary>
        /// The lower bound here is 0.9, the same floor StukaUpdateRotation measures its wobble
        /// from. The looping enemy sound is stopped if present, and the enemy is removed from
        /// EnemyManager at once.
        /// </summary>
        private void StukaCheckDead()
        {
            if (m_Position.Y < 0.9 || m_Position.Y > 10)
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
        ///////////////////////////////////////////////////////////////////////////////////////////


        public void StartSam()
        {
            // The Sam sits on the ground plane at depth -14 and moves left at the scroll speed
            // read once here. Later changes to the scroll speed do not reach it. Health is 4999.
            m_Position.Y = 0;
            m_ZDistance = -14;
            m_Rotation.Y = ZERO_ROT_Y;
            m_Velocity.X = -Program.m_App.m_ScrollSpeed;
            m_Velocity.Y = 0;
            m_Roll = 0;
            m_Health = 4999;
            m_MaxHealth = 4999;

            // Three BASE_MISSILE enemies start 1.8 above the base at depths -14, -13.5 and -14.5.
            // No link id is set on them.
            Vector2 newPos = new Vector2(0, 1.8f);

            int missileId = Program.m_EnemyManager.Create((int)Trigger.OBJ.BASE_MISSILE, -1, Vector2.Zero, -1, -1);
            if (missileId != -1)
            {
                Program.m_EnemyManager.m_Enemy[missileId].m_Position = m_Position + newPos;
                Program.m_EnemyManager.m_Enemy[missileId].m_ZDistance = m_ZDistance;
            }

            missileId = Program.m_EnemyManager.Create((int)Trigger.OBJ.BASE_MISSILE, -1, Vector2.Zero, -1, -1);
            if (missileId != -1)
            {
                Program.m_EnemyManager.m_Enemy[missileId].m_Position = m_Position + newPos;
                Program.m_EnemyManager.m_Enemy[missileId].m_ZDistance = m_ZDistance + 0.5f;
            }

            missileId = Program.m_EnemyManager.Create((int)Trigger.OBJ.BASE_MISSILE, -1, Vector2.Zero, -1, -1);
            if (missileId != -1)
            {
                Program.m_EnemyManager.m_Enemy[missileId].m_Position = m_Position + newPos; ;
                Program.m_EnemyManager.m_Enemy[missileId].m_ZDistance = m_ZDistance - 0.5f;
            }

        }

        /// <summary>
        /// The Sam only moves and runs its bounds test; it does not fire.
        /// </summary>
        public void UpdateSam()
        {
            m_Position.X += m_Velocity.X;
            m_Position.Y += m_Velocity.Y;

            SamCheckDead();

        }


        /// <summary>
        /// A kill stops X and sets Y velocity to -0.01. Since the base sits at Y 0, the next update
        /// moves it to -0.01 and SamCheckDead finishes it. The kill credits 5000 × multiplier.
        /// </summary>
        private bool SamTakeDamage(int damage, int ownerId)
        {
            m_Health -= damage;
            if (m_Health < 0 && m_bDying == false)
            {
                SetDying();
                m_Velocity.X = 0;
                m_Velocity.Y = -0.01f;
                m_DeathSmokeId = CreateDeathSmokeSmall(new Vector2(-50, -70));
                CreateBoomLargeEmitter(new Vector2(-400, -250));
                CreateUpExplosion();
                CreateSmallExplosion2();

                Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);

                if (ownerId != -1)
                {
                    if (Program.m_PlayerManager.m_Player[ownerId].m_Id != -1)
                    {
                        Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += (5000 * Program.m_App.DifficultyScoreMultiplier());
                    }
                }
                m_fDeathRotation = ((Program.m_App.m_Rand.Next(-100, 100)) * 0.001f);

                m_Rotation.Y = ZERO_ROT_Y + (Program.m_App.m_Rand.Next(-30, 30) * 0.01f);

            }
            m_FlashModel = Actor.FLASH_ON;
            return (true);
        }


        /// <summary>
        /// Same [0, 10] Y bounds and effects as JeepCheckDead.
        /// </summary>
        private void SamCheckDead()
        {
            if (m_Position.Y < 0 || m_Position.Y > 10)
            {
                m_bDying = true;
                CreateCrashEmitter();
                CreateLargeExplosionBranches();
                CreateLargeExplosion(Vector2.Zero);
                Program.m_SoundManager.Play((int)SoundManager.SFX.GroundExplodeSound);
                m_bDead = true;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////


        public void StartMedal()
        {
            // The medal starts with an upward speed of 0.04 and then falls by 0.001 each
            // frame.
            m_Velocity = new Vector2(MEDAL_VELX, MEDAL_VELY);
            // Scale starts at 0.1 and UpdateMedal grows it by 0.02 per frame, reaching 1 after 45
            // frames.
            m_fScale = 0.1f;

        }

        /// <summary>
        /// Gravity of 0.001 per frame is applied before the move. The 2D bounds are rebuilt each
        /// frame and then widened by 30 on every side, giving the medal a larger hit box than its
        /// model.
        /// </summary>
        public void UpdateMedal()
        {
            m_Velocity.Y -= 0.001f;
            m_Position.X += m_Velocity.X;
            m_Position.Y += m_Velocity.Y;
            CalcBounds2D(false, false);
            m_Bounds2DMax.X += 30;
            m_Bounds2DMax.Y += 30;
            m_Bounds2DMin.X -= 30;
            m_Bounds2DMin.Y -= 30;

            // Tilt is fixed at 0.2 while yaw spins 0.1 rad per frame.
            m_Rotation.Z = 0.2f;
            m_Rotation.Y += 0.1f;

            if (Program.m_App.m_bScroll)
            {
                // While the level scrolls, the medal moves left at half the scroll speed.
                m_Position.X -= Program.m_App.m_ScrollSpeed * 0.5f;
            }

            m_fScale += 0.02f;
            if (m_fScale > 1)
            {
                m_fScale = 1;
            }

            // The medal is removed and sparks are made once it falls below Y 0.65.
            if (m_Position.Y < 0.65f)
            {
                Program.m_EnemyManager.Delete(m_Id);
                CreateSparks();
            }

        }


        public void StartJeepMissile()
        {
            // Sets the same starting values as StartHeliBossMissile: 19 health, random roll and
            // turn rate, 1000 ms of damage immunity, and waiting at rest.
            m_Rotation.Y = ZERO_ROT_Y;
            m_Rotation.X = ZERO_ROT_Y;
            m_Roll = ((float)Program.m_App.m_Rand.NextDouble() * 3) - 1.5f;
            m_Health = 19;
            m_MaxHealth = 19;
            m_TurnRate = 0.04f + (float)Program.m_App.m_Rand.NextDouble() * 0.04f;
            m_InvulnerableTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 1000;
            m_Status = MISSILE_WAITING;
            m_Velocity = Vector2.Zero;

            m_SmokeTrailId = CreateMissileTrail();

        }

        /// <summary>
        /// Runs the same three-state flow as UpdateHeliBossMissile. WAITING sets a fixed 1000 ms
        /// warm-up, and the mount comes from the parent's pitch only.
        /// </summary>
        public void UpdateJeepMissile()
        {


            m_Position.X += m_Velocity.X;
            m_Position.Y += m_Velocity.Y;

            Vector2 pos = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Program.m_PlayerManager.FindNearestScreenPos(pos);
            float currentTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;

            switch (m_Status)
            {
                case MISSILE_WAITING:
                    m_Status = MISSILE_WARMUP;
                    m_NextFire = currentTime + 1000;
                    break;
                case MISSILE_WARMUP:
                    if (m_LinkId != -1 && Program.m_EnemyManager.m_Enemy[m_LinkId].m_Id != -1)
                    {
                        // Missile pitch follows the parent's pitch plus ZERO_ROT_Y.
                        m_Rotation.X = Program.m_EnemyManager.m_Enemy[m_LinkId].m_Rotation.X + ZERO_ROT_Y;
                        // A roll-only matrix of minus the parent's pitch turns the 2D offset about
                        // the Z axis. For example, parent pitch 0 leaves the offset at (1.2, 2.3),
                        // and depth sits 0.375 in front of the parent.
                        Matrix rotMat = Matrix.CreateFromYawPitchRoll(0, 0, -Program.m_EnemyManager.m_Enemy[m_LinkId].m_Rotation.X);
                        Vector2 mountOffset = new Vector2(1.2f, 2.3f);
                        mountOffset = Vector2.Transform(mountOffset, rotMat);
                        m_Position = Program.m_EnemyManager.m_Enemy[m_LinkId].m_Position + mountOffset;
                        m_ZDistance = Program.m_EnemyManager.m_Enemy[m_LinkId].m_ZDistance + 0.375f;


                        Program.m_EnemyManager.m_Enemy[m_LinkId].SetShake(0.1f, 1000);

                        SetShake(0.1f, 1000);
                    }
                    else
                    {
                        m_NextFire = 0;
                        m_LinkId = -1;
                    }



                    if (m_NextFire < currentTime)
                    {
                        // The same matrix turns (0, 1) into (sin p, cos p) for parent pitch p. For
                        // example, p = 0.3 gives about (0.296, 0.955) × 0.2, or (0.059, 0.191).
                        if (m_LinkId != -1 && Program.m_EnemyManager.m_Enemy[m_LinkId].m_Id != -1)
                        {
                            Matrix rot = Matrix.CreateFromYawPitchRoll(0, 0, -Program.m_EnemyManager.m_Enemy[m_LinkId].m_Rotation.X);
                            Vector2 up = new Vector2(0, 1);
                            m_Velocity = Vector2.Transform(up, rot);
                            m_Velocity *= 0.2f;

                            // Launcher and missile ignore enemy collisions for 200 ms after
                            // launch.
                            m_InvulnerableEnemyTime = currentTime + 200.0f;
                            Program.m_EnemyManager.m_Enemy[m_LinkId].m_InvulnerableEnemyTime = currentTime + 200.0f;

                            if (m_LinkId != -1)
                            {
                                // The missile's owner comes from the parent's m_AttachedToMagnet,
                                // so it is -1 unless the jeep is held by a magnet.
                                m_OwnerId = Program.m_EnemyManager.m_Enemy[m_LinkId].m_AttachedToMagnet;
                            }

                        }
                        else
                        {
                            // An unlinked missile goes straight up at 0.2 per frame.
                            m_Velocity = new Vector2(0f, 0.2f);
                        }

                        m_Status = MISSILE_LAUNCH;
                        SetShake(0.25f, 1000);
                        Program.m_SoundManager.Play((int)SoundManager.SFX.MissileLaunchSound);
                        // Besides the launch shake and sound, a small WHOOSH text rises from the
                        // missile.
                        CreateTextEmitterUp(App.TEXTID.WHOOSH_SMALL);

                    }
                    break;
                case MISSILE_LAUNCH:
                    CheckEnemyCollision();
                    JeepMissileUpdateRotation();
                    break;

            }
            JeepMissileCheckDead();
        }

        /// <summary>
        /// Uses the same spin rules as HeliBossMissileUpdateRotation and is only called after
        /// launch.
        /// </summary>
        private void JeepMissileUpdateRotation()
        {
            if (m_bDying == false)
            {
                m_Rotation.Z += 0.1f;
            }

            else
            {
                m_Rotation.Z += m_fDeathRotation;
                m_Rotation.X += m_fDeathRotation * 2;

            }
        }

        /// <summary>
        /// Same rules as HeliBossMissileTakeDamage: a kill needs at least 20 total damage, the
        /// wreck falls while drifting left, and the kill credits 500 × multiplier.
        /// </summary>
        private bool JeepMissileTakeDamage(int damage, int ownerId)
        {
            m_Health -= damage;
            if (m_Health < 0 && m_bDying == false)
            {
                SetDying();
                m_Velocity.X = -0.07f;
                m_Velocity.Y = -0.025f - ((float)Program.m_App.m_Rand.NextDouble() * 0.04f);
                m_DeathSmokeId = CreateDeathSmoke();
                m_DeathSparksId = CreateDeathSparks(Vector2.Zero);
                CreateBoomEmitter(new Vector2(0, -60));
                Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);
                m_bDiving = true;

                if (ownerId != -1)
                {
                    if (Program.m_PlayerManager.m_Player[ownerId].m_Id != -1)
                    {
                        Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += (500 * Program.m_App.DifficultyScoreMultiplier());
                    }
                }
                m_fDeathRotation = ((Program.m_App.m_Rand.Next(-100, 100)) * 0.001f);
            }
            m_FlashModel = Actor.FLASH_ON;
            return (true);
        }

        /// <summary>
        /// Only the Y range [0, 20] is tested here; this missile has no X limit.
        /// </summary>
        private void JeepMissileCheckDead()
        {
            if (m_Position.Y < 0 || m_Position.Y > 20)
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
        ///////////////////////////////////////////////////////////////////////////////////////////

        public void StartMud()
        {
            // Counts active player slots and picks a random index below that count. Next(0)
            // returns 0, so with no players slot 0 is tested.
            m_Rotation.Y = ZERO_ROT_Y;

            int count = 0;
            for (int i = 0; i < PlayerManager.MAX_PLAYERS; i++)
            {
                if (Program.m_PlayerManager.m_Player[i].m_Id != -1)
                {
                    count++;
                }
            }

            int target = Program.m_App.m_Rand.Next(count);

            // The index is used as a slot number. If that slot is empty, for example when only
            // slots 1 and 2 are active and the pick is 0, the mud uses the fixed (-0.2, 0.1)
            // velocity. Otherwise Util.CalcVelocityReq aims it at that player using MUD_GRAVITY.
            if (Program.m_PlayerManager.m_Player[target].m_Id != -1)
            {
                m_Velocity = Util.CalcVelocityReq(m_Position, Program.m_PlayerManager.m_Player[target].m_Position, 105, MUD_GRAVITY);
            }
            else
            {
                m_Velocity = new Vector2(-0.2f, 0.1f);
            }
            m_Roll = ((float)Program.m_App.m_Rand.NextDouble() * 3) - 1.5f;
            m_Health = 19;
            m_MaxHealth = 19;
            m_TurnRate = 0.04f + (float)Program.m_App.m_Rand.NextDouble() * 0.04f;
            // The mud is immune to damage for 250 ms after it spawns.
            m_InvulnerableTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 250;

            m_bBulletDone = false;
        }

    }
}
