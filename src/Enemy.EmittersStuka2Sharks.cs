/*
 * Builds particle effects and per-frame flight for several enemy kinds on the partial Enemy class.
 * Each Create method fills a fresh EmitterDef field by field and passes it to the shared
 * Program.m_ParticleManager; where the caller needs to track or stop the emitter, the manager's
 * return value is returned. Each Start method sets the facing, a starting velocity, a random roll
 * phase and matching m_Health and m_MaxHealth, and most also start a smoke trail. The matching
 * Update method runs once per frame: it moves m_Position by m_Velocity, steers from m_ScreenPos,
 * lets at most one bullet out through m_bBulletDone, and always ends with a rotation update and a
 * death check. Shark3 has its own damage, rotation and death routines.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
    public partial class Enemy : Actor
    {
        /// <summary>
        /// Each Start method here sets this to the same value as m_Health, so it keeps the
        /// full-health figure after m_Health starts dropping.
        /// </summary>
        public int m_MaxHealth;

        /// <summary>
        /// Spawns three text particles showing the hoof string at a screen position the caller
        /// supplies, with no tracked actor. They start at -8 in X with a 0.2 spread in Y and gain
        /// 0.03 in Y per step. Nothing is returned, so the caller can't stop this emitter.
        /// </summary>
        public void CreateHoofEmitter(Vector2 pos2D)
        {
            EmitterDef def = new EmitterDef();
            def.m_Acceleration = new Vector2(0, 0.03f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 2000;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = null;
            def.m_fRate = 0;
            def.m_NumFrames = 0;
            def.m_NumParticles = 3;
            def.m_Origin = new Vector2(0, 0);
            def.m_Position = pos2D;
            def.m_Velocity = new Vector2(-8, 0);
            def.m_VelocityVar = new Vector2(0, 0.2f);
            def.m_Colour = new Color((byte)200, (byte)150, (byte)100, (byte)255);
            def.m_fRotation = 0;
            def.m_Track = null;
            // The SCREEN and TEXT flags are summed into one mask. TEXT goes with the m_Font and
            // m_String set below, while m_Image stays null and m_NumFrames stays 0.
            def.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.TEXT);
            def.m_Offset.X = 0;
            def.m_Offset.Y = 0;
            def.m_fScale = 1;
            def.m_Font = Program.m_App.m_GameText;
            def.m_String = Program.m_App.GetText(App.TEXTID.HOOF);
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def);
        }
        /// <summary>
        /// Attaches dark grey smoke to this enemy through m_Track and TRACK_MODEL at an offset of
        /// (-200, -50). It returns the particle manager's result so the caller can hold the emitter
        /// and end it later.
        /// </summary>
        public int CreateExhaustSmoke()
        {
            EmitterDef def = new EmitterDef();
            def.m_Acceleration = new Vector2(0, -0.01f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 1000;
            def.m_fRate = 60;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = Program.m_App.m_ToonSmokeDarkGreyTexture;
            // The frame count is the number of height-sized squares that fit across the texture. A
            // 512 by 64 texture gives 8, and integer division drops any leftover width that is
            // short of a full frame.
            def.m_NumFrames = def.m_Image.Width / def.m_Image.Height;
            def.m_NumParticles = 5;
            // Both origin coordinates use the height, which puts the pivot at the centre of one
            // square frame rather than the centre of the whole strip.
            def.m_Origin = new Vector2((float)def.m_Image.Height * 0.5f, (float)def.m_Image.Height * 0.5f);
            def.m_Position = m_Position + new Vector2(0, 10);
            def.m_Velocity = new Vector2(10, -4);
            def.m_VelocityVar = new Vector2(1, 0.5f);
            def.m_Colour = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            def.m_fRotation = 0.01f;
            def.m_Track = this;
            def.m_Flags = ((uint)ParticleFlag.TRACK_MODEL);
            def.m_Offset = new Vector2(-200, -50);
            def.m_fScale = 1;
            def.m_Font = null;
            def.m_String = null;
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            return (Program.m_ParticleManager.Create(def));
        }
        /// <summary>
        /// Shows the boom text as three yellow particles. m_Position stays zero, so the caller's
        /// offset alone places them. They move at -2 in X with a 0.2 spread in X and only a -0.001
        /// pull in Y.
        /// </summary>
        public void CreateBlimpFireEmitter(Vector2 offset)
        {
            EmitterDef def = new EmitterDef();
            def.m_Acceleration = new Vector2(0, -0.001f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 750;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = null;
            def.m_fRate = 0;
            def.m_NumFrames = 0;
            def.m_NumParticles = 3;
            def.m_Origin = new Vector2(0, 0);
            def.m_Position = Vector2.Zero;
            def.m_Velocity = new Vector2(-2, 0);
            def.m_VelocityVar = new Vector2(0.2f, 0);
            def.m_Colour = new Color(1.0f, 1.0f, 0.0f, 1.0f);
            def.m_fRotation = 0;
            def.m_Track = null;
            def.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.TEXT);
            def.m_Offset.X = offset.X;
            def.m_Offset.Y = offset.Y;
            def.m_fScale = 1;
            def.m_Font = Program.m_App.m_GameText;
            def.m_String = Program.m_App.GetText(App.TEXTID.BOOM);
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def);
        }
        /// <summary>
        /// Plays the generator blast. It shakes the 3D camera and sets the rumble count, then
        /// starts four emitters from the enemy's current screen position: 200 long-lived grey smoke
        /// puffs, 15 yellow puffs, 30 widely spread yellow puffs and a single KaBoom image. Unlike
        /// CreateExhaustSmoke and CreateGeneratorEmitter, it returns -1 instead of any emitter id,
        /// so the caller can't stop these emitters.
        /// </summary>
        public int CreateGeneratorExplosion()
        {
            // The rumble is set in frames: 30 frames is 0.5 s at 60 fps.
            Program.m_CameraManager3D.Shake(3000.0f, 0.75f);
            Program.m_App.m_RumbleFrames = 30; // 0.5 seconds
            EmitterDef def = new EmitterDef();
            def.m_Acceleration = new Vector2(0, 0f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 5000;
            def.m_fRate = 1;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = Program.m_App.m_ToonSmokeDarkGreyTexture;
            def.m_NumFrames = def.m_Image.Width / def.m_Image.Height;
            // This layer has 200 particles with a life of 5000, the longest of the four.
            // RANDOM_RADIUS, RANDOM_SCALE and RANDOM_ROTATION vary each puff.
            def.m_NumParticles = 200;
            def.m_Origin = new Vector2((float)def.m_Image.Height * 0.5f, (float)def.m_Image.Height * 0.5f);
            // Each of the four layers reads m_ScreenPos afresh, so they all start at the enemy's
            // screen position at the moment of the blast.
            def.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            def.m_Velocity = new Vector2(0, -5);
            def.m_VelocityVar = new Vector2(1, 1);
            def.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            def.m_fRotation = 0.01f;
            def.m_Track = null;
            def.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.RANDOM_RADIUS + (uint)ParticleFlag.RANDOM_SCALE + (uint)ParticleFlag.RANDOM_ROTATION);
            def.m_Offset = Vector2.Zero;
            def.m_fScale = 1.5f;
            def.m_Font = null;
            def.m_String = null;
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def);

            EmitterDef def2 = new EmitterDef();
            def2.m_Acceleration = new Vector2(0, 0.02f);
            def2.m_fFrameRate = 0.0333f;
            def2.m_fLife = 2000;
            def2.m_fRate = 0;
            def2.m_Friction = new Vector2(1, 1);
            def2.m_Image = Program.m_App.m_ToonSmokeYellowTexture;
            def2.m_NumFrames = def2.m_Image.Width / def2.m_Image.Height;
            def2.m_NumParticles = 15;
            def2.m_Origin = new Vector2((float)def2.m_Image.Height * 0.5f, (float)def2.m_Image.Height * 0.5f);
            def2.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            def2.m_Velocity = new Vector2(0, -1);
            def2.m_VelocityVar = new Vector2(1.5f, 1);
            def2.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            def2.m_fRotation = 0.2f;
            def2.m_Track = null;
            def2.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.RANDOM_SCALE);
            def2.m_Offset = new Vector2(-30, 0);
            def2.m_fScale = 2;
            def2.m_Font = null;
            def2.m_String = null;
            def2.m_EmitterVelocity = Vector2.Zero;
            def2.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def2);

            EmitterDef def3 = new EmitterDef();
            // This layer has the strongest pull, 1 per step in Y against a starting -3, and a
            // spread of 50 on each axis, so its puffs scatter far and turn back quickly. With
            // m_Flags 0 it takes none of the SCREEN or random options the other layers use.
            def3.m_Acceleration = new Vector2(0, 1f);
            def3.m_fFrameRate = 0.0333f;
            def3.m_fLife = 1500;
            def3.m_fRate = 0;
            def3.m_Friction = new Vector2(1, 1);
            def3.m_Image = Program.m_App.m_ToonSmokeYellowTexture;
            def3.m_NumFrames = def3.m_Image.Width / def3.m_Image.Height;
            def3.m_NumParticles = 30;
            def3.m_Origin = new Vector2((float)def3.m_Image.Height * 0.5f, (float)def3.m_Image.Height * 0.5f);
            def3.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            def3.m_Velocity = new Vector2(0, -3);
            def3.m_VelocityVar = new Vector2(50, 50);
            def3.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            def3.m_fRotation = 0.8f;
            def3.m_Track = null;
            def3.m_Flags = 0;
            def3.m_Offset = new Vector2(-30, -70);
            def3.m_fScale = 4;
            def3.m_Font = null;
            def3.m_String = null;
            def3.m_EmitterVelocity = Vector2.Zero;
            def3.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def3);

            EmitterDef def4 = new EmitterDef();
            def4.m_Acceleration = new Vector2(0, 0.02f);
            def4.m_fFrameRate = 0.0333f;
            def4.m_fLife = 500;
            def4.m_fRate = 0;
            def4.m_Friction = new Vector2(1, 1);
            // A single KaBoom image with a life of 500, offset by (-100, -300) from the blast
            // centre.
            def4.m_Image = Program.m_App.m_KaBoomTexture;
            def4.m_NumFrames = def4.m_Image.Width / def4.m_Image.Height;
            def4.m_NumParticles = 1;
            def4.m_Origin = new Vector2((float)def4.m_Image.Height * 0.5f, (float)def4.m_Image.Height * 0.5f);
            def4.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            def4.m_Velocity = new Vector2(0, -1);
            def4.m_VelocityVar = new Vector2(1.5f, 1);
            def4.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            def4.m_fRotation = 0;
            def4.m_Track = null;
            def4.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.RANDOM_SCALE);
            def4.m_Offset = new Vector2(-100, -300);
            def4.m_fScale = 2;
            def4.m_Font = null;
            def4.m_String = null;
            def4.m_EmitterVelocity = Vector2.Zero;
            def4.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def4);

            return -1;
        }
        /// <summary>
        /// Shows the given text near a weak point, then a burst of 25 plain particles there. The
        /// text gets two particles at the caller's offset plus a small random shift, and the
        /// burst's def is built starting from the text's def.
        /// </summary>
        public void CreateWeakpointEmitter(App.TEXTID textId, Vector2 offset)
        {
            EmitterDef def1 = new EmitterDef();
            def1.m_Acceleration = new Vector2(0, 0.1f);
            def1.m_fFrameRate = 0.0333f;
            def1.m_fLife = 2000;
            def1.m_Friction = new Vector2(1, 1);
            def1.m_Image = null;
            def1.m_fRate = 0;
            def1.m_NumFrames = 0;
            def1.m_NumParticles = 2;
            def1.m_Origin = new Vector2(0, 0);
            def1.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            def1.m_Velocity = new Vector2(-4, 0);
            def1.m_VelocityVar = new Vector2(3f, 2f);
            def1.m_Colour = new Color(1.0f, 0.9f, 0.2f);
            def1.m_fRotation = 0;
            def1.m_Track = null;
            def1.m_Flags = ((uint)ParticleFlag.TEXT);
            // Random.Next(-10, 10) excludes its upper bound, so each axis shifts by -10 to 9. An
            // offset of (40, 0) can land anywhere from (30, -10) to (49, 9).
            def1.m_Offset.X = offset.X + Program.m_App.m_Rand.Next(-10, 10);
            def1.m_Offset.Y = offset.Y + Program.m_App.m_Rand.Next(-10, 10);
            def1.m_fScale = 1.25f;
            def1.m_Font = Program.m_App.m_GameText;
            def1.m_String = Program.m_App.GetText(textId);
            def1.m_EmitterVelocity = Vector2.Zero;
            def1.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def1);

            // def2 starts from def1 and never reassigns m_Offset, so the burst uses the same
            // randomly shifted offset as the text.
            EmitterDef def2 = def1;
            def2.m_Acceleration = new Vector2(0, 0f);
            def2.m_fFrameRate = 0.0333f;
            def2.m_fLife = 1000;
            def2.m_fRate = 0;
            def2.m_Friction = new Vector2(1, 1);
            def2.m_Image = null;
            def2.m_NumFrames = 0;
            def2.m_NumParticles = 25;
            def2.m_Origin = new Vector2(0, 0);
            def2.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            def2.m_Velocity = new Vector2(0, 0);
            def2.m_VelocityVar = new Vector2(8, 8);
            def2.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            def2.m_fRotation = 0.01f;
            def2.m_Track = null;
            // With no image or string, RANDOM_VELOCITY and a variance of 8 on each axis spread the
            // 25 particles around a zero base velocity.
            def2.m_Flags = ((uint)ParticleFlag.RANDOM_VELOCITY);
            def2.m_fScale = 1;
            def2.m_Font = null;
            def2.m_String = null;
            def2.m_EmitterVelocity = Vector2.Zero;
            def2.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def2);
        }
        /// <summary>
        /// Gives the zap text a life of BEAM_ON_TIME and tracks this enemy at an X offset of -450.
        /// Up to 20 particles at rate 120 move at -15 in X, and an alpha of 192 out of 255 leaves
        /// them partly see-through.
        /// </summary>
        public void CreateBeamEmitter()
        {
            EmitterDef def1 = new EmitterDef();
            def1.m_Acceleration = new Vector2(0, 0);
            def1.m_fFrameRate = 0.0333f;
            def1.m_fLife = BEAM_ON_TIME;
            def1.m_Friction = new Vector2(1, 1);
            def1.m_Image = null;
            def1.m_fRate = 120;
            def1.m_NumFrames = 0;
            def1.m_NumParticles = 20;
            def1.m_Origin = new Vector2(0, 0);
            def1.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            def1.m_Velocity = new Vector2(-15, 0);
            def1.m_VelocityVar = new Vector2(4, 4);
            def1.m_Colour = new Color((byte)255, (byte)255, (byte)255, (byte)192);
            def1.m_fRotation = 0;
            def1.m_Track = this;
            def1.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.TEXT);
            def1.m_Offset.X = -450;
            def1.m_Offset.Y = 0;
            def1.m_fScale = 1.5f;
            def1.m_Font = Program.m_App.m_GameText;
            def1.m_String = Program.m_App.GetText(App.TEXTID.BZZT);
            def1.m_EmitterVelocity = Vector2.Zero;
            def1.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def1);
        }
        /// <summary>
        /// Attaches zig-zag sprites to this enemy at the caller's offset through TRACK_MODEL, with
        /// a random offset radius and random rotation. The life of 3000 and rate of 50 match
        /// CreateTextEmitterUp.
        /// </summary>
        public int CreateGeneratorEmitter(Vector2 offset)
        {
            EmitterDef def = new EmitterDef();
            def.m_Acceleration = new Vector2(0, 0.08f);
            def.m_fFrameRate = 0.0333f;
            // Its id is returned so the caller can stop it.
            def.m_fLife = 3000.0f;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = Program.m_App.m_ZigZagTexture;
            def.m_fRate = 50;
            // Unlike the smoke emitters, no frame count is taken from the texture width here, even
            // though an image is set.
            def.m_NumFrames = 0;
            def.m_NumParticles = 10;
            def.m_Origin = new Vector2((float)def.m_Image.Height * 0.5f, (float)def.m_Image.Height * 0.5f);
            def.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            def.m_Velocity = new Vector2(0, -6);
            def.m_VelocityVar = new Vector2(4, 2);
            def.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            def.m_fRotation = 0.5f;
            def.m_Track = this;
            def.m_Flags = ((uint)ParticleFlag.TRACK_MODEL + (uint)ParticleFlag.RANDOM_OFFSET_RADIUS + (uint)ParticleFlag.RANDOM_ROTATION);
            def.m_Offset.X = offset.X;
            def.m_Offset.Y = offset.Y;
            def.m_fScale = 1;
            def.m_Font = null;
            def.m_String = null;
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            return (Program.m_ParticleManager.Create(def));
        }
        /// <summary>
        /// Floats the given text from this enemy as three particles that track it. They start at -6
        /// in Y and gain 0.08 per step, so the Y speed reaches zero after 75 steps and then
        /// reverses.
        /// </summary>
        public void CreateTextEmitterUp(App.TEXTID textId)
        {
            EmitterDef def = new EmitterDef();
            def.m_Acceleration = new Vector2(0, 0.08f);
            def.m_fFrameRate = 0.0333f;
            def.m_fLife = 3000.0f;
            def.m_Friction = new Vector2(1, 1);
            def.m_Image = null;
            def.m_fRate = 50;
            def.m_NumFrames = 0;
            def.m_NumParticles = 3;
            def.m_Origin = new Vector2(0, 0);
            def.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            def.m_Velocity = new Vector2(0, -6);
            def.m_VelocityVar = new Vector2(1, 1);
            def.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            def.m_fRotation = 0.5f;
            def.m_Track = this;
            def.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.TEXT);
            def.m_Offset.X = 0;
            def.m_Offset.Y = 0;
            def.m_fScale = 1;
            def.m_Font = Program.m_App.m_GameText;
            def.m_String = Program.m_App.GetText(textId);
            def.m_EmitterVelocity = Vector2.Zero;
            def.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(def);
        }
        /// <summary>
        /// Sets up a Stuka2 pass. The model gets a quarter turn about Y, flies at STUKA2_VELX with
        /// 59 health and starts its smoke trail. m_bHold1 is cleared so that UpdateStuka2 plays its
        /// dive sound once.
        /// </summary>
        public void StartStuka2()
        {
            m_Rotation.Y = (float)Math.PI * 0.5f;
            m_Velocity = new Vector2(STUKA2_VELX, 0);
            // NextDouble is in [0, 1), so the roll phase lands in [-1.5, 1.5).
            m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3 - 1.5f;
            m_Health = 59;
            m_MaxHealth = 59;
            m_SmokeTrailId = CreateSmokeTrail();
            m_bHold1 = false;
        }
        /// <summary>
        /// Runs one frame of Stuka2 flight. The plane always moves by its velocity; only while it
        /// is alive does it adjust vertical speed and fire. Rotation and the death check run in
        /// every case, so a dying plane keeps moving and can still be removed.
        /// </summary>
        public void UpdateStuka2()
        {
            m_Position += m_Velocity;
            if (!m_bDying)
            {

                // While screen X exceeds 1150, the vertical speed is set to -0.01 when screen Y is
                // under 250 and to +0.01 otherwise. After that it is no longer changed here.
                if (m_ScreenPos.X > 1150)
                {
                    if (m_ScreenPos.Y < 250)
                    {
                        m_Velocity.Y = -0.01f;
                    }
                    else
                    {
                        m_Velocity.Y = +0.01f;
                    }
                }
                else if (!m_bHold1)
                {
                    // The first frame at or below 1150 plays the dive sound. m_bHold1 then stays
                    // true, so the sound plays once per StartStuka2.
                    Program.m_SoundManager.Play((int)SoundManager.SFX.DiveSound);
                    m_bHold1 = true;
                }
            }
            if (!m_bDying)
            {

                // The threshold is drawn again each frame from 951 to 1000, because Next(50) gives
                // 0 to 49. m_bBulletDone limits the plane to one bullet.
                if (!m_bBulletDone && (m_ScreenPos.X < 1000 - Program.m_App.m_Rand.Next(50)))
                {
                    // Next(100) gives 0 to 99, so dx1 runs from 0.01 down to -0.85625 (99 × 0.005
                    // × -1.75 + 0.01) and dy1 from 0.01 down to -0.2375. Each sign is then flipped
                    // with even odds.
                    float dx1 = Program.m_App.m_Rand.Next(100) * 0.005f * -1.75f + 0.01f;
                    float dy1 = Program.m_App.m_Rand.Next(100) * 0.005f * -0.5f + 0.01f;
                    if (Program.m_App.m_Rand.NextDouble() > 0.5)
                    {
                        dx1 = -dx1;
                    }
                    if (Program.m_App.m_Rand.NextDouble() > 0.5)
                    {
                        dy1 = -dy1;
                    }
                    // The bullet starts 30 less in X and 30 more in Y than the plane's screen
                    // position.
                    Vector2 spos1 = new Vector2(m_ScreenPos.X - 30, m_ScreenPos.Y + 30);
                    Vector2 vel1 = new Vector2(dx1, dy1);
                    Program.m_BulletManager.Create((int)Trigger.OBJ.STUKA2, Program.m_App.m_Bullet2Texture, spos1, vel1, -1);
                    Program.m_SoundManager.Play((int)SoundManager.SFX.BulletSound);
                    m_bBulletDone = true;
                }
            }
            StukaUpdateRotation();
            StukaCheckDead();
        }
        /// <summary>
        /// Sets Shark3 flying at SHARK3_VELX with 39 health. m_DoubleBack -1 means the curve has
        /// not started, m_DiveDir is 0 until UpdateShark3 picks a side, and m_bBulletDone false
        /// allows one laser shot.
        /// </summary>
        public void StartShark3()
        {
            m_Rotation.Y = (float)Math.PI * 0.5f;
            m_Velocity = new Vector2(SHARK3_VELX, 0);
            // This phase sets where the sine in Shark3UpdateRotation starts.
            m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3 - 1.5f;
            m_Health = 39;
            m_MaxHealth = 39;
            m_SmokeTrailId = CreateSmokeTrail();
            m_DiveDir = 0;
            m_DoubleBack = -1;
            m_bBulletDone = false;
        }
        /// <summary>
        /// Runs one frame of Shark3 flight as a three-state machine on m_DoubleBack. At -1 the
        /// shark flies straight until screen X drops below SHARK3_CURVE_START. At 1 it curves while
        /// screen Y is between 10 and 700. At 0 the curve is done and it flies straight for good.
        /// </summary>
        public void UpdateShark3()
        {
            m_Position += m_Velocity;
            if (!m_bDying)
            {
                // If the shark leaves the 10 to 700 band mid-curve, the else branch resets its
                // velocity, but m_DoubleBack stays 1, so the curve resumes once it is back in
                // range.
                if (m_DoubleBack == 1 && m_ScreenPos.Y > 10 && m_ScreenPos.Y < 700)
                {
                    // dist is how far screen X has moved through the curve range, clamped to 0..1.
                    // At X = SHARK3_CURVE_END - SHARK3_CURVE_RANGE / 2, dist is 1 - 0.5 = 0.5 and
                    // the wobble peaks near 0.1.
                    float dist = 1 - (SHARK3_CURVE_END - m_ScreenPos.X) / SHARK3_CURVE_RANGE;
                    if (dist > 1)
                    {
                        dist = 1;
                    }
                    if (dist < 0)
                    {
                        dist = 0;
                    }
                    // sin(dist × 3.14) rises from 0 to about 1 and back. The vertical speed swings
                    // out in m_DiveDir and returns to 0, while the X speed goes from 0.1 up to
                    // about 0.2 and back.
                    float wobble = (float)Math.Sin(dist * 3.14f) * 0.1f;
                    m_Velocity.Y = wobble * m_DiveDir;
                    m_Velocity.X = 0.1f + wobble;
                    // Passing SHARK3_CURVE_END ends the curve. The else branch only sets
                    // m_DoubleBack to 1 when it is -1, so a finished curve never restarts.
                    if (m_ScreenPos.X > SHARK3_CURVE_END)
                    {
                        m_DoubleBack = 0;
                    }
                    // The laser fires once, in the curve state, when screen X is under
                    // SHARK3_CURVE_START less a random 0 to 9. It moves at -1 in X.
                    if (!m_bBulletDone && (m_ScreenPos.X < SHARK3_CURVE_START - Program.m_App.m_Rand.Next(10)))
                    {
                        Vector2 spos1 = new Vector2(m_ScreenPos.X - 30, m_ScreenPos.Y + 30);
                        Vector2 vel1 = new Vector2(-1, 0);
                        Program.m_BulletManager.Create((int)Trigger.OBJ.SHARK3, Program.m_App.m_LaserTexture, spos1, vel1, -1);
                        Program.m_SoundManager.Play((int)SoundManager.SFX.BeamSound);
                        m_bBulletDone = true;
                    }
                }
                else
                {
                    // In straight flight the dive side is refreshed every frame from screen Y
                    // against 300. The curve uses the value held on the frame it starts, because
                    // the curve branch doesn't change m_DiveDir.
                    m_Velocity.Y = 0;
                    m_Velocity.X = SHARK3_VELX;
                    // dive
                    if (m_ScreenPos.Y > 300)
                    {
                        m_DiveDir = 1;
                    }
                    else
                    {
                        m_DiveDir = -1;
                    }
                    if (m_ScreenPos.X < SHARK3_CURVE_START && m_DoubleBack == -1)
                    {
                        m_DoubleBack = 1;
                    }
                }
            }
            Shark3UpdateRotation();
            Shark3CheckDead();
        }
        /// <summary>
        /// Rolls the shark with a sine of m_Roll, scaled by d = min(1, Y - 0.9). At Y = 1.4, d is
        /// 0.5 and the roll peaks at 0.15 instead of 0.3. While dying, the roll instead spins by
        /// m_fDeathRotation each frame.
        /// </summary>
        private void Shark3UpdateRotation()
        {
            float height = (m_Position.Y - 0.9f);
            if (!m_bDying)
            {
                float d = Math.Min(1, height);
                float roll = (float)Math.Sin(m_Roll) * 0.3f * d;
                // At 0.08335 per frame, a full sine cycle of 2π takes about 75 frames.
                m_Roll += 0.08335f;
                m_Rotation.Z = roll;
            }
            else
            {
                m_Rotation.Z += m_fDeathRotation;
            }
            // Pitch shrinks by 5% per frame. It gains the vertical speed only when that speed
            // exceeds 0.02 in size, and it is clamped to ±0.47.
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
        /// Subtracts the damage and starts the death sequence the first time health goes below
        /// zero. Because the test is &lt; 0, a shark that started at 39 survives 39 damage and dies
        /// at 40. It always flashes the model and returns true, whether or not the hit killed it.
        /// </summary>
        bool Shark3TakeDamage(int damage)
        {
            m_Health -= damage;
            if (m_Health < 0 && !m_bDying)
            {
                SetDying();
                m_Velocity.X = -0.07f;
                // The fall speed ranges from -0.025 to just over -0.065. The spin rate ranges from
                // -0.1 to 0.099, since Next(-100, 100) excludes 100.
                m_Velocity.Y = -0.025f - (float)Program.m_App.m_Rand.NextDouble() * 0.04f;
                m_DeathSmokeId = CreateDeathSmoke();
                m_DeathSparksId = CreateDeathSparks(Vector2.Zero);
                CreateBoomEmitter(new Vector2(0, -60));
                Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);
                Program.m_SoundManager.Play((int)SoundManager.SFX.LargeExplosionSound);
                m_bDiving = true;
                m_fDeathRotation = Program.m_App.m_Rand.Next(-100, 100) * 0.001f;
            }
            m_FlashModel = Actor.FLASH_ON;
            return (true);
        }
        /// <summary>
        /// Runs every frame, dying or not, and acts once world Y leaves 0.9 to 10. It plays the
        /// crash explosions and sound, stops m_EnemySound if one is set, marks the shark dead and
        /// deletes it from the enemy manager by m_Id.
        /// </summary>
        private void Shark3CheckDead()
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
                if (m_EnemySound != null)
                {
                    m_EnemySound.Stop();
                }
                m_bDead = true;
                Program.m_EnemyManager.Delete(m_Id);
            }
        }
        /// <summary>
        /// Sets up Shark2 with 59 health and an X speed of -0.07. A bullet is allowed from 500 ms
        /// after the current game time, and the exit time is 10000 ms after it, both taken from
        /// TotalGameTime.
        /// </summary>
        public void StartShark2()
        {
            m_Rotation.Y = (float)Math.PI * 0.5f;
            m_Velocity = new Vector2(-0.07f, 0);
            m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3 - 1.5f;
            m_Health = 59;
            m_MaxHealth = 59;
            m_ExitTimer = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 10000.0f;
            m_BulletTimer = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 500;
            m_SmokeTrailId = CreateSmokeTrail();
        }
        /// <summary>
        /// Runs one frame of Shark2 flight, steered by accumulated acceleration. m_Accel.Y steps
        /// down at or under screen Y 250 and up above it. Both acceleration axes are clamped, then
        /// added into m_Velocity, which is clamped to ±0.07.
        /// </summary>
        public void UpdateShark2()
        {
            m_Position += m_Velocity;
            if (!m_bDying)
            {
                float t = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;
                if (m_ScreenPos.Y <= 250)
                {
                    m_Accel.Y -= SHARK2_ACCEL_Y;
                }
                if (m_ScreenPos.Y > 250)
                {
                    m_Accel.Y += SHARK2_ACCEL_Y;
                }
                // Past screen X 700 the X acceleration is stepped down. At or under 700 it is
                // stepped up only until m_ExitTimer passes, after which it is left at its last
                // value.
                if (m_ScreenPos.X > 700)
                {
                    m_Accel.X -= SHARK2_ACCEL_X;
                }
                else
                {
                    if (m_ExitTimer > t)
                    {
                        m_Accel.X += SHARK2_ACCEL_X;
                    }
                }
                // Once m_Accel.X sits at its 0.02 limit, an X speed starting from 0 reaches the
                // 0.07 cap in four frames: 0.02, 0.04, 0.06, then 0.07.
                m_Accel.Y = MathHelper.Clamp(m_Accel.Y, -0.01f, 0.01f);
                m_Accel.X = MathHelper.Clamp(m_Accel.X, -0.02f, 0.02f);
                m_Velocity.X += m_Accel.X;
                m_Velocity.Y += m_Accel.Y;
                // clamp
                m_Velocity.Y = MathHelper.Clamp(m_Velocity.Y, -0.07f, 0.07f);
                m_Velocity.X = MathHelper.Clamp(m_Velocity.X, -0.07f, 0.07f);

                // Each shark with m_Leader -1 fires at most once, after m_BulletTimer passes. The
                // bullet's Y speed is a tenth of the shark's.
                if (m_Leader == -1)	// only one bullet per squadron
                {
                    if ((m_BulletTimer < t) && (!m_bBulletDone))
                    {
                        Vector2 spos1 = new Vector2(m_ScreenPos.X - 30, m_ScreenPos.Y + 30);
                        Vector2 vel1 = new Vector2(-0.05f, m_Velocity.Y * 0.1f);
                        Program.m_BulletManager.Create((int)Trigger.OBJ.SHARK2, Program.m_App.m_Bullet2Texture, spos1, vel1, -1);
                        Program.m_SoundManager.Play((int)SoundManager.SFX.BulletSound);
                        m_bBulletDone = true;
                    }
                }
            }
            SharkUpdateRotation();
            SharkCheckDead();
        }
        /// <summary>
        /// Sets up a basic shark with 19 health and an X speed of -0.07. A start height under 4 is
        /// raised by 4, so Y 2.5 becomes 6.5, but a start of -1 ends at 3 and stays under 4.
        /// </summary>
        public void StartShark()
        {
            m_Rotation.Y = (float)Math.PI * 0.5f;
            m_Velocity = new Vector2(-0.07f, 0);
            m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3 - 1.5f;
            m_Health = 19;
            m_MaxHealth = 19;
            m_SmokeTrailId = CreateSmokeTrail();
            if (m_Position.Y < 4)
            {
                m_Position.Y += 4;
            }
        }
    }
}
