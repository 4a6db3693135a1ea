/*
 * Simulates and draws one player's aircraft and its avatar pilot in a scrolling level, driven once
 * per frame by Update. Update reads pad and keyboard input into velocity and advances a flight
 * state machine: waiting at the tower, taxiing, takeoff, flight, and then landing or dying. It
 * then applies and damps the velocity, clamps the position to the ground and screen edges, and
 * ticks rotation, score, timed pickups and death. Pickups other than the cloud are objects in the
 * shared enemy manager, tracked here by slot index (-1 means none) and moved to the player every
 * frame. Particle emitters and sound instances are held the same way and released in Delete, Reset
 * and the death paths.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

using AvatarWrapper;

namespace AppNamespace
{
    /// <summary>
    /// One instance per player slot. World position, velocity and screen position are inherited
    /// from Actor and are read by the particle, camera and enemy managers through Program.
    /// </summary>
    public class Player : Actor  
    {
        // Constants
        public const float Z_DISTANCE = -12.0f;
        /// <summary>
        /// World Y of the runway surface. ClampPositions never lets the plane go below it, and
        /// m_Height measures altitude above it.
        /// </summary>
        public const float GROUND_HEIGHT = 0.9f;
        /// <summary>
        /// LEFT_EDGE, RIGHT_EDGE and TOP_EDGE are limits in screen pixels, not world units;
        /// ClampPositions projects the plane to the screen, clamps there and converts back.
        /// </summary>
        public const float LEFT_EDGE = 141.0f;
        public const float RIGHT_EDGE = 1122.0f;
        public const float TOP_EDGE = 73.0f;
        /// <summary>
        /// Full health. TakeDamage starts dying only once health drops strictly below zero, so from
        /// full health a total of 101 damage is needed.
        /// </summary>
        public const int PLAYER_HEALTH = 100;
        /// <summary>
        /// Starting number of A presses needed to recover from a dive. CheckRecover raises the
        /// requirement by 5 after every successful recovery, and Reset puts it back to this value.
        /// </summary>
        public const int PLAYER_RECOVER = 6;
        public const float PLAYER_GRAVITY = 0.5f;
        public const float JUMP_VEL = -0.4f;
        public const float JUMP_GAIN = 41.0f;
        /// <summary>
        /// Per-axis speed limits. UpdateControls only adds stick input while the speed on that axis
        /// is below the limit, so a single frame can overshoot slightly.
        /// </summary>
        public const float MAX_VEL_X = 0.5f;
        public const float MAX_VEL_Y = 0.5f;
        public const float PLAYER_ACCEL = 1.0f;
        public const float VEL_UPGRADE = 1.25f;
        public bool m_bOnGround;
        public bool m_bPrevOnGround;
        public bool m_bDebounceJump;
        public GamePadState m_OldGamepadState;
        public GamePadState m_GamepadState;
        public PlayerIndex m_PadId;
        public AvatarWrapper.Avatar m_Avatar;
        public float m_PropRot;
        public float m_Roll;
        public float m_Height;
        public float m_LAX;
        public float m_LAY;
        /// <summary>
        /// Game time in milliseconds before which the gun cannot fire again; UpdateControls sets it
        /// 250 ms ahead after each shot.
        /// </summary>
        public float m_fNextFireTime;
        public bool m_bDoCollision = true;
        public bool m_bDying;
        /// <summary>
        /// Remaining A presses before a dying player recovers. TakeDamage copies m_MaxRecover into
        /// it on death, and CheckRecover counts it down.
        /// </summary>
        public int m_Recover;
        public int m_Score;
        /// <summary>
        /// Points waiting to be added to the score. UpdateScore moves at most 100 of them into
        /// m_Score and m_LevelScore per frame.
        /// </summary>
        public int m_ScoreTally;
        public int m_LevelScore;
        /// <summary>
        /// Enemy manager slot of the hammer object, or -1 when no hammer is held; the same
        /// convention applies to the magnet, bat, pinball, ball and bomb ids below.
        /// </summary>
        public int m_HammerId = -1;
        public float m_HammerTime = 0.0f;
        public float m_TaxiingTime = 0.0f;
        public float m_WaitingAtTowerTime = 0.0f;
        public float PICKUP_HAMMER_DURATION = 20.0f;
        public float m_HammerFlashTime;
        public bool m_bHammerEnding;
        public int m_MagnetId=-1;
        /// <summary>
        /// The cloud has no enemy object; this field is used only as a flag, set to 1 while the
        /// cloud is active and -1 otherwise.
        /// </summary>
        public int m_CloudId=-1;
        public float PICKUP_CLOUD_DURATION = 20.0f;
        public float m_CloudTime;
        public bool m_bCloudEnding;
        public float m_NextPinball = 0.0f;
        public int m_BatId = -1;
        public float m_BatTime = 0.0f;
        public float PICKUP_BAT_DURATION = 50.0f;
        public float m_BatFlashTime;
        public bool m_bBatEnding;
        public int m_PinballId = -1;
        public int m_Pinball_BallId = -1;
        /// <summary>
        /// Static, so the pinball bone's rest transform is captured from the first pinball created
        /// in the process and then shared by every player.
        /// </summary>
        private static bool m_sbPinball = false;
        public static Matrix m_PinballTransform;
        private float m_PinballX = 0;
        /// <summary>
        /// Pinball shots left on the current pinball pickup. UpdatePinball removes the launcher
        /// when this reaches zero and sets it to 3 for the next pickup.
        /// </summary>
        public int m_NumPinballs = 5;
        public int m_BombId = -1;
        public int m_DeathSmokeId = -1;
        public int m_DeathSparksId = -1;
        /// <summary>
        /// Set to 6 by a hammer hit. It is only written here and is read by other code.
        /// </summary>
        public int m_RumbleFrames;
        public SoundEffectInstance m_EngineSound;
        public int m_CloudAnimTime = 0;
        public int m_NextCloudFrame = 0;
        public int m_Rank = 0;
        /// <summary>
        /// Game time in milliseconds until which TakeDamage ignores all damage; it is set 3000 ms
        /// ahead on recovery and after a crash.
        /// </summary>
        public float m_InvulnerableTime;
        /// <summary>
        /// Pilot offset in the plane's local frame. RenderAvatar transforms it by the plane's
        /// rotation so the avatar stays seated as the plane rolls and pitches.
        /// </summary>
        public Vector3 AVATAR_OFFSET = new Vector3(-0.05f, -0.7f, 0.03f);
        public Vector2 HAMMER_OFFSET3D = new Vector2(1.0f,0.5f);
        public Vector2 BAT_OFFSET3D = new Vector2(1.5f, -0.4f);
        public Vector2 PINBALL_OFFSET3D = new Vector2(-0.5f,-1.0f);
        public Vector2 PINBALL_BALL_OFFSET3D = new Vector2(1.2f, -1.0f);
        public int m_ModelId = -1;
        public int m_SmokeTrailId=-1;
        public int m_WheelTrailId=-1;
        public int m_SparkTrailId=-1;
        public int m_ScrapeCounter = 0;
        public int m_ShowAButtonCounter = 0;
        public bool m_bShowAButton = false;

        public int m_ShowBButtonCounter = 0;
        public bool m_bShowBButton = false;
        public SoundEffectInstance m_DiveSound;
        public int m_GestureIndex = 0;
        public float m_NextGesture = 0;
        public int m_Health = PLAYER_HEALTH;
        public int m_MaxRecover = PLAYER_RECOVER;
        /// <summary>
        /// Frames to wait for a signed-in gamer's avatar before Update falls back to a random one.
        /// It is reset to 100 whenever the avatar is dropped.
        /// </summary>
        public int m_AssignAvatarCount = 100;
        public bool m_bSignedIn = false;

        /// <summary>
        /// True while touching the ground is allowed, from the tower until takeoff. Once it is
        /// false, ground contact counts as scraping in UpdateWheelTrail.
        /// </summary>
        public bool m_bCanBeOnGround = true;
        /// <summary>
        /// Hammer head in the hammer's local space. UpdateHammerEnemyCollision rotates it by the
        /// hammer's current orientation to find where the swing strikes.
        /// </summary>
        public static Vector2 HAMMER_ATTACK_POINT = new Vector2(0.0f, 1.0f);
        /// <summary>
        /// Flight phases handled in UpdateState. FRONTEND holds the plane still, DROPIN joins the
        /// primary player's phase, and DYING is set only through SetDying.
        /// </summary>
        public enum State
        {
            WAITING_AT_TOWER=0,
            TAXIING_ON_RUNWAY,
            ON_RUNWAY_CAN_TAKEOFF,
            IN_AIR,
            LANDING_ON_DESTINATION_RUNWAY,
            STOPPED_ON_DESTINATION_RUNWAY,
            FRONTEND,
            DROPIN,
            DYING,
        };
        /// <summary>
        /// New players start in FRONTEND. Reset leaves that state alone and sends any other state
        /// back to WAITING_AT_TOWER.
        /// </summary>
        public State m_State = State.FRONTEND;
        /// <summary>
        /// Starts the plane with no velocity, off the ground and turned a quarter turn about Y.
        /// Reset is what places it in the level.
        /// </summary>
        public Player()
        {
            m_Velocity = Vector2.Zero;
            m_bOnGround = false;
            m_Rotation.Y = -MathHelper.PiOver2;
        }
        // This function gets used when players drop out of the game
        // It does as little as possible, making it easier to redispatch the objects later
        public void Delete()
        {
            // Setting m_Id to -1 matches the free-slot test used on enemy slots in the hammer
            // scan. Resetting the avatar countdown lets the next occupant's avatar be assigned
            // from scratch.
            m_Id = -1;
            m_Avatar = null;
            m_AssignAvatarCount = 100;
            if (m_SmokeTrailId != -1) {
                Program.m_ParticleManager.Delete(m_SmokeTrailId);
                m_SmokeTrailId = -1;
            }
            if (m_SparkTrailId != -1) {
                Program.m_ParticleManager.Delete(m_SparkTrailId);
                m_SparkTrailId = -1;
            }
            if (m_WheelTrailId != -1) {
                Program.m_ParticleManager.Delete(m_WheelTrailId);
                m_WheelTrailId = -1;
            }
            if (m_DeathSmokeId != -1) {
                Program.m_ParticleManager.Delete(m_DeathSmokeId);
                m_DeathSmokeId = -1;
            }
            if (m_DeathSparksId != -1) {
                Program.m_ParticleManager.Delete(m_DeathSparksId);
                m_DeathSparksId = -1;
            }
        }
        public void Render()
        {
        }
        /// <summary>
        /// Draws the avatar pilot with the 3D camera's matrices; it does nothing until Update has
        /// assigned an avatar.
        /// </summary>
        public void RenderAvatar()
        {
            if (m_Avatar == null)
                return;
             Vector3 worldposition = Vector3.Zero;
            worldposition.X = m_Position.X;
            worldposition.Y = m_Position.Y;
            worldposition.Z = m_ZDistance;
            // Rotation is applied before translation, so AVATAR_OFFSET is turned with the plane
            // and then moved to its world position at this player's Z depth.
            Matrix worldMat = Matrix.CreateFromYawPitchRoll(m_Rotation.Y, m_Rotation.X, m_Rotation.Z) * Matrix.CreateTranslation(worldposition);
            m_Avatar.Position = Vector3.Transform(AVATAR_OFFSET, worldMat);
            m_Avatar.Rotation = m_Rotation;
            m_Avatar.View = Program.m_CameraManager3D.m_CameraViewMatrix;
            m_Avatar.Projection = Program.m_CameraManager3D.m_CameraProjectionMatrix;
            m_Avatar.Draw();
        }
        /// <summary>
        /// Draws the cloud pickup as one of three equal-width frames from a horizontal sprite
        /// strip, centred on the player's screen position. It is meant to be called inside an open
        /// sprite batch.
        /// </summary>
        public void RenderCloud()
        {
            // Animation only advances while unpaused. Each frame is held for 6 updates, so the
            // three frames loop every 18 updates; while paused the current frame is drawn without
            // the ending blink.
            if (!Program.m_App.m_Paused) {
                m_CloudAnimTime--;
                if (m_CloudAnimTime <= 0) {
                    m_NextCloudFrame++;
                    if (m_NextCloudFrame > 2)
                        m_NextCloudFrame = 0;
                    m_CloudAnimTime = 6;
                }
                // In the last three seconds, frames 0 and 1 are skipped and only frame 2 is drawn,
                // so the cloud is visible for 6 updates out of every 18.
                if (m_bCloudEnding && m_NextCloudFrame < 2)
                    return;
            }
            Texture2D texture = Program.m_App.m_CloudTexture;
            // For a 300-pixel-wide strip, each frame is 100 pixels, and frame 2 is read from x =
            // 200.
            int width = texture.Width / 3;
            Rectangle source = new Rectangle(m_NextCloudFrame * width, 0, width, texture.Height);
            Vector2 position = new Vector2(m_ScreenPos.X - width / 2, m_ScreenPos.Y - texture.Height / 2);
            Program.m_App.m_SpriteBatch.Draw(texture, position, source, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
        }
        /// <summary>
        /// Per-frame tick. The order matters: controls change velocity, the state machine may
        /// override it, the position is moved and clamped, and only then are height, rotation,
        /// pickups and death checked against the new position.
        /// </summary>
        public new void Update()
        {
            if (m_FlashModel > 0)
                m_FlashModel--;
            UpdateShake();
            // While paused, controls are still read with a zero time step, so pause and unpause
            // buttons and the debounce history keep working but no velocity is added.
            if (Program.m_App.m_Paused)
            {
                UpdateControls(0.0f);
                return;
            }
            UpdateControls(0.01667f);
            UpdateWheelTrail();
            UpdateState();
            // The step is applied before damping. With full stick input each frame, the speed
            // settles where v = 0.7(v + 0.01667), about 0.039, so the plane moves about 0.056
            // world units per frame, well under MAX_VEL_X.
            m_Position += m_Velocity;
            m_Velocity *= 0.7f;
            ClampPositions();
            // Altitude above the runway, floored at zero. UpdateRotation uses it to fade roll and
            // pitch in, and LANDING_ON_DESTINATION_RUNWAY waits for it to reach zero.
            m_Height = m_Position.Y - GROUND_HEIGHT;
            if (m_Height < 0)
                m_Height = 0;
            UpdateRotation();
            UpdateScore();
            UpdatePickups();
            CheckDead();
            m_PrevPosition = m_Position;
            m_PrevRotation = m_Rotation;
            m_PrevVelocity = m_Velocity;
            if (m_EngineSound!=null)
            {
                // Nose-up pitch lowers the engine note. Since UpdateRotation keeps X within ±0.47,
                // the pitch stays within about ±0.235 and the ±0.3 clamp is a bound only.
                float pitch = -m_Rotation.X * 0.5f;
                pitch = MathHelper.Clamp(pitch, -0.3f, 0.3f);
                m_EngineSound.Pitch = pitch;
            }
            // if we've switched controller
            if (SignedInGamer.SignedInGamers[m_PadId]!=null && m_bSignedIn==false)
            {
                m_Avatar = null;
                m_AssignAvatarCount = 100;
            }
            if (m_Avatar != null)
            {
                m_Avatar.Update(Program.m_App.m_GameTime);
            }
            else
            {
                // The countdown stops at zero, so once 100 frames pass without a valid gamer
                // avatar, a random avatar is created on the next pass.
                if (m_AssignAvatarCount > 0)
                    m_AssignAvatarCount--;
                if (SignedInGamer.SignedInGamers[m_PadId] != null && SignedInGamer.SignedInGamers[m_PadId].Avatar.IsValid)
                {
                    m_Avatar = new Avatar(SignedInGamer.SignedInGamers[m_PadId].Avatar);
                    m_Avatar.StartAnimation(Program.m_App.m_SitAnimation, false);
                }
                else if (m_AssignAvatarCount == 0)
                {
                    // Fallback avatar, used when no signed-in gamer with a valid avatar appeared
                    // during the countdown.
                    m_Avatar = new Avatar(AvatarDescription.CreateRandom());
                    m_Avatar.StartAnimation(Program.m_App.m_SitAnimation, false);
                }  
            }
            UpdateProp();
            CheckDyingPrompt();
            CheckBombPrompt();
            CalcBounds2D(false, false);
            // Set last, so the switch check above fires only in the frame where a gamer first
            // appears on this pad.
            if (SignedInGamer.SignedInGamers[m_PadId]!=null)
                m_bSignedIn = true;
        }
        /// <summary>
        /// Blinks the press-A prompt while dying by flipping it every 7 frames (a 14-frame cycle).
        /// It uses the same level gate as the A-press recovery in UpdateControls.
        /// </summary>
        private void CheckDyingPrompt()
        {
            if (m_bDying)
            {
                if (Program.m_App.m_LevelReached > 1)
                {
                    m_ShowAButtonCounter++;
                    if (m_ShowAButtonCounter >= 7)
                    {
                        m_bShowAButton = !m_bShowAButton;
                        m_ShowAButtonCounter = 0;
                    }
                }
            }
        }
        /// <summary>
        /// While a bomb is held and the plane is within 300 screen pixels horizontally of a missile
        /// base, the press-B prompt blinks every 7 frames. Without a bomb, the prompt is forced
        /// off.
        /// </summary>
        private void CheckBombPrompt()
        {
            if (m_BombId != -1)
            {
                Enemy missileBase = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.MISSILE_BASE);
                if (missileBase != null)
                {
                    // Only the first missile base the enemy manager finds is checked. Outside the
                    // window, the prompt keeps whatever state it had.
                    if (m_ScreenPos.X > missileBase.m_ScreenPos.X - 300 && m_ScreenPos.X < missileBase.m_ScreenPos.X + 300)
                    {
                        m_ShowBButtonCounter++;
                        if (m_ShowBButtonCounter >= 7)
                        {
                            m_bShowBButton = !m_bShowBButton;
                            m_ShowBButtonCounter = 0;
                        }
                    }
                }
            }
            else
            {
                m_bShowBButton = false;
            }
        }
        /// <summary>
        /// In flight this adds a gentle sine roll and lets the stick tilt the nose. While dying it
        /// spins about Z and pitches the nose down until the clamp holds it.
        /// </summary>
        private void UpdateRotation()
        {
            if (!m_bDying)
            {
                float feather = Math.Min(1.0f, m_Height);
                // The roll is ±0.3 radians at one unit of altitude or more and shrinks to nothing
                // on the runway. m_Roll advances 0.08335 per frame, so one sway lasts about 75
                // frames.
                float r = (float)Math.Sin(m_Roll) * 0.3f * feather;
                m_Roll += 0.08335f;
                m_Rotation.Z = r;
                // Pitch decays 5% per frame toward level. With the stick held fully up at altitude
                // it would settle at 0.04 / 0.05 = 0.8, so the ±0.47 clamp below is what limits
                // it.
                m_Rotation.X *= 0.95f;
                float Damping = Math.Min(1.0f, m_Height);
                if (Math.Abs(m_LAY) > 0)
                    m_Rotation.X += 0.04f * m_LAY * Damping;
            }
            else
            {
                m_Rotation.Z += 0.1f;
                m_Rotation.X -= 0.05f;
            }
            if (m_Rotation.X > 0.47f)
                m_Rotation.X = 0.47f;
            if (m_Rotation.X < -0.47f)
                m_Rotation.X = -0.47f;
        }

        /// <summary>
        /// Keeps the plane on or above the runway and inside the screen margins. It is skipped
        /// entirely in FRONTEND, so m_bOnGround keeps its last value there.
        /// </summary>
        private void ClampPositions()
        {
            if (m_State == State.FRONTEND)
                return;
            // Cleared every frame and set again only if the plane is at or below the ground, so
            // the flag always reflects the current frame's clamp.
            m_bOnGround = false;
            // clamp to ground
            if (m_Position.Y <= GROUND_HEIGHT)
            {
                m_Position.Y = GROUND_HEIGHT;
                m_bOnGround = true;
            }
            Vector3 worldposition = Vector3.Zero;
            worldposition.X = m_Position.X;
            worldposition.Y = m_Position.Y;
            worldposition.Z = m_ZDistance;
            // The screen position stored here is also what RenderCloud, the spark trail, bullets
            // and the prompt checks use later in the frame.
            m_ScreenPos = Program.m_CameraManager3D.WorldToScreen(worldposition);
            if (m_ScreenPos.X < LEFT_EDGE)
            {
                m_ScreenPos.X = LEFT_EDGE;
                // The clamped screen point is unprojected with an identity world matrix back to
                // world space, and only the axis that was clamped is copied into m_Position.
                Vector3 NewWorldPos = ScreenToWorld(m_ScreenPos);
                m_Position.X = NewWorldPos.X;
            }
            if (m_ScreenPos.X > RIGHT_EDGE)
            {
                m_ScreenPos.X = RIGHT_EDGE;
                Vector3 NewWorldPos = ScreenToWorld(m_ScreenPos);
                m_Position.X = NewWorldPos.X;
            }
            if (m_ScreenPos.Y < TOP_EDGE)
            {
                m_ScreenPos.Y = TOP_EDGE;
                Vector3 NewWorldPos = ScreenToWorld(m_ScreenPos);
                m_Position.Y = NewWorldPos.Y;
            }
        }
        /// <summary>
        /// Handles scraping. Once takeoff has begun, any frame spent on the ground creates the
        /// wheel-smoke and spark trails (once) and a floating scrape label, and raises a shake that
        /// grows with the scrape count.
        /// </summary>
        private void UpdateWheelTrail()
        {
            // When the plane is on the ground and ground contact is still allowed, nothing happens
            // and the scrape counter keeps its value.
            if (m_bOnGround && !m_bCanBeOnGround)
            {
                if (m_WheelTrailId == -1)
                    CreateWheelTrail();
                if (m_SparkTrailId == -1)
                {
                    CreateSparkTrail();
                    CreateScrapeEmitter();
                }
                m_ScrapeCounter++;
                // The shake grows linearly: at 30 frames of scraping it is 0.05, and at 60 frames
                // 0.1. After that, CheckDead starts applying full-health damage every frame.
                SetShake(m_ScrapeCounter / 60.0f * 0.1f, 250f);
            }
            else if (!m_bOnGround)
            {
                // On leaving the ground, both trails are handed to ClrInfinite and their ids
                // forgotten, so a later scrape creates new ones. The scrape count restarts from
                // zero.
                if (m_WheelTrailId != -1)
                {
                    Program.m_ParticleManager.ClrInfinite(m_WheelTrailId);
                    m_WheelTrailId = -1;
                }
                if (m_SparkTrailId != -1)
                {
                    Program.m_ParticleManager.ClrInfinite(m_SparkTrailId);
                    m_SparkTrailId = -1;
                }
                m_ScrapeCounter = 0;
            }
        }
        /// <summary>
        /// Advances the flight state machine once per frame. Times are game-time milliseconds, so
        /// taxi duration is measured against the same clock used by Reset.
        /// </summary>
        public void UpdateState()
        {
            float ms = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;
            switch (m_State)
            {
                default:
                    break;
                case State.WAITING_AT_TOWER:
                    // Leaving the tower waits only for the conversation to finish. Scrolling is
                    // switched on at zero speed, and the engine loop is created once and then
                    // restarted on later runs.
                    if (!Program.m_SpeechManager.ConversationActive())
                    {
                        m_State = State.TAXIING_ON_RUNWAY;
                        Program.m_App.m_bScroll = true;
                        Program.m_App.m_ScrollSpeed = 0.0f;
                        // Taxiing lasts three seconds of game time from this frame before takeoff
                        // is allowed.
                        m_TaxiingTime = ms + 3000.0f;
                        m_WaitingAtTowerTime = 0;
                        if (m_SmokeTrailId == -1)
                            m_SmokeTrailId = CreateSmokeTrail();
                        if (m_EngineSound == null)
                            m_EngineSound = Program.m_SoundManager.PlayLooped((int)SoundManager.SFX.EngineSound);
                        else
                            m_EngineSound.Play();
                        m_bCanBeOnGround = true;
                        // Only player 0 starts the level music, so joining players don't restart
                        // it.
                        if (m_Id == 0)
                        {
                            MediaPlayer.Play(Program.m_App.m_LevelMusic);
                            MediaPlayer.Volume = Program.m_App.m_Options.m_MusicVol;
                        }
                    }
                    break;
                // When the taxi time passes, takeoff becomes possible and a one-off arrow emitter
                // is spawned near the plane.
                case State.TAXIING_ON_RUNWAY:
                    if (m_TaxiingTime < ms)
                    {
                        m_State = State.ON_RUNWAY_CAN_TAKEOFF;
                        CreateTakeOffEmitter();
                    }
                    break;
                case State.ON_RUNWAY_CAN_TAKEOFF:
                    if (!m_bOnGround)
                        m_State = State.IN_AIR;
                    // From this state on, ground contact is no longer allowed. Staying on the
                    // runway after this frame builds up the scrape counter in UpdateWheelTrail
                    // until the plane lifts off.
                    m_bCanBeOnGround = false;
                    break;
                case State.IN_AIR:
                    m_bCanBeOnGround = false;
                    break;
                case State.FRONTEND:
                    m_Velocity = Vector2.Zero;
                    break;
                // A player dropping in copies the primary player's phase and timers and matches
                // its altitude. If the primary is dying, the new player goes straight into flight
                // rather than dying too.
                case State.DROPIN:
                    Player PrimaryPlayer = Program.m_PlayerManager.GetPrimaryPlayer();
                    if (PrimaryPlayer.m_State != State.DYING)
                        m_State = PrimaryPlayer.m_State;
                    else
                        m_State = State.IN_AIR;
                    m_TaxiingTime = PrimaryPlayer.m_TaxiingTime;
                    m_WaitingAtTowerTime = PrimaryPlayer.m_WaitingAtTowerTime;
                    m_Position.Y = PrimaryPlayer.m_Position.Y;
                    if (m_SmokeTrailId == -1)
                        m_SmokeTrailId = CreateSmokeTrail();
                    if (m_EngineSound == null)
                        m_EngineSound = Program.m_SoundManager.PlayLooped((int)SoundManager.SFX.EngineSound);
                    else
                        m_EngineSound.Play();
                    Program.m_SoundManager.Play((int)SoundManager.SFX.EngineStartSound);
                    break;
                // Landing finishes when altitude reaches zero: scrolling stops, a 75000 bonus is
                // added through the player manager and the level end is triggered, once, before
                // moving to the stopped state.
                case State.LANDING_ON_DESTINATION_RUNWAY:
                    if (m_Height <= 0)
                    {
                        Program.m_App.m_bScroll = false;
                        Program.m_App.m_ScrollSpeed = 0;
                        Program.m_PlayerManager.AddScore(75000);
                        Program.m_App.SetLevelEnd();
                        m_State = State.STOPPED_ON_DESTINATION_RUNWAY;
                    }
                    break;
                case State.DYING:
                    // Overwritten every frame, so a dying plane sinks 0.03 world units per frame
                    // regardless of input. From Y = 5 it reaches the ground at 0.9 after about 137
                    // frames.
                    m_Velocity.Y = -0.03f;
                    break;
                case State.STOPPED_ON_DESTINATION_RUNWAY:
                    break;
            }
        }

        /// <summary>
        /// Unprojects a screen point (with depth) through the 3D camera's projection and view. Used
        /// by ClampPositions to turn a clamped pixel position back into world space.
        /// </summary>
        private Vector3 ScreenToWorld(Vector3 screenPos)
        {
            Vector3 worldPos = Program.m_App.GraphicsDevice.Viewport.Unproject(screenPos, Program.m_CameraManager3D.m_CameraProjectionMatrix, Program.m_CameraManager3D.m_CameraViewMatrix, Matrix.Identity);
            return worldPos;
        }

        /// <summary>
        /// Reads input and turns it into velocity, fire, pickup actions, model cycling and avatar
        /// gestures. t is the per-frame velocity gain: 1/60 when running and 0 when paused. Every
        /// return path except the B-button pickup actions stores the current pad state for
        /// Debounce.
        /// </summary>
        private void UpdateControls(float t)
        {
            m_GamepadState = GamePad.GetState(m_PadId);
            if (m_bDebounceJump)
            {
                if (m_GamepadState.Buttons.A == ButtonState.Released)
                    m_bDebounceJump = false;
            }
            // Pause opens on a fresh Start press from the pad, or on Space while no screen fade is
            // running. StartPause receives the player and pad that asked.
            if (!Program.m_App.m_Paused && Program.m_App.m_State == App.STATE.INGAME)
            {
                if (Debounce(Buttons.Start) || (Program.m_App.Debounce(Keys.Space) && !Program.m_App.Fading()))
                {
                    Program.m_SoundManager.Play((int)SoundManager.SFX.MenuSelectSound);
                    Program.m_App.StartPause(m_Id, m_PadId);
                }
            }
            // While dying, the only control is mashing A to recover, and only after the first
            // level. Steering and firing are skipped.
            if (m_bDying)
            {
                if (Debounce(Buttons.A) && (Program.m_App.m_LevelReached > 1))
                    CheckRecover();
                m_OldGamepadState = m_GamepadState;
                return;
            }
            // Both triggers must be pulled nearly fully (over 0.9).
            if ((m_GamepadState.Buttons.LeftShoulder==ButtonState.Pressed) && 
                (m_GamepadState.Buttons.RightShoulder == ButtonState.Pressed) && 
                (m_GamepadState.DPad.Right == ButtonState.Pressed) &&
                (m_GamepadState.Triggers.Left>0.9f) &&
                (m_GamepadState.Triggers.Right > 0.9f) &&
                Debounce(Buttons.A))
            {
                    // The cheat toggle needs A as a fresh press, so holding the combination
                    // toggles only once. The model flash confirms the change; TakeDamage refuses
                    // all damage while cheats are on.
                    Program.m_App.m_Cheats = !Program.m_App.m_Cheats;
                    m_FlashModel = Actor.FLASH_ON;
            }


            // During a conversation the plane can't be steered or fire, but the pause check above
            // still runs.
            if (Program.m_SpeechManager.ConversationActive())
            {
                m_OldGamepadState = m_GamepadState;
                return;
            }
            // Later inputs override earlier ones: keyboard arrows override the stick, and the
            // D-pad overrides both. Each direction is forced to full ±1.
            m_LAX = DeadZone(m_GamepadState.ThumbSticks.Left.X);
            m_LAY = DeadZone(m_GamepadState.ThumbSticks.Left.Y);
            if (Program.m_App.m_KeyboardState.IsKeyDown(Keys.Left))
                m_LAX = -1.0f;
            if (Program.m_App.m_KeyboardState.IsKeyDown(Keys.Right))
                m_LAX = 1.0f;
            if (Program.m_App.m_KeyboardState.IsKeyDown(Keys.Down))
                m_LAY = -1.0f;
            if (Program.m_App.m_KeyboardState.IsKeyDown(Keys.Up))
                m_LAY = 1.0f;
            if (m_GamepadState.DPad.Left == ButtonState.Pressed)
                m_LAX = -1.0f;
            if (m_GamepadState.DPad.Right == ButtonState.Pressed)
                m_LAX = 1.0f;
            if (m_GamepadState.DPad.Down == ButtonState.Pressed)
                m_LAY = -1.0f;
            if (m_GamepadState.DPad.Up == ButtonState.Pressed)
                m_LAY = 1.0f;
            // Only diagonals are normalised. For example, Right plus Up gives |1| + |1| = 2 > 1.4,
            // and becomes (0.707, 0.707). A stick at (0.9, 0.4) sums to 1.3 and is left as is.
            if (Math.Abs(m_LAX) + Math.Abs(m_LAY) > 1.4f) 
            {
                Vector2 temp = new Vector2(m_LAX,m_LAY);
                temp.Normalize();
                m_LAX = temp.X;
                m_LAY = temp.Y;
            }
            // Steering and weapons work only during takeoff, flight and landing.
            if (m_State == State.IN_AIR || m_State == State.ON_RUNWAY_CAN_TAKEOFF || m_State == State.LANDING_ON_DESTINATION_RUNWAY)
            {
                // Horizontal thrust is ignored on the ground, so the plane can't drive along the
                // runway. Vertical input still applies, which is how it lifts off.
                if (!m_bOnGround && Math.Abs(m_Velocity.X) < MAX_VEL_X)
                    m_Velocity.X += t * m_LAX;
                if (Math.Abs(m_Velocity.Y) < MAX_VEL_Y)
                    m_Velocity.Y += t * m_LAY;
                if (m_GamepadState.Buttons.A == ButtonState.Pressed)
                {
                    // Holding A autofires one bullet every 250 ms. While the hammer is held, the
                    // gun is disabled.
                    if (m_fNextFireTime < (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds && m_HammerId == -1)
                    {
                        Vector2 startpos = Vector2.Zero;
                        startpos.X = m_ScreenPos.X;
                        startpos.Y = m_ScreenPos.Y;
                        // Rotating (1, 0) by the negated pitch about Z gives a 2D firing direction
                        // tilted with the nose.
                        Matrix m = Matrix.CreateFromYawPitchRoll(0.0f, 0.0f, -m_Rotation.X);
                        Vector2 fdir = Vector2.Transform(new Vector2(1.0f, 0.0f), m);
                        Program.m_BulletManager.Create(BulletManager.BULLET_PLAYER, Program.m_App.m_BulletTexture, startpos, fdir, m_Id);
                        Program.m_BulletManager.CreateFirePuffEmitter(startpos);
                        m_fNextFireTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 250;
                    }

                }
                if (m_GamepadState.Buttons.B == ButtonState.Pressed)
                {
                    // B has one use per frame, in this priority order: detonate the bomb, launch a
                    // held pinball, or drop the magnet. B is checked as held, not as a fresh
                    // press.
                    if (m_BombId != -1)
                    {
                        // The bomb is set off by dealing 5000 damage to it in the player's name,
                        // and the player lets go of it.
                        Program.m_EnemyManager.m_Enemy[m_BombId].TakeDamage(5000, m_Id);
                        m_BombId = -1;
                        return;
                    }
                    else if (m_PinballId != -1 && m_Pinball_BallId != -1)
                    {
                        // Launching a ball flags it on its enemy slot and forgets it here. The
                        // next ball waits three seconds and one shot is used up. m_PinballX
                        // restarts the launcher slide from zero.
                        Program.m_EnemyManager.m_Enemy[m_Pinball_BallId].m_bHold1 = true;
                        m_Pinball_BallId = -1;
                        m_NextPinball = (float)Program.m_App.m_GameTime.TotalGameTime.TotalSeconds + 3.0f;
                        Program.m_SoundManager.Play((int)SoundManager.SFX.IceCreamSound);
                        m_NumPinballs--;
                        m_PinballX = 0.0f;
                        return;
                    }
                    else if (m_MagnetId != -1)
                    {
                        // The magnet keeps its slot; only MagDrop is called on it, here for as
                        // long as B is held.
                        Program.m_EnemyManager.m_Enemy[m_MagnetId].MagDrop();
                    }
                }
            }
            // A fresh right-shoulder press cycles through the four player models 0, 1, 2, 3 and
            // back to 0.
            if (Debounce(Buttons.RightShoulder))
            {
                m_ModelId++;
                if (m_ModelId >= 4)
                    m_ModelId = 0;
                SetModel(Program.m_PlayerManager.m_Model[m_ModelId]);
            }
            // A fresh Y press plays the next avatar gesture, wrapping at m_MaxGesture. Presses
            // within 3000 ms of the last gesture are ignored.
            if (Debounce(Buttons.Y) && m_Avatar!=null)
            {
                if (m_NextGesture < (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds)
                {
                    m_GestureIndex++;
                    if (m_GestureIndex >= Program.m_App.m_MaxGesture)
                        m_GestureIndex = 0;
                    m_Avatar.StartAnimation(Program.m_App.m_GestureAnim[m_GestureIndex], false);
                    m_NextGesture = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 3000.0f;
                }
            }
            m_OldGamepadState = m_GamepadState;
        }
        /// <summary>
        /// Called on each fresh A press while dying. The recovery needs m_Recover presses. On the
        /// last one the plane returns to flight with full health, 3 s of invulnerability, the death
        /// effects and dive sound removed, and a higher press count for next time.
        /// </summary>
        private void CheckRecover()
        {
            m_Recover--;
            if (m_Recover == 0)
            {
                m_bDying = false;
                m_State = State.IN_AIR;
                m_Health = PLAYER_HEALTH;
                // The requirement grows by 5 each time: 6 presses for the first recovery, then 11,
                // 16 and so on, until Reset restores 6.
                m_MaxRecover += Player.PLAYER_RECOVER - 1;
                if (m_DeathSmokeId != -1)
                {
                    Program.m_ParticleManager.Delete(m_DeathSmokeId);
                    m_DeathSmokeId = -1;
                }
                if (m_DeathSparksId != -1)
                {
                    Program.m_ParticleManager.Delete(m_DeathSparksId);
                    m_DeathSparksId = -1;
                }
                // Recovery invulnerability lasts three seconds of game time.
                m_InvulnerableTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 3000;
                if (m_Avatar != null)
                    m_Avatar.StartAnimation(Program.m_App.m_SitAnimation, false);
                if (m_DiveSound != null)
                {
                    m_DiveSound.Stop();
                    m_DiveSound = null;
                }
                Program.m_SoundManager.Play((int)SoundManager.SFX.EngineStartSound);
                m_bShowAButton = false;
                m_ShowAButtonCounter = 0;
            }
        }
        private void UpdateProp()
        {
            m_PropRot += 0.35f;
        }
        /// <summary>
        /// Removes stick drift below 0.25 and rescales the rest so output still reaches about ±1.
        /// For example, 0.25 gives 0, 0.5 gives 0.333, and 1.0 gives 0.99975. Negative values
        /// mirror this.
        /// </summary>
        private float DeadZone(float f)
        {
            if (Math.Abs(f) < 0.25f)
                f = 0;
            else if (f > 0)
                f = (f - 0.25f) * 1.333f;
            else
                f = (f + 0.25f) * 1.333f;
            return f;
        }

        /// <summary>
        /// True only on the frame a button goes from released to pressed. It compares against
        /// m_OldGamepadState, which UpdateControls stores at the end of each read. Buttons without
        /// a case (such as LeftShoulder or X on the D-pad) always return false.
        /// </summary>
        public bool Debounce(Buttons b)
        {
            switch (b)
            {
                case Buttons.A:
                    if (m_GamepadState.Buttons.A == ButtonState.Pressed)
                    {
                        if (m_OldGamepadState.Buttons.A == ButtonState.Released)
                            return true;
                    }
                    break;
                case Buttons.B:
                    if (m_GamepadState.Buttons.B == ButtonState.Pressed)
                    {
                        if (m_OldGamepadState.Buttons.B == ButtonState.Released)
                            return true;
                    }
                    break;
                case Buttons.Y:
                    if (m_GamepadState.Buttons.Y == ButtonState.Pressed)
                    {
                        if (m_OldGamepadState.Buttons.Y == ButtonState.Released)
                            return true;
                    }
                    break;
                case Buttons.X:
                    if (m_GamepadState.Buttons.X == ButtonState.Pressed)
                    {
                        if (m_OldGamepadState.Buttons.X == ButtonState.Released)
                            return true;
                    }
                    break;
                case Buttons.Back:
                    if (m_GamepadState.Buttons.Back == ButtonState.Pressed)
                    {
                        if (m_OldGamepadState.Buttons.Back == ButtonState.Released)
                            return true;
                    }
                    break;
                case Buttons.Start:
                    if (m_GamepadState.Buttons.Start == ButtonState.Pressed)
                    {
                        if (m_OldGamepadState.Buttons.Start == ButtonState.Released)
                            return true;
                    }
                    break;
                case Buttons.RightShoulder:
                    if (m_GamepadState.Buttons.RightShoulder == ButtonState.Pressed)
                    {
                        if (m_OldGamepadState.Buttons.RightShoulder == ButtonState.Released)
                            return true;
                    }
                    break;

            }
            return false;
        }
        /// <summary>
        /// Returns false and changes nothing while invulnerable, with cheats on, in FRONTEND, or
        /// under the cloud. Otherwise it subtracts the damage and returns true, even when already
        /// dying.
        /// </summary>
        public bool TakeDamage(int damage)
        {
            if (m_InvulnerableTime > (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds)
                return false;
            if (Program.m_App.m_Cheats)
                return false;
            if (m_State == State.FRONTEND)
                return false;
            if (m_CloudId != -1)
                return false;
            m_Health -= damage;
            // The m_bDying test makes the death setup run once: the explosion, smoke, sparks,
            // flailing avatar and dive sound are not restarted by later hits. A held magnet is
            // dropped here.
            if (m_Health < 0 && m_bDying == false)
            {
                SetDying();
                m_Recover = m_MaxRecover;
                m_DeathSmokeId = CreateDeathSmoke();
                m_DeathSparksId = CreateDeathSparks(Vector2.Zero);
                Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);
                if (m_Avatar != null)
                    m_Avatar.StartAnimation(Program.m_App.m_FlailAnimation, true);
                m_DiveSound = Program.m_SoundManager.Play((int)SoundManager.SFX.PlayerDiveSound);
                if (m_MagnetId != -1)
                    Program.m_EnemyManager.m_Enemy[m_MagnetId].MagDrop();
            }
            return true;
        }
        /// <summary>
        /// Applies scrape damage and handles a dying plane hitting the ground: it explodes, resets,
        /// loses a life, and then either ends the run or respawns in the air.
        /// </summary>
        public void CheckDead()
        {
            // Each frame past 60 frames of scraping deals 100 damage. From full health that leaves
            // 0 on frame 61 and -100 on frame 62, which starts the dive.
            if (m_ScrapeCounter > 60)
                TakeDamage(PLAYER_HEALTH);

            if (m_bDying && m_bOnGround)
            {
                CreatePlayerExplosion();
                Program.m_SoundManager.Play((int)SoundManager.SFX.GroundExplodeSound);
                Program.m_SoundManager.Play((int)SoundManager.SFX.EngineStartSound);
                // Reset returns the plane to its start state and clears pickups, trails and
                // sounds. The lines that follow then override its position and state for a
                // mid-level respawn.
                Reset();
                if (m_DeathSmokeId != -1)
                {
                    Program.m_ParticleManager.Delete(m_DeathSmokeId);
                    m_DeathSmokeId = -1;
                }
                if (m_DeathSparksId != -1)
                {
                    Program.m_ParticleManager.Delete(m_DeathSparksId);
                    m_DeathSparksId = -1;
                }
                // When the last life is gone, DecLives has already started the fade to the map, so
                // the respawn below is skipped.
                if (DecLives())
                    return;
                // The respawn starts five world units up, in flight, with full health and three
                // seconds of invulnerability. The smoke trail and engine sound are restored
                // because Reset removed them.
                m_Position.Y = 5;
                m_InvulnerableTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 3000;
                m_Health = PLAYER_HEALTH;
                m_State = State.IN_AIR;
                if (m_SmokeTrailId == -1)
                    m_SmokeTrailId = CreateSmokeTrail();
                if (m_EngineSound == null)
                    m_EngineSound = Program.m_SoundManager.PlayLooped((int)SoundManager.SFX.EngineSound);
                else
                    m_EngineSound.Play();
                RemovePickups();
                m_bShowAButton = false;
                m_bShowBButton = false;
            }
        }
        /// <summary>
        /// Lives are held on the app, so all players share them. Reaching zero sets them back to 5,
        /// fades the music and screen to the map, and returns true.
        /// </summary>
        public bool DecLives()
        {
            Program.m_App.m_Lives--;
            if (Program.m_App.m_Lives <= 0)
            {
                Program.m_App.m_Lives = 5;
                Program.m_App.m_NextState = App.STATE.MAP;
                Program.m_App.m_bFadeMusic = true;
                Program.m_App.StartFade(false);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Dying is the combination of the flag and the state: the flag gates input and rotation,
        /// and the state makes UpdateState force the dive.
        /// </summary>
        public void SetDying()
        {
            m_bDying = true;
            m_State = State.DYING;
        }
        /// <summary>
        /// Releases every held pickup: objects are removed from the enemy manager with sparks,
        /// timers and ending flags are cleared, and the pinball count is set to 3.
        /// </summary>
        public void RemovePickups()
        {
            if (m_HammerId != -1)
            {
                Program.m_EnemyManager.Delete(m_HammerId);
                Program.m_EnemyManager.m_Enemy[m_HammerId].CreateSparks();
                m_HammerId = -1;
                m_bHammerEnding = false;
                m_HammerTime = 0.0f;
            }
            if (m_BombId != -1)
            {
                Program.m_EnemyManager.m_Enemy[m_BombId].TakeDamage(5000, m_Id);
                m_BombId = -1;
                return;
            }
            if (m_PinballId != -1)
            {
                Program.m_EnemyManager.m_Enemy[m_PinballId].CreateSparks();
                Program.m_EnemyManager.Delete(m_PinballId);
                m_PinballId = -1;
                m_NextPinball = 0;
                m_NumPinballs = 3;
            }
            if (m_CloudId != -1)
            {
                m_CloudId = -1;
                m_bCloudEnding = false;
                m_CloudTime = 0;
            }
            if (m_MagnetId != -1)
            {
                Program.m_EnemyManager.m_Enemy[m_MagnetId].MagDrop();
                Program.m_EnemyManager.m_Enemy[m_MagnetId].CreateSparks();
                Program.m_EnemyManager.Delete(m_MagnetId);
                m_MagnetId = -1;
            }
            if (m_BatId != -1)
            {
                Program.m_EnemyManager.Delete(m_BatId);
                Program.m_EnemyManager.m_Enemy[m_BatId].CreateSparks();
                m_BatId = -1;
                m_bBatEnding = false;
                m_BatTime = 0.0f;
            }
        }
        /// <summary>
        /// Counts the score up at no more than 100 per frame. For example, a tally of 250 adds 100,
        /// 100 and then 50 over three frames. Tally added meanwhile simply joins the queue.
        /// </summary>
        public void UpdateScore()
        {
            if (m_ScoreTally >= 100)
            {
                m_Score += 100;
                m_LevelScore += 100;
                m_ScoreTally -= 100;
            }
            else
            {
                m_Score += m_ScoreTally;
                m_LevelScore += m_ScoreTally;
                m_ScoreTally = 0;
            }
        }
        /// <summary>
        /// Gives the pickup named by type and returns true. It returns false while dying, when that
        /// pickup is already held, or for any type it doesn't handle, so the caller can tell
        /// whether the pickup was taken.
        /// </summary>
        public bool GivePickup(int type)
        {
            if (m_bDying)
                return false;
            switch (type)
            {
                default:
                    return false;
                case (int)Trigger.OBJ.PICKUP_HAMMER:
                    if (m_HammerId != -1)
                        return false;
                    // The hammer is created as an enemy-manager object and linked back through
                    // m_LinkId. It starts at a fixed offset from the plane, turned 90 degrees
                    // about Y.
                    m_HammerId = Program.m_EnemyManager.Create((int)Trigger.OBJ.HAMMER, -1, Vector2.Zero, -1, -1);
                    Program.m_EnemyManager.m_Enemy[m_HammerId].m_Position = m_Position + HAMMER_OFFSET3D;
                    Program.m_EnemyManager.m_Enemy[m_HammerId].m_Rotation.Y = MathHelper.ToRadians(90);
                    Program.m_EnemyManager.m_Enemy[m_HammerId].m_LinkId = m_Id;
                    // Level 5 keeps its own music; on other levels the hammer music plays until
                    // UpdateHammer switches back.
                    if (Program.m_App.m_Level != 5)
                    {
                        MediaPlayer.Play(Program.m_App.m_HammerMusic);
                        MediaPlayer.Volume = Program.m_App.m_Options.m_MusicVol;
                    }
                    // Pickup timers are in game-time seconds, unlike the millisecond timers used
                    // for firing and invulnerability; the hammer lasts 20 s.
                    m_HammerTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalSeconds + PICKUP_HAMMER_DURATION;
                    return true;
                case (int)Trigger.OBJ.PICKUP_MAGNET:
                    if (m_MagnetId != -1)
                        return false;
                    m_MagnetId = Program.m_EnemyManager.Create((int)Trigger.OBJ.MAGNET, -1, Vector2.Zero, -1, -1);
                    // The magnet starts exactly on the plane, with its previous position set to
                    // match, and gets one Update straight away before its sound and emitter start.
                    Program.m_EnemyManager.m_Enemy[m_MagnetId].m_Position = m_Position;
                    Program.m_EnemyManager.m_Enemy[m_MagnetId].m_LinkId = m_Id;
                    Program.m_EnemyManager.m_Enemy[m_MagnetId].m_PrevPosition = m_Position;
                    Program.m_EnemyManager.m_Enemy[m_MagnetId].Update();
                    Program.m_SoundManager.Play((int)SoundManager.SFX.MagnetSound);
                    Program.m_EnemyManager.m_Enemy[m_MagnetId].CreateMagnetiseEmitter(new Vector2(0f,0f));
                    return true;
                case (int)Trigger.OBJ.PICKUP_CLOUD:
                    if (m_CloudId != -1)
                        return false;
                    // Starting the cloud makes TakeDamage ignore all damage for 20 seconds;
                    // UpdateCloud ends it.
                    m_CloudId = 1;
                    m_CloudTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalSeconds + PICKUP_CLOUD_DURATION;
                    return true;
                case (int)Trigger.OBJ.PICKUP_BAT:
                    if (m_BatId != -1)
                        return false;
                    m_BatId = Program.m_EnemyManager.Create((int)Trigger.OBJ.BAT, -1, Vector2.Zero, -1, -1);
                    Program.m_EnemyManager.m_Enemy[m_BatId].m_Position = m_Position + BAT_OFFSET3D;
                    Program.m_EnemyManager.m_Enemy[m_BatId].m_Rotation.Y = MathHelper.ToRadians(90);
                    Program.m_EnemyManager.m_Enemy[m_BatId].m_LinkId = m_Id;
                    // The bat lasts 50 seconds, but unlike the hammer it doesn't change the music.
                    m_BatTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalSeconds + PICKUP_BAT_DURATION;
                    return true;
                case (int)Trigger.OBJ.PICKUP_PINBALL:
                    if (m_PinballId != -1)
                        return false;
                    m_PinballId = Program.m_EnemyManager.Create((int)Trigger.OBJ.PINBALL, -1, Vector2.Zero, -1, -1);
                    Program.m_EnemyManager.m_Enemy[m_PinballId].m_Position = m_Position + PINBALL_OFFSET3D;
                    Program.m_EnemyManager.m_Enemy[m_PinballId].m_Rotation.Y = -MathHelper.ToRadians(90);
                    Program.m_EnemyManager.m_Enemy[m_PinballId].m_LinkId = m_Id;
                    // The launcher model's "pinball" bone is looked up by name and must exist. Its
                    // rest transform is captured only by the first pinball pickup in the process.
                    ModelBone bone = Program.m_EnemyManager.m_Enemy[m_PinballId].m_Model.Bones["pinball"];
                    if (m_sbPinball == false)
                    {
                        m_PinballTransform = bone.Transform;
                        m_PinballX = bone.Transform.Translation.X;
                        m_sbPinball = true;
                    }
                    return true;
            }
        }
        /// <summary>
        /// Ticks each held timed pickup. The magnet and bomb have no per-frame update here.
        /// </summary>
        public void UpdatePickups()
        {
            if (m_HammerId != -1)
                UpdateHammer();
            if (m_CloudId != -1)
                UpdateCloud();
            if (m_BatId != -1)
                UpdateBat();
            if (m_PinballId != -1)
                UpdatePinball();
        }
        /// <summary>
        /// Ends the hammer when its time runs out. In its last 3 seconds it plays the ending sound
        /// once and flashes every 0.2 s. Otherwise it keeps the hammer on the plane, advances the
        /// swing and checks for hits.
        /// </summary>
        public void UpdateHammer()
        {
            float t = (float)Program.m_App.m_GameTime.TotalGameTime.TotalSeconds;
            // On expiry the level music comes back, except on level 5, mirroring GivePickup.
            if (m_HammerTime < t)
            {
                Program.m_EnemyManager.Delete(m_HammerId);
                Program.m_EnemyManager.m_Enemy[m_HammerId].CreateSparks();
                m_HammerId = -1;
                m_bHammerEnding = false;
                if (Program.m_App.m_Level != 5)
                {
                    MediaPlayer.Play(Program.m_App.m_LevelMusic);
                    MediaPlayer.Volume = Program.m_App.m_Options.m_MusicVol;
                }
                return;
            }
            if (m_HammerTime - 3 < t && m_bHammerEnding == false)
            {
                Program.m_SoundManager.Play((int)SoundManager.SFX.HammerEndSound);
                m_bHammerEnding = true;
            }
            if (m_bHammerEnding && m_HammerFlashTime < t)
            {
                Program.m_EnemyManager.m_Enemy[m_HammerId].m_FlashModel = 5;
                m_HammerFlashTime = t + 0.2f;
            }
            Program.m_EnemyManager.m_Enemy[m_HammerId].m_Position = m_Position + HAMMER_OFFSET3D;
            // m_Roll goes from 0 to π in steps of 0.1 (about 32 frames), so its sine rises from 0
            // to 1 and back each swing. The pitch is π/2 − 1.6·sin: about 1.57 at the start and
            // −0.03 at mid-swing.
            float r = (float)Math.Sin(Program.m_EnemyManager.m_Enemy[m_HammerId].m_Roll);
            Program.m_EnemyManager.m_Enemy[m_HammerId].m_Roll += 0.1f;
            if (Program.m_EnemyManager.m_Enemy[m_HammerId].m_Roll > MathHelper.Pi)
                Program.m_EnemyManager.m_Enemy[m_HammerId].m_Roll = 0;
            Program.m_EnemyManager.m_Enemy[m_HammerId].m_Rotation.X = -1.6f * r + MathHelper.PiOver2;
            UpdateHammerEnemyCollision();
        }
        /// <summary>
        /// Deals 1000 damage to every live enemy whose 2D screen bounds, widened by 100 pixels on
        /// each side, contain the hammer head's screen point. It runs every frame, so the enemy's
        /// TakeDamage decides whether repeated contact counts.
        /// </summary>
        public void UpdateHammerEnemyCollision()
        {
            Vector2 HammerAttack = HAMMER_ATTACK_POINT;
            Matrix m = Matrix.CreateFromYawPitchRoll(Program.m_EnemyManager.m_Enemy[m_HammerId].m_Rotation.Y, Program.m_EnemyManager.m_Enemy[m_HammerId].m_Rotation.X, Program.m_EnemyManager.m_Enemy[m_HammerId].m_Rotation.Z);
            // The attack point follows the hammer's current orientation, so the strike position
            // moves through the swing.
            HammerAttack = Vector2.Transform(HammerAttack, m);
            // This scans all enemy slots. The hammer skips itself, bombs and pinball balls.
            for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
            {
                if (Program.m_EnemyManager.m_Enemy[i].m_Id != -1 && !Program.m_EnemyManager.m_Enemy[i].m_bDying && Program.m_EnemyManager.m_Enemy[i].m_Type != (int)Trigger.OBJ.BOMB && Program.m_EnemyManager.m_Enemy[i].m_Type != (int)Trigger.OBJ.PBALL && i != m_HammerId)
                {
                    Vector3 worldposition = Vector3.Zero;
                    worldposition.X = Program.m_EnemyManager.m_Enemy[m_HammerId].m_Position.X + HammerAttack.X;
                    worldposition.Y = Program.m_EnemyManager.m_Enemy[m_HammerId].m_Position.Y + HammerAttack.Y;
                    worldposition.Z = Z_DISTANCE;
                    Vector3 Screenpoint = Program.m_CameraManager3D.WorldToScreen(worldposition);
                    // A 100-pixel margin on all four sides means the hit area is much larger than
                    // the hammer head itself.
                    if (Screenpoint.X + 100 > Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMin.X &&
                        Screenpoint.X - 100 < Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMax.X &&
                        Screenpoint.Y + 100 > Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMin.Y &&
                        Screenpoint.Y - 100 < Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMax.Y)
                    {
                        if (Program.m_EnemyManager.m_Enemy[i].TakeDamage(1000, m_Id))
                        {
                            // During the first half of the swing (roll below π/2), a struck enemy
                            // is knocked one way in Y; in the second half it is knocked the other
                            // way. Every counted hit also shakes the camera and plays one of two
                            // clang sounds at random.
                            if (Program.m_EnemyManager.m_Enemy[m_HammerId].m_Roll < MathHelper.PiOver2)
                                Program.m_EnemyManager.m_Enemy[i].m_Velocity.Y = 0.2f;
                            else
                                Program.m_EnemyManager.m_Enemy[i].m_Velocity.Y = -0.2f;
                            Program.m_EnemyManager.m_Enemy[i].CreateTextEmitter(App.TEXTID.CLANG);
                            Program.m_CameraManager3D.Shake(250.0f, 0.5f);
                            m_RumbleFrames = 6;
                            if (Program.m_App.m_Rand.NextDouble() > 0.5)
                                Program.m_SoundManager.Play((int)SoundManager.SFX.Clang1Sound);
                            else
                                Program.m_SoundManager.Play((int)SoundManager.SFX.Clang2Sound);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Ends the cloud when its time passes. From 3 seconds before that, it plays the ending
        /// sound once and sets m_bCloudEnding, which makes RenderCloud blink.
        /// </summary>
        public void UpdateCloud()
        {
            float t = (float)Program.m_App.m_GameTime.TotalGameTime.TotalSeconds;
            if (m_CloudTime < t)
            {
                m_CloudId = -1;
                m_bCloudEnding = false;
            }
            else if (m_CloudTime-3 < t && m_bCloudEnding==false)
            {
                Program.m_SoundManager.Play((int)SoundManager.SFX.HammerEndSound);
                m_bCloudEnding = true;
            }
        }
        /// <summary>
        /// Works like the hammer timer, with the same 3 s warning and 0.2 s flash, but the bat
        /// swings about Y and has no hit test here.
        /// </summary>
        public void UpdateBat()
        {
            float t = (float)Program.m_App.m_GameTime.TotalGameTime.TotalSeconds;
            if (m_BatTime < t)
            {
                Program.m_EnemyManager.Delete(m_BatId);
                Program.m_EnemyManager.m_Enemy[m_BatId].CreateSparks();
                m_BatId = -1;
                m_bBatEnding = false;
                return;
            }
            else if (m_BatTime - 3 < t && m_bBatEnding==false)
            {
                Program.m_SoundManager.Play((int)SoundManager.SFX.HammerEndSound);
                m_bBatEnding = true;
            }
            if (m_bBatEnding && m_BatFlashTime < t)
            {
                Program.m_EnemyManager.m_Enemy[m_BatId].m_FlashModel = 5;
                m_BatFlashTime = t + 0.2f;
            }
            Program.m_EnemyManager.m_Enemy[m_BatId].m_Position = m_Position + BAT_OFFSET3D;
            float r = (float)Math.Sin(Program.m_EnemyManager.m_Enemy[m_BatId].m_Roll);
            Program.m_EnemyManager.m_Enemy[m_BatId].m_Roll += 0.1f;
            // The roll wraps at 2π rather than π, so the sine covers a full cycle and the bat
            // sways ±0.6 radians either side of π/2, one full sway about every 63 frames.
            if (Program.m_EnemyManager.m_Enemy[m_BatId].m_Roll > 2*MathHelper.Pi)
                Program.m_EnemyManager.m_Enemy[m_BatId].m_Roll = 0;
            Program.m_EnemyManager.m_Enemy[m_BatId].m_Rotation.Y = -0.6f * r + MathHelper.PiOver2;
        }
        /// <summary>
        /// Keeps the pinball launcher on the plane, spawns a new ball when none is held and the
        /// cooldown has passed, and animates the launcher bone. The launcher is removed once all
        /// shots are used.
        /// </summary>
        public void UpdatePinball()
        {
            ModelBone modelbone = Program.m_EnemyManager.m_Enemy[m_PinballId].m_Model.Bones["pinball"];
            // The slide value grows 0.01 per frame and stops once it reaches 0.5. From 0 after a
            // launch, that takes 50 frames.
            if (m_PinballX < 0.5f)
                m_PinballX += 0.01f;
            float t = (float)Program.m_App.m_GameTime.TotalGameTime.TotalSeconds;
            // With no shots left, the launcher is removed with sparks and the count set to 3,
            // ready for the next pickup.
            if (m_NumPinballs == 0)
            {
                Program.m_EnemyManager.m_Enemy[m_PinballId].CreateSparks();
                Program.m_EnemyManager.Delete(m_PinballId);
                m_PinballId = -1;
                m_NextPinball = 0;
                m_NumPinballs = 3;
                return;
            }
            Program.m_EnemyManager.m_Enemy[m_PinballId].m_Position = m_Position + PINBALL_OFFSET3D;
            // A new ball is created when none is held, or when the held ball's slot has been freed
            // (m_Id of -1), but only after m_NextPinball.
            if (m_Pinball_BallId == -1 || Program.m_EnemyManager.m_Enemy[m_Pinball_BallId].m_Id == -1)
            {
                if (m_NextPinball < t)
                {
                    m_Pinball_BallId = Program.m_EnemyManager.Create((int)Trigger.OBJ.PBALL, -1, Vector2.Zero, -1, -1);
                    Program.m_EnemyManager.m_Enemy[m_Pinball_BallId].m_LinkId = m_Id;
                }
            }
            if(m_Pinball_BallId!=-1)
            {
                if (m_NextPinball < t)
                {
                    Program.m_EnemyManager.m_Enemy[m_Pinball_BallId].m_Position = m_Position + PINBALL_BALL_OFFSET3D;
                }
            }
            // The captured rest transform keeps its own X and Y translation, with the animated
            // slide on Z.
            Matrix m = m_PinballTransform;
            m.Translation = new Vector3(m_PinballTransform.Translation.X, m_PinballTransform.Translation.Y, m_PinballX);
            modelbone.Transform = m;
            Program.m_EnemyManager.m_Enemy[m_PinballId].m_Model.CopyAbsoluteBoneTransformsTo(Program.m_EnemyManager.m_Enemy[m_PinballId].m_Transforms);
        }
        /// <summary>
        /// Returns the point on segment l1 to l2 nearest to pt. For example, with l1 (0,0) and l2
        /// (10,0): pt (4,3) gives (4,0), pt (12,1) gives l2, and pt (−1,5) gives l1.
        /// </summary>
        public Vector2 ClosestPointOnLine(Vector2 l1, Vector2 l2, Vector2 pt)
        {
            Vector2 ptVector = pt - l1;
            Vector2 lVector = l2 - l1;
            // A negative dot product means pt lies behind l1, so the start point is nearest.
            if (Vector2.Dot(ptVector, lVector)<0)
                return l1;
            Vector2 NormalLine = new Vector2(lVector.X, lVector.Y);
            NormalLine.Normalize();
            float proj = Vector2.Dot(ptVector, NormalLine);
            // Comparing squares avoids a square root: a projection longer than the segment means
            // l2 is nearest.
            if (proj*proj>Vector2.Dot(lVector,lVector))
                return l2;
            return l1 + NormalLine * proj;
        }
   
        /// <summary>
        /// Creates a looping smoke emitter that follows this player through m_Track and returns its
        /// particle-manager id, which callers store in m_SmokeTrailId.
        /// </summary>
        public int CreateSmokeTrail()
        {
            EmitterDef def;
            def.m_Acceleration = new Vector2(0, -0.01f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 2000f;
            def.m_fRate = 60f;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = Program.m_App.m_ToonSmoke1Texture;
            // The texture is treated as a strip of square frames, so frame count is width over
            // height (for example, 512×64 gives 8 frames).
            def.m_NumFrames = def.m_Image.Width / def.m_Image.Height;
            def.m_NumParticles = 10;
            def.m_Origin = new Vector2(def.m_Image.Height * 0.5f, def.m_Image.Height * 0.5f);
            def.m_Position = m_Position + new Vector2(0, 10);
            def.m_Velocity = new Vector2(-3, 0);
            def.m_VelocityVar = new Vector2(1.0f, 0.5f);
            def.m_Colour = new Color(0.9f,0.9f,0.9f, 1.0f);
            def.m_fRotation = 0.01f;
            def.m_Track = this;
            def.m_Flags = (uint)ParticleFlag.TRACK_MODEL;
            def.m_Offset = new Vector2(-70, 0);
            def.m_fScale = 0.5f;
            def.m_Font = null;
            def.m_String = null;
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            return Program.m_ParticleManager.Create(def);
        }
        /// <summary>
        /// Creates the scraping wheel-smoke emitter on the plane and stores its id in
        /// m_WheelTrailId itself, rather than returning it.
        /// </summary>
        public void CreateWheelTrail()
        {
            EmitterDef def;
            def.m_Acceleration = new Vector2(0, -0.01f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 1000f;
            def.m_fRate = 50f;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = Program.m_App.m_ToonSmokeDarkGreyTexture;
            def.m_NumFrames = def.m_Image.Width / def.m_Image.Height;
            def.m_NumParticles = 10;
            def.m_Origin = new Vector2(def.m_Image.Height * 0.5f, def.m_Image.Height * 0.5f);
            def.m_Position = m_Position + new Vector2(0, 0);
            def.m_Velocity = new Vector2(-3, 0);
            def.m_VelocityVar = new Vector2(1, 1);
            def.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            def.m_fRotation = 0.01f;
            def.m_Track = this;
            def.m_Flags = (uint)ParticleFlag.TRACK_MODEL;
            def.m_Offset = new Vector2(10, 60);
            def.m_fScale = 0.5f;
            def.m_Font = null;
            def.m_String = null;
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            m_WheelTrailId = Program.m_ParticleManager.Create(def);
        }
        /// <summary>
        /// Creates the scraping spark emitter with random velocities, tracking the plane, and
        /// stores its id in m_SparkTrailId.
        /// </summary>
        public void CreateSparkTrail()
        {
            EmitterDef def;
            def.m_Acceleration = new Vector2(0, 0.2f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 500f;
            def.m_fRate = 5f;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = null;
            def.m_NumFrames = 0;
            def.m_NumParticles = 20;
            def.m_Origin = new Vector2(0, 0);
            // The spark position starts from the screen position, while the smoke emitters start
            // from the world position.
            def.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            def.m_Velocity = new Vector2(0, -4);
            def.m_VelocityVar = new Vector2(4.5f, 4.5f);
            def.m_Colour = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            def.m_fRotation = 0.01f;
            def.m_Track = this;
            def.m_Flags = ((uint)ParticleFlag.TRACK_MODEL + (uint)ParticleFlag.RANDOM_VELOCITY);
            def.m_Offset = new Vector2(25, 65);
            def.m_fScale = 1;
            def.m_Font = null;
            def.m_String = null;
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            m_SparkTrailId = Program.m_ParticleManager.Create(def);
        }
        /// <summary>
        /// Spawns a floating scrape text label at the plane's screen point. Its id isn't kept, so
        /// it is left to the particle manager to expire.
        /// </summary>
        public void CreateScrapeEmitter()
        {
            EmitterDef def;
            def.m_Acceleration = new Vector2(0, 0);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 1000f;
            def.m_fRate = 0;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = null;
            def.m_NumFrames = 0;
            def.m_NumParticles = 2;
            def.m_Origin = new Vector2(0, 0);
            Vector3 worldposition = new Vector3(m_Position.X, m_Position.Y, Z_DISTANCE);
            Vector3 Screenpoint = Program.m_CameraManager3D.WorldToScreen(worldposition);
            def.m_Position = new Vector2(Screenpoint.X,Screenpoint.Y);
            def.m_Velocity = new Vector2(-1, 0);
            def.m_VelocityVar = new Vector2(0.2f, 0.2f);
            def.m_Colour = new Color((byte)255,(byte)255,(byte)0,(byte)255);
            def.m_fRotation = 0.0f;
            def.m_Track = null;
            def.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.TEXT);
            // Random.Next excludes its upper bound, so the label is offset by −10 to 9 pixels in X
            // and −100 to −61 in Y.
            def.m_Offset.X = Program.m_App.m_Rand.Next(-10,10);
            def.m_Offset.Y = Program.m_App.m_Rand.Next(-100, -60);
            def.m_fScale = 1;
            def.m_Font = Program.m_App.m_GameText;
            def.m_String = Program.m_App.GetText(App.TEXTID.SCRAPE);
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def);
        }
        /// <summary>
        /// One-off emitter fired when takeoff becomes possible: arrow sprites rising from 200
        /// pixels right of the plane's screen point. Its id isn't kept.
        /// </summary>
        public void CreateTakeOffEmitter()
        {
            EmitterDef def;
            def.m_Acceleration = new Vector2(0, 0);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 1000f;
            def.m_fRate = 500f;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = Program.m_App.m_ArrowTexture;
            def.m_NumFrames = 1;
            def.m_NumParticles = 3;
            def.m_Origin = new Vector2(def.m_Image.Height * 0.5f, def.m_Image.Height * 0.5f);
            Vector3 worldposition = new Vector3(m_Position.X, m_Position.Y, Z_DISTANCE);
            Vector3 Screenpoint = Program.m_CameraManager3D.WorldToScreen(worldposition);
            def.m_Position = new Vector2(Screenpoint.X, Screenpoint.Y);
            def.m_Velocity = new Vector2(0, -5);
            def.m_VelocityVar = new Vector2(0, 0);
            def.m_Colour = new Color((byte)255,(byte)255, (byte)255, (byte)255);
            def.m_fRotation = 0;
            def.m_Track = null;
            def.m_Flags = 0;
            def.m_Offset.X = 200;
            def.m_Offset.Y = 0;
            def.m_fScale = 1;
            def.m_Font = null;
            def.m_String = null;
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def);
        }
        /// <summary>
        /// Creates the dark smoke that follows a diving plane and returns its id for
        /// m_DeathSmokeId. Recovery, crash, Reset and Delete remove it.
        /// </summary>
        public int CreateDeathSmoke()
        {
            EmitterDef def;
            def.m_Acceleration = new Vector2(0, -0.01f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 1000f;
            def.m_fRate = 30f;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = Program.m_App.m_ToonSmokeDarkGreyTexture;
            def.m_NumFrames = def.m_Image.Width / def.m_Image.Height;
            def.m_NumParticles = 10;
            def.m_Origin = new Vector2(def.m_Image.Height * 0.5f, def.m_Image.Height * 0.5f);
            def.m_Position = m_Position + new Vector2(0, 10);
            def.m_Velocity = new Vector2(-6, 0);
            def.m_VelocityVar = new Vector2(1.0f, 0.5f);
            def.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            def.m_fRotation = 0.01f;
            def.m_Track = this;
            def.m_Flags = (uint)ParticleFlag.TRACK_MODEL;
            def.m_Offset = new Vector2(0,0);
            def.m_fScale = 0.6f;
            def.m_Font = null;
            def.m_String = null;
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            return Program.m_ParticleManager.Create(def);
        }
        /// <summary>
        /// Creates a spark burst with random velocities that follows the plane at the given offset,
        /// and returns its id for m_DeathSparksId.
        /// </summary>
        public int CreateDeathSparks(Vector2 offset)
        {
            EmitterDef def;
            def.m_Acceleration = new Vector2(0, 0.2f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 500f;
            def.m_fRate = 17f;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = null;
            def.m_NumFrames = 0;
            def.m_NumParticles = 10;
            def.m_Origin = new Vector2(0, 0);
            def.m_Position = m_Position + new Vector2(0, 10);
            def.m_Velocity = new Vector2(-6, -6);
            def.m_VelocityVar = new Vector2(3.5f, 3.5f);
            def.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            def.m_fRotation = 0.01f;
            def.m_Track = this;
            def.m_Flags = ((uint)ParticleFlag.TRACK_MODEL + (uint)ParticleFlag.RANDOM_VELOCITY);
            def.m_Offset = offset;
            def.m_fScale = 1f;
            def.m_Font = null;
            def.m_String = null;
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            return Program.m_ParticleManager.Create(def);
        }
        /// <summary>
        /// Shakes the camera, sets the app-wide rumble for 6 frames, and spawns a yellow smoke
        /// burst at the crash point. The emitter id is returned but CheckDead doesn't keep it.
        /// </summary>
        public int CreatePlayerExplosion()
        {
            Program.m_CameraManager3D.Shake(250.0f, 0.2f);
            Program.m_App.m_RumbleFrames = 6;
            EmitterDef def;
            def.m_Acceleration = new Vector2(0, 0.02f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 1500f;
            def.m_fRate = 0f;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = Program.m_App.m_ToonSmokeYellowTexture;
            def.m_NumFrames = def.m_Image.Width / def.m_Image.Height;
            def.m_NumParticles = 15;
            def.m_Origin = new Vector2(def.m_Image.Height * 0.5f, def.m_Image.Height * 0.5f);
            def.m_Position = new Vector2(m_ScreenPos.X,m_ScreenPos.Y);
            def.m_Velocity = new Vector2(0, -1);
            def.m_VelocityVar = new Vector2(1.5f, 1f);
            def.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            def.m_fRotation = 0.2f;
            def.m_Track = null;
            def.m_Flags = 528;
            def.m_Offset = new Vector2(-30, 0);
            def.m_fScale = 1;
            def.m_Font = null;
            def.m_String = null;
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            return Program.m_ParticleManager.Create(def);
        }
        /// <summary>
        /// Spawns a rising landing-bonus text emitter at a fixed screen position (550, 600), with a
        /// random offset of −10 to 9 pixels in X and −40 to −1 in Y. Its id isn't kept.
        /// </summary>
        public void CreateLandingBonusEmitter()
        {
            Vector2 Pos = new Vector2(550f,600.0f);
            EmitterDef def;
            def.m_Acceleration = new Vector2(0, 0.2f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 5000f;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = null;
            def.m_fRate = 10f;
            def.m_NumFrames = 0;
            def.m_NumParticles = 10;
            def.m_Origin = new Vector2(0, 0);
            def.m_Position = Pos;
            def.m_Velocity = new Vector2(-1, -13);
            def.m_VelocityVar = new Vector2(5, 2);
            def.m_Colour = Color.White;
            def.m_fRotation = 0;
            def.m_Track = null;
            def.m_Flags = (uint)ParticleFlag.TEXT;
            def.m_Offset.X = Program.m_App.m_Rand.Next(-10, 10);
            def.m_Offset.Y = Program.m_App.m_Rand.Next(-40, 0);
            def.m_fScale = 1;
            def.m_Font = Program.m_App.m_GameText;
            def.m_String = Program.m_App.GetText(App.TEXTID.LANDING_BONUS);
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def);
        }

        private void CheckLevelEnd()
        {
            if (Program.m_App.m_State != App.STATE.INGAME)
                return;
            Vector2 displace = m_Position - Program.m_PlayerManager.m_TargetPos;
            float distSqr = displace.LengthSquared();
            if (distSqr < 100 * 100)
            {
                Program.m_App.m_NextState = App.STATE.MAP;
                Program.m_App.m_bFadeMusic = true;
                Program.m_App.StartFade(false);
            }
        }
        /// <summary>
        /// Puts the plane back at the start of a level and clears pickups, trails, sounds, damage
        /// and recovery state. The phase becomes WAITING_AT_TOWER unless the plane is in FRONTEND.
        /// </summary>
        public void Reset()
        {
            m_Position = Program.m_PlayerManager.m_SpawnPos;
            // The spawn position is read first, but both coordinates are then fixed to X = −7 on
            // the ground line Y = 0. ClampPositions lifts Y to GROUND_HEIGHT on the next update.
            m_Position.X = -7.0f;
            m_Position.Y = 0f;
            // Each player sits one unit further back in Z: player 0 at −12, player 1 at −13, and
            // so on, so planes don't overlap in depth.
            m_ZDistance = Z_DISTANCE - m_Id * 1.0f;
            m_Velocity = Vector2.Zero;
            // A random starting phase in [−1.5, 1.5) for the roll sine, so multiple planes don't
            // sway in step.
            m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3.0f - 1.5f;
            Program.m_CameraManager.m_Pause = false;
            m_bDoCollision = true;
            // Before the first frame there is no game time, so a fixed 6000 ms is used instead of
            // now plus 3000 ms.
            if (Program.m_App.m_GameTime != null)
                m_WaitingAtTowerTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 3000.0f;
            else
                m_WaitingAtTowerTime = 6000.0f;
            m_TaxiingTime = 0;
            m_bCanBeOnGround = true;
            RemovePickups();
            if (m_SmokeTrailId != -1)
            {
                Program.m_ParticleManager.Delete(m_SmokeTrailId);
                m_SmokeTrailId = -1;
            }
            if (m_SparkTrailId != -1)
            {
                Program.m_ParticleManager.Delete(m_SparkTrailId);
                m_SparkTrailId = -1;
            }
            if (m_WheelTrailId != -1)
            {
                Program.m_ParticleManager.Delete(m_WheelTrailId);
                m_WheelTrailId = -1;
            }
            if (m_EngineSound != null)
            {
                m_EngineSound.Stop();
                m_EngineSound = null;
            }
            if (m_DiveSound != null)
            {
                m_DiveSound.Stop();
                m_DiveSound = null;
            }
            m_bDying = false;
            m_Health = PLAYER_HEALTH;
            // Recovery difficulty goes back to PLAYER_RECOVER, undoing the increases CheckRecover
            // made during the level.
            m_MaxRecover = PLAYER_RECOVER;
            m_Recover = m_MaxRecover;
            m_ScrapeCounter = 0;
            if (m_Avatar != null)
                m_Avatar.StartAnimation(Program.m_App.m_SitAnimation, false);
            m_bShowAButton = false;
            m_bShowBButton = false;
            // FRONTEND is kept so that resetting in menus doesn't start the tower conversation
            // flow.
            if (m_State != State.FRONTEND) 
                m_State = State.WAITING_AT_TOWER;
        }
        private void UpdateEditor()
        {
            if (Program.m_App.m_KeyboardState.IsKeyDown(Keys.Left))
                Program.m_App.m_LevelPos -= 50;
            if (Program.m_App.m_KeyboardState.IsKeyDown(Keys.Right))
                Program.m_App.m_LevelPos += 50;
            m_Velocity.X=m_Velocity.Y = 0;
        }
    }
}
