/*
 * Drives each enemy's per-frame life cycle and routes damage to it, choosing behaviour by the
 * integer m_Type. Update projects the world position to the screen and runs a type-specific step.
 * It then refreshes the 2D screen bounds, tests those bounds against every active player, and
 * finally deletes the enemy once it leaves the left edge or is flagged dead. TakeDamage first
 * checks an invulnerability deadline and then dispatches to a per-type handler. Those handlers,
 * together with the CheckDead methods, set the shared m_bDying and m_bDead flags that Update and
 * CheckPlayerCollision read. The Start methods must run before the matching Update method, because
 * they seed velocity, health, roll and the timers that the updates consume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
    public partial class Enemy : Actor
    {
        private int m_NumBullets = 8;

        /// <summary>
        /// Ids of linked objects; -1 means no link.
        /// </summary>
        private int m_Catapult1Id = -1;
        private int m_Catapult2Id = -1;
        private int m_Ice1Id = -1;
        private int m_Ice2Id = -1;
        /// <summary>
        /// -1 means the enemy is free; any other value is the magnet's id. UpdateTank passes it as
        /// the bullet owner, and CheckPlayerCollision skips all contact while it is set.
        /// </summary>
        public int m_AttachedToMagnet = -1;
        /// <summary>
        /// Group id shared by a wave of enemies; -1 means ungrouped. SetDying and the off-screen
        /// branch of Update only touch the group manager when this is set.
        /// </summary>
        public int m_Group = -1;
        public int m_Leader = -1;

        /// <summary>
        /// Compared with m_MaxHealth to size the health bar. Each Start method overwrites this
        /// default.
        /// </summary>
        public int m_Health = 100;
        /// <summary>
        /// Amount added to m_Rotation.Z each frame while dying, in Stuka3UpdateRotation and
        /// IceCreamUpdateRotation. TankTakeDamage picks it from Next(-100, 100) * 0.001, which
        /// gives -0.1 up to 0.099.
        /// </summary>
        public float m_fDeathRotation = 0.1f;

        /// <summary>
        /// Particle emitter ids; -1 means no emitter. Delete releases each one that is set.
        /// </summary>
        public int m_SmokeTrailId = -1;
        public int m_DeathSmokeId = -1;
        public int m_DeathSparksId = -1;

        public bool m_bHasBulletCollision = true;
        /// <summary>
        /// Only decides whether the player takes damage on contact; HandlePlayerCollision still
        /// runs for non-boss types when this is false.
        /// </summary>
        public bool m_bHasPlayerCollision = true;
        public bool m_bCastShadows = true;

        public bool m_bShowHealth = true;
        /// <summary>
        /// Pixel offset and integer magnification of the health bar drawn by RenderHealthBar.
        /// </summary>
        public Vector2 m_HealthBarOffset = Vector2.Zero;
        public int m_HealthScale = 1;

        public int m_LinkId = -1;

        public int m_OwnerId = -1;

        private Vector2 TOPLEFT = new Vector2(-5.5f, 6);
        private Vector2 TOPRIGHT = new Vector2(5.5f, 6);
        private Vector2 BOTTOMLEFT = new Vector2(-5.5f, 3);
        private Vector2 BOTTOMRIGHT = new Vector2(5.5f, 3);

        public int m_ShieldId = -1;

        private Vector2 m_LineStart = Vector2.Zero;
        private Vector2 m_LineEnd = Vector2.Zero;

        private int m_DoubleBack = -1;

        public int m_MagEmitter = -1;

        /// <summary>
        /// Puts the enemy into an inactive, unassigned state with id and type -1. Each of the eight
        /// m_MagEnemy slots starts with m_EnemyId -1, which marks it as empty.
        /// </summary>
        public Enemy()
        {
            m_Type = -1;
            m_Id = -1;
            m_Sprite = null;
            m_NumFrames = 0;
            m_Frame = 0;
            m_Origin = Vector2.Zero;
            m_fScale = 1;
            m_PlaySpeed = 2;
            m_TriggerId = -1;
            m_TriggerPos = Vector2.Zero;
            m_Velocity = Vector2.Zero;
            m_Accel = Vector2.Zero;
            m_Active = false;

            m_MagEnemy = new MagEnemy[8];
            for(int i = 0; i < 8; i++)
            {
                m_MagEnemy[i].m_EnemyId = -1;
            }
        }

        /// <summary>
        /// Reports every enemy as on screen; no bounds test is made.
        /// </summary>
        public bool OnScreen()
        {
            return true;
        }

        public void Render()
        {
        }

        /// <summary>
        /// Draws the bar background scaled by m_HealthScale, then draws a fill cropped from the
        /// gradient texture in proportion to health. The bar is anchored 32 px in from the minimum
        /// corner of the screen bounds, plus m_HealthBarOffset.
        /// </summary>
        public void RenderHealthBar()
        {
            Vector2 pos = Vector2.Zero;
            pos.X = m_Bounds2DMin.X + 32 + m_HealthBarOffset.X;
            pos.Y = m_Bounds2DMin.Y + 32 + m_HealthBarOffset.Y;

            // Adding 0.5 before the int cast rounds non-negative positions to the nearest pixel.
            Rectangle destEmpty = new Rectangle((int)(pos.X + 0.5f), (int)(pos.Y + 0.5f), Program.m_App.m_EnemyHealthBackTexture.Width * m_HealthScale, Program.m_App.m_EnemyHealthBackTexture.Height * m_HealthScale);
            Program.m_App.m_SpriteBatch.Draw(Program.m_App.m_EnemyHealthBackTexture, destEmpty, Color.White);

            // Fill width in source pixels. For example, health 30 of 59 with a 50 px gradient
            // gives 30/59*50 = 25.4, which is truncated to 25.
            int x = (int)(((float)m_Health / (float)m_MaxHealth) * Program.m_App.m_EnemyHealthGradTexture.Width);
            // A small positive health that rounds down, and exactly 0 health, still show a 1 px
            // sliver so the bar never looks empty before death.
            if (x == 0 && m_Health >= 0)
            {
                x = 1;
            }
            Rectangle sourceRect = new Rectangle(0, 0, x, Program.m_App.m_EnemyHealthGradTexture.Height);
            // The fill is offset by one scaled pixel on each axis, so it sits inside the
            // background's border.
            Rectangle dest = new Rectangle((int)(pos.X + 0.5f) + m_HealthScale, (int)(pos.Y + 0.5f) + m_HealthScale, x * m_HealthScale, Program.m_App.m_EnemyHealthGradTexture.Height * m_HealthScale);
            Program.m_App.m_SpriteBatch.Draw(Program.m_App.m_EnemyHealthGradTexture, dest, sourceRect, Color.White);
        }

        /// <summary>
        /// Per-frame step. Projection comes first, then the type switch (movement and bounds), then
        /// player collision, then removal. Collision therefore uses the bounds computed this frame.
        /// </summary>
        public void Update()
        {
            // Counts down the hit-flash frames that damage handlers set to NumFlashFrames.
            if (m_FlashModel > 0)
            {
                m_FlashModel--;
            }

            UpdateShake();

            Vector3 worldPos = Vector3.Zero;
            worldPos.X = m_Position.X;
            worldPos.Y = m_Position.Y;
            worldPos.Z = m_ZDistance;
            // Uses the position from before this frame's movement. Type updates that fire bullets
            // from m_ScreenPos therefore use last frame's projection.
            m_ScreenPos = Program.m_CameraManager3D.WorldToScreen(worldPos);

            // Some types move before CalcBounds2D and others after. Where the update comes second,
            // the bounds lag movement by one frame, and the missile-like types pass true as the
            // second argument.
            switch (m_Type)
            {
                case (int)Trigger.OBJ.SHARK:
                    UpdateShark();
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.SHARK2:
                    UpdateShark2();
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.BLIMP:
                    UpdateBlimp();
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.TANK_LEFT:
                    UpdateTank();
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.CANDLE:
                case (int)Trigger.OBJ.POPCORN:
                case (int)Trigger.OBJ.MUSHROOM:
                case (int)Trigger.OBJ.SNAIL:
                case (int)Trigger.OBJ.DICE:
                case (int)Trigger.OBJ.WEEVILGENERATOR:
                case (int)Trigger.OBJ.CUPCAKE:
                    // These scenery-like types get bounds grown by 30 px on every side. They get a
                    // fixed Z tilt, a steady Y spin of 0.1 rad per frame, and drift left with the
                    // level scroll.
                    CalcBounds2D(false, false);

                    m_Bounds2DMax.X += 30;
                    m_Bounds2DMax.Y += 30;
                    m_Bounds2DMin.X -= 30;
                    m_Bounds2DMin.Y -= 30;

                    m_Rotation.Z = 0.2f;
                    m_Rotation.Y += 0.1f;

                    if (Program.m_App.m_bScroll)
                    {
                        m_Position.X -= Program.m_App.m_ScrollSpeed;
                    }

                    break;

                case (int)Trigger.OBJ.PICKUP_MEDAL:
                    CalcBounds2D(false, false);
                    UpdateMedal();
                    break;

                case (int)Trigger.OBJ.DRWEEVIL:
                    CalcBounds2D(false, false);
                    UpdateDrWeevil();
                    break;

                case (int)Trigger.OBJ.WMISSILE:
                    CalcBounds2D(false, true);
                    // Forces a minimum box height of 50 px by lowering the minimum edge. For
                    // example, Min.Y 100 and Max.Y 130 (height 30) become Min.Y 80.
                    if (m_Bounds2DMax.Y - m_Bounds2DMin.Y < 50)
                    {
                        m_Bounds2DMin.Y = m_Bounds2DMax.Y - 50;
                    }
                    UpdateWMissile();
                    break;

                case (int)Trigger.OBJ.FSTAR:
                case (int)Trigger.OBJ.FAPTH:
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.LAMP:
                case (int)Trigger.OBJ.BREAD:
                case (int)Trigger.OBJ.CARROT:
                    // Pinned to ground height Y = 0 and moved only by the level scroll.
                    CalcBounds2D(true, false);
                    m_Position.Y = 0;
                    if (Program.m_App.m_bScroll)
                    {
                        m_Position.X -= Program.m_App.m_ScrollSpeed;
                    }
                    break;

                case (int)Trigger.OBJ.THELI:
                    CalcBounds2D(false, false);
                    UpdateTheli();
                    break;

                case (int)Trigger.OBJ.THELI2:
                    CalcBounds2D(false, false);
                    UpdateTheli2();
                    break;

                case (int)Trigger.OBJ.ICECREAM:
                    CalcBounds2D(false, false);
                    UpdateIceCream();
                    break;

                case (int)Trigger.OBJ.BOMB:
                    CalcBounds2D(false, true);
                    UpdateBomb();
                    break;

                case (int)Trigger.OBJ.MISSILE_BASE:
                    CalcBounds2D(false, false);
                    UpdateSam();
                    break;

                case (int)Trigger.OBJ.BASE_MISSILE:
                    CalcBounds2D(false, true);
                    UpdateSamMissile();
                    break;

                case (int)Trigger.OBJ.SAMPOD:
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.MAGNET:
                    CalcBounds2D(false, true);
                    UpdateMagnet();
                    break;

                case (int)Trigger.OBJ.DIGGER:
                    CalcBounds2D(false, false);
                    UpdateDigger();
                    break;

                case (int)Trigger.OBJ.MUDBOMB:
                    CalcBounds2D(false, false);
                    UpdateMud();
                    break;

                case (int)Trigger.OBJ.STUKA:
                    UpdateStuka();
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.DOOR:
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.BLIMP2:
                    UpdateBlimp2();
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.TENNIS_RACKET:
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.PBALL:
                    CalcBounds2D(false, false);
                    UpdatePinball_Ball();
                    break;

                case (int)Trigger.OBJ.SHARK3:
                    UpdateShark3();
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.JEEPBOSS:
                    UpdateJeepBoss();
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.JEEPBOSS_MISSILE:
                    UpdateJeepBossMissile();
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.JEEP:
                    UpdateJeep();
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.JEEP_MISSILE:
                    CalcBounds2D(false, true);
                    UpdateJeepMissile();
                    break;

                case (int)Trigger.OBJ.STUKA2:
                    UpdateStuka2();
                    CalcBounds2D(false, false);
                    break;

                case (int)Trigger.OBJ.HELIBOSS:
                    CalcBounds2D(false, false);
                    UpdateHeliBoss();
                    break;

                case (int)Trigger.OBJ.HBMISSILE:
                    CalcBounds2D(false, true);
                    UpdateHeliBossMissile();
                    break;
                case (int)Trigger.OBJ.STUKA3:
                    UpdateStuka3();
                    CalcBounds2D(false, false);
                    break;
                case (int)Trigger.OBJ.BLIMP3:
                    UpdateBlimp3();
                    CalcBounds2D(false, false);
                    break;
                case (int)Trigger.OBJ.DRWEEVIL2:
                    CalcBounds2D(false, false);
                    UpdateDrWeevil2();
                    break;
                case (int)Trigger.OBJ.WEEVILBEAM:
                    CalcBounds2D(false, false);
                    UpdateWeevilBeam();
                    break;

                // Any unlisted type only scrolls with the level and applies its vertical velocity;
                // no type-specific behaviour runs.
                default:
                    CalcBounds2D(false, false);
                    if(Program.m_App.m_bScroll)
                    {
                        m_Position.X -= Program.m_App.m_ScrollSpeed;
                    }
                    m_Position.Y += m_Velocity.Y;
                    break;

            }

            CheckPlayerCollision();

            // An enemy whose right edge has passed 50 px beyond the left of the screen is removed.
            // If it escaped alive while in a group, the group is marked as not fully destroyed
            // before the reference is dropped, so no medal can come from it.
            if (m_Bounds2DMax.X < -50)
            {
                if (m_Group != -1 && !m_bDying)
                {
                    Program.m_GroupManager.SetAllDestroyed(m_Group, false);
                    Program.m_GroupManager.Remove(m_Group);
                }

                Delete();
            }

            // Enemies killed this frame by a CheckDead method or a damage handler are released
            // here. An enemy that was both off screen and dead runs Delete twice.
            if (m_bDead)
            {
                Delete();
            }
        }

        /// <summary>
        /// Frees the slot by setting m_Id to -1 and stops this enemy's infinite particle emitters
        /// and looping sounds. Missile deaths are counted on the enemy manager.
        /// </summary>
        public void Delete()
        {
            m_Id = -1;

            if (m_SmokeTrailId != -1)
            {
                Program.m_ParticleManager.ClrInfinite(m_SmokeTrailId);
            }
            if (m_DeathSmokeId != -1)
            {
                Program.m_ParticleManager.ClrInfinite(m_DeathSmokeId);
            }
            if(m_DeathSparksId != -1)
            {
                Program.m_ParticleManager.ClrInfinite(m_DeathSparksId);
            }

            if (m_Type == (int)Trigger.OBJ.WMISSILE)
            {
                Program.m_EnemyManager.m_WMissilesDown++;
            }
            if(m_EnemySound != null)
            {
                m_EnemySound.Stop();
            }
            if(m_BeamSoundInstance != null)
            {
                m_BeamSoundInstance.Stop();
            }
        }

        /// <summary>
        /// Returns false while m_InvulnerableTime, in game-time milliseconds, is still ahead.
        /// Otherwise it returns the chosen handler's result. Types with no case here, ICECREAM
        /// among them, ignore damage and return false.
        /// </summary>
        public bool TakeDamage(int damage, int ownerId)
        {
            if (m_InvulnerableTime > (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds)
            {
                return false;
            }

            switch (m_Type)
            {
                case (int)Trigger.OBJ.SHARK:
                case (int)Trigger.OBJ.SHARK2:
                case (int)Trigger.OBJ.SHARK3:
                    return SharkTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.BLIMP:
                case (int)Trigger.OBJ.BLIMP2:
                case (int)Trigger.OBJ.BLIMP3:
                    return BlimpTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.TANK_LEFT:
                    return TankTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.DRWEEVIL:
                    return DrWeevilTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.WMISSILE:
                    return WMissileTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.THELI:
                    return TheliTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.THELI2:
                    return Theli2TakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.BOMB:
                    return BombTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.MISSILE_BASE:
                    return SamTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.BASE_MISSILE:
                    return SamMissileTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.DIGGER:
                    return DiggerTakeDamage(damage, ownerId);
                case (int)Trigger.OBJ.MUDBOMB:
                    return MudTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.STUKA:
                case (int)Trigger.OBJ.STUKA2:
                case (int)Trigger.OBJ.STUKA3:
                    return StukaTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.JEEPBOSS:
                    return JeepBossTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.JEEPBOSS_MISSILE:
                    return JeepBossMissileTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.JEEP:
                    return JeepTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.JEEP_MISSILE:
                    return JeepMissileTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.HELIBOSS:
                    return HeliBossTakeDamage(damage, ownerId);

                case (int)Trigger.OBJ.HBMISSILE:
                    return HeliBossMissileTakeDamage(damage, ownerId);
                case (int)Trigger.OBJ.DRWEEVIL2:
                    return DrWeevil2TakeDamage(damage, ownerId);
                case (int)Trigger.OBJ.WEEVILGENERATOR:
                    return WeevilGeneratorTakeDamage(damage, ownerId);
                case (int)Trigger.OBJ.WEEVILBEAM:
                    return WeevilBeamTakeDamage(damage, ownerId);
            }

            return false;
        }

        /// <summary>
        /// Scales damage before applying it: ten times for a DIGGER hit by MUDBOMB, and twice when
        /// a player owns the hit. For example, 5 mudbomb damage from a player on a digger becomes
        /// 5*10*2 = 100. It returns true even when the inner call rejected the hit.
        /// </summary>
        public bool TakeDamage(int damage, Trigger.OBJ type, int ownerId)
        {
            if (m_Type == (int)Trigger.OBJ.DIGGER && type == Trigger.OBJ.MUDBOMB)
            {
                damage *= 10;
            }

            if (ownerId != -1)
            {
                damage *= 2;
            }

            TakeDamage(damage, ownerId);
            return true;
        }

        /// <summary>
        /// Places the tank on the ground line (Y 0) at depth -14, facing along its path, with 199
        /// health. m_Spread 0 and m_NextFire 0 make it start a fresh burst on its first update.
        /// </summary>
        public void StartTank()
        {
            m_Position.Y = 0;
            m_ZDistance = -14;
            m_Rotation.Y = (float)Math.PI * 0.5f;
            m_Velocity = new Vector2(TANK_VELX, 0);
            m_Roll = 0;

            m_Health = 199;
            m_MaxHealth = 199;

            m_NextFire = 0;
            m_Spread = 0;
            m_AttachedToMagnet = -1;
        }

        /// <summary>
        /// Moves the tank, fires three-shot bursts, then checks whether it has left the allowed
        /// height band.
        /// </summary>
        public void UpdateTank()
        {
            // A live tank follows its own velocity, while a dying one is carried off with the
            // level scroll instead.
            if (!m_bDying)
            {
                m_Position.X += m_Velocity.X;
                m_Position.Y += m_Velocity.Y;
            }
            else
            {
                m_Position.X -= Program.m_App.m_ScrollSpeed;
                m_Position.Y += m_Velocity.Y;
            }

            // Firing is allowed while the tank is alive, and also while a magnet holds it even if
            // it is dying, once m_NextFire has passed. The base shell velocity (-0.2, -0.1) is
            // rotated by the turret angle m_Rotation.X.
            float tickCount = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;
            // Fire a burst of three shells, then pause
            if ((!m_bDying || m_AttachedToMagnet != -1) && m_NextFire < tickCount)
            {
                Matrix turretRot = Matrix.CreateFromYawPitchRoll(0, 0, m_Rotation.X);
                Vector2 vel = Vector2.Transform(new Vector2(-0.2f, -0.1f), turretRot);
                Vector2 pos;
                Texture2D texture = Program.m_App.m_Bullet2Texture;
                int bulletType;

                // A free tank fires enemy bullets from a fixed offset. A tank held by a magnet
                // fires BULLET_TYPE_TANK_MAGNET with the magnet as owner, and its muzzle offset is
                // rotated with the turret so that the shots follow the tank's tilt.
                if (m_AttachedToMagnet == -1)
                {
                    pos = new Vector2(m_ScreenPos.X - 95, m_ScreenPos.Y - 115);
                    bulletType = (int)Trigger.OBJ.TANK_LEFT;
                }
                else
                {
                    pos = Vector2.Transform(new Vector2(-95, -115), turretRot);
                    pos.X += m_ScreenPos.X;
                    pos.Y += m_ScreenPos.Y;
                    bulletType = BulletManager.BULLET_TYPE_TANK_MAGNET;
                    texture = Program.m_App.m_BulletTexture;
                }

                // m_Spread selects the shot in the burst: 0 goes straight, 1 is nudged by
                // -TANK_BULLET_SPREAD in X, and 2 by +TANK_BULLET_SPREAD.
                if (m_Spread >= 0 && m_Spread <= 2)
                {
                    Vector2 shotVel = vel;
                    if (m_Spread == 1)
                    {
                        shotVel.X -= TANK_BULLET_SPREAD;
                    }
                    else if (m_Spread == 2)
                    {
                        shotVel.X += TANK_BULLET_SPREAD;
                    }

                    Program.m_BulletManager.Create(bulletType, texture, pos, shotVel, m_AttachedToMagnet);
                    Program.m_SoundManager.Play((int)SoundManager.SFX.BulletSound);
                    CreateTankFireEmitter(pos);

                    // Shots in a burst are 200 ms apart. After the third shot the pause is 1500 to
                    // 2000 ms. For example, a burst starting at t = 0 fires at 0, 200 and 400,
                    // then waits until somewhere between 1900 and 2400.
                    if (m_Spread < 2)
                    {
                        m_NextFire = tickCount + 200;
                        m_Spread++;
                    }
                    else
                    {
                        m_NextFire = tickCount + 1500 + (float)Program.m_App.m_Rand.NextDouble() * 500;
                        m_Spread = 0;
                    }
                }
            }

            TankCheckDead();
        }

        /// <summary>
        /// Death needs health below zero, not at zero: a 199-health tank survives 199 damage and
        /// dies on 200. Every hit, including ones after death, restarts the flash, and the method
        /// always reports the hit as taken.
        /// </summary>
        private bool TankTakeDamage(int damage, int ownerId)
        {
            m_Health -= damage;
            if (m_Health < 0 && !m_bDying)
            {
                // SetDying may spawn a group medal and releases the smoke trail before the death
                // effects start.
                SetDying();
                m_Velocity.X = 0;
                m_DeathSmokeId = CreateDeathSmokeSmall(new Vector2(-50, -70));
                CreateBoomLargeEmitter(new Vector2(-400, -250));
                CreateUpExplosion();
                CreateSmallExplosion2();
                Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);
                m_bDiving = true;

                // The 750-point bonus, scaled by difficulty, only goes to a player-owned hit whose
                // player slot is still active.
                if (ownerId != -1 && Program.m_PlayerManager.m_Player[ownerId].m_Id != -1)
                {
                    Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += 750 * Program.m_App.DifficultyScoreMultiplier();
                }

                // Gives each wreck a random spin rate and a yaw offset of -0.30 to 0.29 rad from
                // straight ahead.
                m_fDeathRotation = Program.m_App.m_Rand.Next(-100, 100) * 0.001f;
                m_Rotation.Y = (float)Math.PI * 0.5f + Program.m_App.m_Rand.Next(-30, 30) * 0.01f;

            }
            m_FlashModel = NumFlashFrames;

            return true;
        }

        /// <summary>
        /// Once a tank leaves the height band 0 to 10, it explodes and is marked dead, and Update
        /// deletes it in the same frame. StartTank's Y of exactly 0 does not trigger this because
        /// the test is strict.
        /// </summary>
        private void TankCheckDead()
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

        /// <summary>
        /// Moves the blimp and updates its rotation and death state before firing, so a blimp that
        /// just started dying does not fire.
        /// </summary>
        public void UpdateBlimp2()
        {
            m_Position.X += m_Velocity.X;
            m_Position.Y += m_Velocity.Y;

            UpdateBlimpRotation();
            BlimpCheckDead();

            // A laser is fired once per 1000 ms, only while the blimp is alive and its screen X
            // lies between 400 and 1250 exclusive.
            float tickCount = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;
            // Fire
            if (!m_bDying && m_NextFire < tickCount && m_ScreenPos.X < 1250 && m_ScreenPos.X > 400)
            {
                Vector2 pos = new Vector2(m_ScreenPos.X - 100, m_ScreenPos.Y + 100);
                Vector2 vel = new Vector2(-1.2f, 0);

                Program.m_BulletManager.Create((int)Trigger.OBJ.BLIMP2, Program.m_App.m_LaserTexture, pos, vel, -1);
                m_NextFire = tickCount + 1000;
                Program.m_BulletManager.CreateZapEmitter(pos);
                Program.m_SoundManager.Play((int)SoundManager.SFX.LaserSound);
            }
        }

        /// <summary>
        /// The random roll from -1.5 to 1.5 sets the starting phase of the bank sine wave, so
        /// planes in a wave do not rock in step. Zero acceleration means it flies level until the
        /// screen-position rules start steering it.
        /// </summary>
        public void StartStuka3()
        {
            m_Rotation.Y = (float)Math.PI * 0.5f;
            m_Velocity = new Vector2(STUKA3_VELX, 0);
            m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3 - 1.5f;
            
            m_Health = 59;
            m_MaxHealth = 59;

            m_SmokeTrailId = CreateSmokeTrail();

            m_DiveDir = 0;

            m_Accel.X = 0;
            m_Accel.Y = 0;
        }

        /// <summary>
        /// Position is advanced with last frame's velocity before acceleration changes it, so
        /// steering takes effect one frame later.
        /// </summary>
        public void UpdateStuka3()
        {
            m_Position.X += m_Velocity.X;
            m_Position.Y += m_Velocity.Y;

            if (!m_bDying)
            {
                m_Velocity.X += m_Accel.X;
                m_Velocity.Y += m_Accel.Y;

                MathHelper.Clamp(m_Accel.X, 0.001f, -0.001f);
                MathHelper.Clamp(m_Accel.Y, 0.001f, -0.001f);
                // Vertical motion stops whenever the plane is outside screen Y 200 to 520, which
                // holds it inside that band.
                if (m_ScreenPos.Y < 200)
                {
                    m_Velocity.Y = 0;
                    m_Accel.Y = 0;
                }
                if (m_ScreenPos.Y > 520)
                {
                    m_Velocity.Y = 0;
                    m_Accel.Y = 0;
                }

                // Past screen X 1000, the sign of the vertical acceleration is chosen by which
                // side of screen Y 360 the plane is on.
                if (m_ScreenPos.X < 1000)
                {
                    if (m_ScreenPos.Y > 600 - 240)
                    {
                        m_Accel.Y = 0.001f;
                    }
                    else
                    {
                        m_Accel.Y = -0.001f;
                    }
                }

                // Each plane fires exactly one shot, guarded by m_bBulletDone. The X threshold is
                // randomly lowered by 0 to 49 px every frame, so planes fire at slightly different
                // points.
                if (!m_bBulletDone && m_ScreenPos.X < 1000 - Program.m_App.m_Rand.Next(50))
                {
                    // v1 ranges from 0.01 down to -0.856 and v2 from 0.01 down to -0.2375, each
                    // with a random sign. For example, Next(100) = 40 gives v1 = 40*0.005*-1.75 +
                    // 0.01 = -0.34.
                    float v1 = (Program.m_App.m_Rand.Next(100) * 0.005f * -1.75f) + 0.01f;
                    float v2 = (Program.m_App.m_Rand.Next(100) * 0.005f * -0.50f) + 0.01f;

                    if (Program.m_App.m_Rand.NextDouble() > 0.5)
                    {
                        v1 = -v1;
                    }

                    if (Program.m_App.m_Rand.NextDouble() > 0.5)
                    {
                        v2 = -v2;
                    }

                    Vector2 pos = new Vector2(m_ScreenPos.X - 30, m_ScreenPos.Y + 30);
                    Vector2 vel = new Vector2(v1, v2);

                    Program.m_BulletManager.Create((int)Trigger.OBJ.STUKA3, Program.m_App.m_Bullet2Texture, pos, vel, -1);
                    Program.m_SoundManager.Play((int)SoundManager.SFX.BulletSound);
                    m_bBulletDone = true;
                }
            }

            Stuka3UpdateRotation();
            Stuka3CheckDead();
        }

        /// <summary>
        /// Banks with a sine of m_Roll, scaled down near crash height, and pitches with vertical
        /// speed.
        /// </summary>
        private void Stuka3UpdateRotation()
        {
            float heightAboveCrash = m_Position.Y - 0.9f;
            float bankRot;

            if (!m_bDying)
            {
                // Bank fades linearly once the plane is within 1 unit above Y 0.9, the height
                // where Stuka3CheckDead crashes it. It goes negative below that height.
                float upFactor = Math.Min(1, heightAboveCrash);
                bankRot = (float)Math.Sin(m_Roll) * 0.3f * upFactor;
                // At 0.08335 rad per frame a full rocking cycle takes about 75 frames.
                m_Roll += 0.08335f;
                m_Rotation.Z = bankRot;
            }
            else
            {
                m_Rotation.Z += m_fDeathRotation;
            }

            // Pitch decays by 5% per frame and only gains vertical speed above 0.02, then is
            // limited to ±0.47 rad.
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

            if (m_Rotation.X > 0.47f)
            {
                m_Rotation.X = 0.47f;
            }
            if (m_Rotation.X < -0.47f)
            {
                m_Rotation.X = -0.47f;
            }
        }

        /// <summary>
        /// Crashes the plane below Y 0.9 or above 10. Besides setting m_bDead, it removes the plane
        /// through the enemy manager at once.
        /// </summary>
        private void Stuka3CheckDead()
        {
            if (m_Position.Y < 0.9f || m_Position.Y > 10)
            {
                m_bDying = true;

                CreateSmallExplosion(new Vector2(-30, 0));
                CreateSmallExplosionBranch(new Vector2(-30, -70));
                CreateSmallExplosionBranch(new Vector2(-30, -70));
                CreateSmallExplosionBranch(new Vector2(-30, -70));
                CreateCrashEmitter();
                Program.m_SoundManager.Play((int)SoundManager.SFX.GroundExplodeSound);
                if(m_EnemySound != null)
                {
                    m_EnemySound.Stop();
                }
                m_bDead = true;
                Program.m_EnemyManager.Delete(m_Id);
            }
        }

        /// <summary>
        /// Launches an ice cream as a ballistic lob at a randomly chosen player, stays invulnerable
        /// for 1000 ms, and plays its launch sound.
        /// </summary>
        public void StartIceCream()
        {
            m_Rotation.Y = (float)Math.PI * 0.5f;

            int numPlayers = 0;
            for (int i = 0; i < PlayerManager.MAX_PLAYERS; i++)
            {
                if (Program.m_PlayerManager.m_Player[i].m_Id != -1)
                {
                    numPlayers++;
                }
            }

            // The random index is below the active-player count but is used as a slot number. With
            // no players, Next(0) gives 0. When active players are not in the lowest slots, the
            // chosen slot can be empty, which is handled by the fallback below.
            int targetNum = Program.m_App.m_Rand.Next(numPlayers);
            if (Program.m_PlayerManager.m_Player[targetNum].m_Id != -1)
            {
                // The velocity is calculated to reach the chosen player's position, using the 90
                // and ICECREAM_GRAVITY passed in. If the chosen slot is empty, a fixed lob to the left is
                // used instead.
                m_Velocity = Util.CalcVelocityReq(m_Position, Program.m_PlayerManager.m_Player[targetNum].m_Position, 90, ICECREAM_GRAVITY);

            }
            else
            {
                m_Velocity = new Vector2(-0.2f, 0.1f);
            }

            m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3 - 1.5f;

            m_Health = 59;
            m_MaxHealth = 59;

            // Random turn rate from 0.04 to 0.08.
            m_TurnRate = 0.04f + ((float)Program.m_App.m_Rand.NextDouble() * 0.04f);

            m_InvulnerableTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 1000f;

            Program.m_SoundManager.Play((int)SoundManager.SFX.IceCreamSound);
        }

        /// <summary>
        /// Gravity is taken off the velocity before the move, so the first frame already curves.
        /// Spin is a constant 0.1 rad per frame on Z.
        /// </summary>
        public void UpdateIceCream()
        {
            m_Velocity.Y -= ICECREAM_GRAVITY;
            m_Position.X += m_Velocity.X;
            m_Position.Y += m_Velocity.Y;

            m_Rotation.Z += 0.1f;

            IceCreamCheckDead();
        }

        private void IceCreamUpdateRotation()
        {
            if (!m_bDying)
            {
                m_Rotation.Z += 0.1f;
            }
            else
            {
                m_Rotation.Z += m_fDeathRotation;
                m_Rotation.X += m_fDeathRotation * 2;
            }
        }

        private bool IceCreamTakeDamage(int damage)
        {
            return true;
        }

        /// <summary>
        /// The ice cream bursts on reaching ground height (Y below 0). Its smoke trail is deleted
        /// outright rather than left to fade.
        /// </summary>
        private void IceCreamCheckDead()
        {
            if (m_Position.Y < 0)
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
        /// Marks the enemy as dying and lets its smoke trail run out. For grouped enemies it drops
        /// the group reference, and when this was the last reference and the whole group was
        /// destroyed, it spawns a medal.
        /// </summary>
        public void SetDying()
        {
            m_bDying = true;

            if (m_SmokeTrailId != -1)
            {
                Program.m_ParticleManager.ClrInfinite(m_SmokeTrailId);
            }

            if (m_Group == -1)
            {
                return;
            }

            Program.m_GroupManager.Remove(m_Group);
            if (Program.m_GroupManager.RefCount(m_Group) == 0 && Program.m_GroupManager.AllDestroyed(m_Group))
            {
                // The medal is created in level coordinates by adding the level scroll position to
                // the enemy's screen X. A create failure returns -1 and is skipped.
                int id = Program.m_EnemyManager.Create((int)Trigger.OBJ.PICKUP_MEDAL, -1, new Vector2(m_ScreenPos.X + Program.m_App.m_LevelPos, m_ScreenPos.Y), -1, -1);
                if (id != -1)
                {
                    // Medals from ground vehicles (jeep and tank) start with a Y velocity of 0.08.
                    if (m_Type == (int)Trigger.OBJ.JEEP || m_Type == (int)Trigger.OBJ.TANK_LEFT)
                    {
                        Program.m_EnemyManager.m_Enemy[id].m_Velocity.Y = 0.08f;
                    }
                }
            }
        }

        /// <summary>
        /// Tests this enemy's shrunken screen box against each active player's box. Dying enemies
        /// and ones held by a magnet never collide, and a few passive types are skipped by the
        /// switch.
        /// </summary>
        public void CheckPlayerCollision()
        {
            if (m_bDying)
            {
                return;
            }

            if (m_AttachedToMagnet != -1)
            {
                return;
            }

            float xoff = 0;
            float yoff = 0;
            // shrink narrows the player's box by 20 px per side by default. The negative values
            // used for some types widen it instead, by 30 or 10 px.
            float shrink = 20;

            switch (m_Type)
            {
                case (int)Trigger.OBJ.CANDLE:
                case (int)Trigger.OBJ.POPCORN:
                case (int)Trigger.OBJ.DICE:
                case (int)Trigger.OBJ.DRWEEVIL:
                case (int)Trigger.OBJ.CUPCAKE:
                    shrink = -30;
                    break;

                case (int)Trigger.OBJ.MUSHROOM:
                case (int)Trigger.OBJ.WEEVILGENERATOR:
                case (int)Trigger.OBJ.SNAIL:
                case (int)Trigger.OBJ.PICKUP_MEDAL:
                    shrink = -10;
                    break;

                case (int)Trigger.OBJ.TENNIS_RACKET:
                case (int)Trigger.OBJ.PBALL:
                case (int)Trigger.OBJ.SAMPOD:
                case (int)Trigger.OBJ.DOOR:
                case (int)Trigger.OBJ.MAGNET:
                    return;
                
            }
            for (int i = 0; i < PlayerManager.MAX_PLAYERS; i++)
            {
                if (Program.m_PlayerManager.m_Player[i].m_Id != -1)
                {
                    // The enemy's box is inset by 20% of its size on each side. For example, a box
                    // 100 px wide keeps only its middle 60 px for the test.
                    xoff = (m_Bounds2DMax.X - m_Bounds2DMin.X) * 0.2f;
                    yoff = (m_Bounds2DMax.Y - m_Bounds2DMin.Y) * 0.2f;
                    if (m_Bounds2DMax.X - xoff > Program.m_PlayerManager.m_Player[i].m_Bounds2DMin.X + shrink && m_Bounds2DMin.X + xoff < Program.m_PlayerManager.m_Player[i].m_Bounds2DMax.X - shrink &&
                        m_Bounds2DMax.Y - yoff > Program.m_PlayerManager.m_Player[i].m_Bounds2DMin.Y + shrink && m_Bounds2DMin.Y + yoff < Program.m_PlayerManager.m_Player[i].m_Bounds2DMax.Y - shrink)
                    {
                        // 101 damage per contact.
                        int damage = 100 + 1;
                        if (m_bHasPlayerCollision)
                        {
                            Program.m_PlayerManager.m_Player[i].TakeDamage(damage);
                        }

                        // Boss-like and fixed types listed here still hurt the player, but skip
                        // HandlePlayerCollision.
                        if (m_Type != (int)Trigger.OBJ.DRWEEVIL &&
                            m_Type != (int)Trigger.OBJ.THELI &&
                            m_Type != (int)Trigger.OBJ.THELI2 &&
                            m_Type != (int)Trigger.OBJ.DIGGER &&
                            m_Type != (int)Trigger.OBJ.JEEPBOSS &&
                            m_Type != (int)Trigger.OBJ.HELIBOSS &&
                            m_Type != (int)Trigger.OBJ.DRWEEVIL2 &&
                            m_Type != (int)Trigger.OBJ.WEEVILGENERATOR &&
                            m_Type != (int)Trigger.OBJ.WEEVILBEAM)
                        {
                            HandlePlayerCollision(damage, i);
                        }
                    }
                }
            }
        }
    }
}
