/*
 * Builds the enemy's particle effects, such as smoke bursts, pop-up words, stars, sparks and a
 * missile trail. Each method fills an EmitterDef field by field and passes it to
 * Program.m_ParticleManager.Create. Some methods return the int that Create gives back, and others
 * drop it. The heavier explosions also shake the camera and set Program.m_App.m_RumbleFrames
 * before they build anything. Multi-burst methods reuse one EmitterDef object and write each field
 * again before each further Create call. Position comes from m_ScreenPos in most methods and from
 * m_Position in the two emitters that track the enemy.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO.IsolatedStorage;
using System.IO;

namespace AppNamespace
{
    public partial class Enemy : Actor
    {
        /// <summary>
        /// Builds 60 dark grey smoke particles that rise at -4 on Y and are tied to this enemy
        /// through m_Track, then returns Create's handle. It is placed from m_Position, not
        /// m_ScreenPos, and is one of the few emitters here with a nonzero m_fRate.
        /// </summary>
        public int CreateUpExplosion()
        {
            EmitterDef Emitter = new EmitterDef();
            Emitter.m_Acceleration = new Vector2(0.0f, 0.0f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 2500.0f;
            Emitter.m_fRate = 1.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_ToonSmokeDarkGreyTexture;
            // Integer division reads the texture as a horizontal strip of square frames. A
            // 512-wide, 64-high image gives 8 frames, and a width that is not a multiple of the
            // height drops the remainder. A texture narrower than it is tall gives 0.
            Emitter.m_NumFrames = Emitter.m_Image.Width / Emitter.m_Image.Height;
            Emitter.m_NumParticles = 60;
            // Height is used for both axes, so the origin is the centre of one square frame, not
            // of the whole strip. For 64-high frames it is (32, 32).
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            Emitter.m_Position = (m_Position + new Vector2(0.0f, 0.0f));
            Emitter.m_Velocity = new Vector2(0.0f, -4);
            Emitter.m_VelocityVar = new Vector2(0.0f, 0.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.01f;
            // Only this method and CreateMissileTrail set m_Track to the enemy. Every other
            // emitter in this class passes null.
            Emitter.m_Track = this;
            Emitter.m_Flags = 2608;
            Emitter.m_Offset = Vector2.Zero;
            Emitter.m_fScale = 0.6f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            // The handle from Create goes back to the caller unchanged.
            return Program.m_ParticleManager.Create(Emitter);
        }

        /// <summary>
        /// Builds a yellow smoke burst at the enemy's screen position, with 15 particles
        /// scattered by a wide velocity variance of 50. It is the same setup as the third burst in
        /// CreateBombExplosion, apart from scale.
        /// </summary>
        public int CreateSmallExplosion2()
        {
            EmitterDef Emitter = new EmitterDef();
            // A Y acceleration of 1.0 is the largest in this class, matched only by the third
            // burst of CreateBombExplosion. The others use 0 to 0.1.
            Emitter.m_Acceleration = new Vector2(0.0f, 1.0f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 1500.0f;
            Emitter.m_fRate = 0.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_ToonSmokeYellowTexture;
            Emitter.m_NumFrames = Emitter.m_Image.Width / Emitter.m_Image.Height;
            Emitter.m_NumParticles = 15;
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            // Each component is copied from m_ScreenPos, so the burst starts where the enemy is on
            // screen when this is called.
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(0.0f, -3);
            Emitter.m_VelocityVar = new Vector2(50.0f, 50.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.8f;
            Emitter.m_Track = null;
            Emitter.m_Flags = 512;
            // A fixed offset of (-30, -70) shifts the start left and up from the screen position.
            Emitter.m_Offset = new Vector2(-30, -70);
            Emitter.m_fScale = 0.75f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            // Returns Create's handle for the yellow burst.
            return Program.m_ParticleManager.Create(Emitter);
        }

        /// <summary>
        /// Makes two bursts from one EmitterDef. The first is 2 text particles showing
        /// GetText(textId) in a random colour. The second is 25 untextured particles set up exactly
        /// as in CreateSparks. Neither handle is kept or returned.
        /// </summary>
        public void CreateTextEmitter(App.TEXTID textId)
        {
            EmitterDef Emitter = new EmitterDef();
            Emitter.m_Acceleration = new Vector2(0.0f, 0.1f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 2000.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = null;
            Emitter.m_fRate = 0.0f;
            Emitter.m_NumFrames = 0;
            Emitter.m_NumParticles = 2;
            Emitter.m_Origin = new Vector2(0, 0);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(-1.0f, -6);
            Emitter.m_VelocityVar = new Vector2(3.0f, 2.0f);
            // Each NextDouble call gives a value in [0, 1). So R, G and B are three separate draws
            // and can give any hue, while alpha stays fully opaque.
            Emitter.m_Colour = new Color((float)Program.m_App.m_Rand.NextDouble(), (float)Program.m_App.m_Rand.NextDouble(), (float)Program.m_App.m_Rand.NextDouble(), 1.0f);
            Emitter.m_fRotation = 0.0f;
            Emitter.m_Track = null;
            Emitter.m_Flags = 10;
            // Random.Next excludes its upper bound, so X lies in [-10, 9].
            Emitter.m_Offset.X = Program.m_App.m_Rand.Next(-10, 10);
            // Next(-40, 0) yields -40 to -1, so the text always starts at least one unit above the
            // base position.
            Emitter.m_Offset.Y = Program.m_App.m_Rand.Next(-40, 0);
            Emitter.m_fScale = 1.0f;
            Emitter.m_Font = Program.m_App.m_GameText;
            Emitter.m_String = Program.m_App.GetText(textId);
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            // The text burst's handle is dropped.
            Program.m_ParticleManager.Create(Emitter);


            // The same EmitterDef object is filled again. Each field set for the text burst is
            // written once more below, including m_Offset back to zero and m_Font and m_String to
            // null, so no text settings carry into the second burst.
            Emitter.m_Acceleration = new Vector2(0.0f, 0.0f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 1000.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = null;
            Emitter.m_fRate = 0.0f;
            Emitter.m_NumFrames = 0;
            Emitter.m_NumParticles = 25;
            Emitter.m_Origin = new Vector2(0,0);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity =  new Vector2(0.0f, 0.0f);
            Emitter.m_VelocityVar = new Vector2(8.0f, 8.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.01f;
            Emitter.m_Track = null;
            // The enum value is cast to uint because m_Flags holds plain numbers elsewhere, such
            // as 10 or 512.
            Emitter.m_Flags = (uint)ParticleFlag.RANDOM_VELOCITY;
            Emitter.m_Offset = Vector2.Zero;
            Emitter.m_fScale = 1.0f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);
        }
        

        /// <summary>
        /// Builds a trail of 30 small smoke particles at scale 0.1 that move left at -5. It is tied
        /// to this enemy through m_Track and starts 10 units below m_Position on Y. Its m_fRate of
        /// 10 is the highest in this class apart from CreateMagnetiseEmitter, and it returns
        /// Create's handle.
        /// </summary>
        public int CreateMissileTrail()
        {
            EmitterDef Emitter = new EmitterDef();
            // A small negative Y acceleration of -0.01 makes the smoke drift slowly upward instead
            // of falling.
            Emitter.m_Acceleration = new Vector2(0.0f, -0.01f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 750.0f;
            Emitter.m_fRate = 10.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_ToonSmoke1Texture;
            Emitter.m_NumFrames = Emitter.m_Image.Width / Emitter.m_Image.Height;
            Emitter.m_NumParticles = 30;
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            Emitter.m_Position = (m_Position + new Vector2(0.0f, 10.0f));
            Emitter.m_Velocity = new Vector2(-5.0f, 0);
            Emitter.m_VelocityVar = new Vector2(1.0f, 3);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.01f;
            Emitter.m_Track = this;
            Emitter.m_Flags = 7204;
            Emitter.m_Offset = new Vector2(-10,0);
            Emitter.m_fScale = 0.1f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            return Program.m_ParticleManager.Create(Emitter);
        }

        /// <summary>
        /// Makes 25 untextured particles with zero base velocity, leaving the 8-by-8 velocity
        /// variance as their only velocity input. The setup is field for field the same as the
        /// second burst of CreateTextEmitter. The handle is dropped.
        /// </summary>
        public void CreateSparks()
        {
            EmitterDef Emitter = new EmitterDef();
            Emitter.m_Acceleration = new Vector2(0.0f, 0.0f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 1000.0f;
            Emitter.m_fRate = 0.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = null;
            Emitter.m_NumFrames = 0;
            Emitter.m_NumParticles = 25;
            Emitter.m_Origin = new Vector2(0, 0);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(0.0f, 0.0f);
            Emitter.m_VelocityVar = new Vector2(8.0f, 8.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.01f;
            Emitter.m_Track = null;
            Emitter.m_Flags = (uint)ParticleFlag.RANDOM_VELOCITY;
            Emitter.m_Offset = Vector2.Zero;
            Emitter.m_fScale = 1.0f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);
        }

        /// <summary>
        /// Makes 5 star sprites that start moving right and up at (2, -3), with gravity 0.1 and
        /// flags 0. They use the same random offset ranges as the text burst in CreateTextEmitter.
        /// </summary>
        public void CreateStarEmitter()
        {
            EmitterDef Emitter = new EmitterDef();
            Emitter.m_Acceleration = new Vector2(0.0f, 0.1f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 1000.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_StarTexture;
            Emitter.m_fRate = 0.0f;
            // The frame count is fixed at 1 instead of computed from width over height, so the
            // star texture is drawn as one frame whatever its shape.
            Emitter.m_NumFrames = 1;
            Emitter.m_NumParticles = 5;
            // The origin still uses Height for both axes, so it sits at the star's centre only
            // when the texture is square.
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(2.0f, -3);
            Emitter.m_VelocityVar = new Vector2(3.0f, 3.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.3f;
            Emitter.m_Track = null;
            Emitter.m_Flags = 0;
            // X comes out in [-10, 9] and Y in [-40, -1], with new values drawn on every call.
            Emitter.m_Offset.X = Program.m_App.m_Rand.Next(-10, 10);
            Emitter.m_Offset.Y = Program.m_App.m_Rand.Next(-40, 0);
            Emitter.m_fScale = 1.0f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);
        }
        
        /// <summary>
        /// Makes a single WHOOSH word that moves left at -6 and lives 2000, with SCREEN and TEXT
        /// flags set. The handle is dropped.
        /// </summary>
        public void CreateWhooshEmitter()
        {
            EmitterDef Emitter = new EmitterDef();
            Emitter.m_Acceleration = new Vector2(0.0f, 0.0f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 2000.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = null;
            Emitter.m_fRate = 0.0f;
            Emitter.m_NumFrames = 0;
            Emitter.m_NumParticles = 1;
            Emitter.m_Origin = new Vector2(0, 0);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(-6.0f, 0);
            Emitter.m_VelocityVar = new Vector2(0.0f,0.2f);
            // This overload takes 0 to 255 per channel, unlike the float form used elsewhere.
            // Alpha 192 of 255 is about 75% opacity.
            Emitter.m_Colour =  new Color(255, 255, 255, 192);
            Emitter.m_fRotation = 0.0f;
            Emitter.m_Track = null;
            // The two flags are added rather than ORed. That equals a bitwise OR only while SCREEN
            // and TEXT share no bits. The same rule holds for every summed flag pair in this
            // class.
            Emitter.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.TEXT);
            // CreateChargeEmitter uses the same -450 X offset, so both words start from the same
            // horizontal point.
            Emitter.m_Offset.X = -450;
            Emitter.m_Offset.Y = 0;
            Emitter.m_fScale = 1.0f;
            Emitter.m_Font = Program.m_App.m_GameText;
            Emitter.m_String = Program.m_App.GetText(App.TEXTID.WHOOSH);
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);
        }

        /// <summary>
        /// Works like CreateStarEmitter but lives 2000, starts moving left and up at (-5, -4),
        /// spins at 0.2 and draws at scale 3. It also spreads its offset over [-50, 49] on both
        /// axes.
        /// </summary>
        public void CreateShieldStarEmitter()
        {
            EmitterDef Emitter = new EmitterDef();
            Emitter.m_Acceleration = new Vector2(0.0f, 0.1f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 2000.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_StarTexture;
            Emitter.m_fRate = 0.0f;
            Emitter.m_NumFrames = 1;
            Emitter.m_NumParticles = 5;
            // As in CreateStarEmitter, the origin is half the height on both axes while the frame
            // count is forced to 1.
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(-5.0f, -4);
            Emitter.m_VelocityVar = new Vector2(3.0f, 3.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.2f;
            Emitter.m_Track = null;
            Emitter.m_Flags = 0;
            // Next(-50, 50) excludes 50, so each axis lands between -50 and 49.
            Emitter.m_Offset.X = Program.m_App.m_Rand.Next(-50, 50);
            Emitter.m_Offset.Y = Program.m_App.m_Rand.Next(-50, 50);
            Emitter.m_fScale = 3.0f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);
        }

        /// <summary>
        /// Shakes the camera and sets rumble, then spawns 2 yellow text particles at scale 3 that
        /// show BOOM or KABOOM. They are placed by the caller's offset plus a small random jitter.
        /// </summary>
        public void CreateBoomLargeEmitter(Vector2 offset)
        {
            // The shake and the rumble happen before the emitter is built, and they do not depend
            // on what Create returns.
            Program.m_CameraManager3D.Shake(500.0f, 0.5f);
            // This is an assignment, not a maximum, so it replaces any count already pending. A
            // call right after CreateBombExplosion turns 30 into 15.
            Program.m_App.m_RumbleFrames = 15;
            EmitterDef Emitter = new EmitterDef();
            Emitter.m_Acceleration = new Vector2(0.0f, 0.0f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 500.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = null;
            Emitter.m_fRate = 0.0f;
            Emitter.m_NumFrames = 0;
            Emitter.m_NumParticles = 2;
            Emitter.m_Origin = new Vector2(0, 0);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(-1.0f, 0);
            Emitter.m_VelocityVar = new Vector2(0.4f, 0.4f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 0.0f, 1.0f);
            Emitter.m_fRotation = 0.0f;
            Emitter.m_Track = null;
            Emitter.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.TEXT);
            // The jitter adds to the caller's offset. An offset of (100, 200) gives X between 90
            // and 109 and Y between 160 and 199.
            Emitter.m_Offset.X = offset.X + Program.m_App.m_Rand.Next(-10, 10);
            Emitter.m_Offset.Y = offset.Y + Program.m_App.m_Rand.Next(-40, 0);
            Emitter.m_fScale = 3.0f;
            Emitter.m_Font = Program.m_App.m_GameText;
            // Next(2) returns 0 or 1. BOOM is chosen on 1 and KABOOM on 0, each about half the
            // time.
            if (Program.m_App.m_Rand.Next(2) == 1)
            {
                Emitter.m_String = Program.m_App.GetText(App.TEXTID.BOOM);
            }
            else
            {
                Emitter.m_String = Program.m_App.GetText(App.TEXTID.KABOOM); 
            }
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);
        }

        /// <summary>
        /// Makes 3 CHARGE text particles that move left at -8 from the same -450 X offset as the
        /// whoosh word. The colour is built with the byte overload as (255, 255, 50, 255). The
        /// handle is dropped.
        /// </summary>
        public void CreateChargeEmitter()
        {
            EmitterDef Emitter = new EmitterDef();
            Emitter.m_Acceleration = new Vector2(0.0f, 0.0f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 2000.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = null;
            Emitter.m_fRate = 0.0f;
            Emitter.m_NumFrames = 0;
            Emitter.m_NumParticles = 3;
            Emitter.m_Origin = new Vector2(0, 0);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(-8.0f, 0);
            Emitter.m_VelocityVar = new Vector2(1.0f, 1.0f);
            Emitter.m_Colour = new Color(255, 255, 50, 255);
            Emitter.m_fRotation = 0.0f;
            Emitter.m_Track = null;
            Emitter.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.TEXT);
            Emitter.m_Offset.X = -450;
            Emitter.m_Offset.Y = 0;
            Emitter.m_fScale = 1.0f;
            Emitter.m_Font = Program.m_App.m_GameText;
            Emitter.m_String = Program.m_App.GetText(App.TEXTID.CHARGE);
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);
        }

        /// <summary>
        /// Shakes the camera, sets rumble to 20 and then spawns two bursts: 15 yellow smoke
        /// particles at scale 1, then one KaBoom sprite at scale 2 placed by the caller's offset.
        /// Only the sprite's handle is returned.
        /// </summary>
        public int CreateKABoomExplosion(Vector2 offset)
        {
            Program.m_CameraManager3D.Shake(1000.0f, 0.5f);
            Program.m_App.m_RumbleFrames = 20;
            EmitterDef Emitter = new EmitterDef();
            Emitter.m_Acceleration = new Vector2(0.0f, 0.02f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 2000.0f;
            Emitter.m_fRate = 0.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_ToonSmokeYellowTexture;
            Emitter.m_NumFrames = Emitter.m_Image.Width / Emitter.m_Image.Height;
            Emitter.m_NumParticles = 15;
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(0.0f, -1);
            Emitter.m_VelocityVar = new Vector2(1.5f, 1.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.2f;
            Emitter.m_Track = null;
            Emitter.m_Flags = 1552;
            Emitter.m_Offset = new Vector2(-30.0f, 0);
            Emitter.m_fScale = 1.0f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            // The smoke burst's handle is dropped, so callers can reach only the sprite.
            Program.m_ParticleManager.Create(Emitter);

            // The EmitterDef is reused, and every field set for the smoke is written again before
            // the sprite is created.
            Emitter.m_Acceleration = new Vector2(0.0f, 0.02f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 3000.0f;
            Emitter.m_fRate = 0.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_KaBoomTexture;
            // The sprite's frame count comes from its own texture strip in the same
            // width-over-height way.
            Emitter.m_NumFrames = Emitter.m_Image.Width / Emitter.m_Image.Height;
            Emitter.m_NumParticles = 1;
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(0.0f, -1);
            Emitter.m_VelocityVar = new Vector2(1.5f, 1.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.0f;
            Emitter.m_Track = null;
            Emitter.m_Flags = 784;
            // The caller's offset is used as given, with no random jitter, unlike
            // CreateBoomLargeEmitter.
            Emitter.m_Offset = offset;
            Emitter.m_fScale = 2.0f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            // Returns the handle of the KaBoom sprite.
            return Program.m_ParticleManager.Create(Emitter);
        }

        /// <summary>
        /// Gives the strongest shake and rumble in this class, then spawns four bursts from one
        /// reused EmitterDef. In order these are dark grey smoke, yellow smoke, a wide yellow spray
        /// and a KaBoom sprite.
        /// </summary>
        public int CreateBombExplosion()
        {
            Program.m_CameraManager3D.Shake(3000.0f, 0.75f);
            Program.m_App.m_RumbleFrames = 30;
            EmitterDef Emitter = new EmitterDef();
            Emitter.m_Acceleration = new Vector2(0.0f, 0.0f);
            Emitter.m_fFrameRate = 0.0333f;
            // With a life of 5000, 200 particles and a rate of 1.0, this first burst is the
            // longest lived and largest in this class.
            Emitter.m_fLife = 5000.0f;
            Emitter.m_fRate = 1.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_ToonSmokeDarkGreyTexture;
            Emitter.m_NumFrames = Emitter.m_Image.Width / Emitter.m_Image.Height;
            Emitter.m_NumParticles = 200;
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(0.0f, -5);
            Emitter.m_VelocityVar = new Vector2(1.0f, 1.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.01f;
            Emitter.m_Track = null;
            Emitter.m_Flags = 3632;
            Emitter.m_Offset = Vector2.Zero;
            Emitter.m_fScale = 1.5f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);


            // The second burst matches the first burst of CreateKABoomExplosion except that its
            // scale is 2 instead of 1.
            Emitter.m_Acceleration = new Vector2(0.0f, 0.02f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 2000.0f;
            Emitter.m_fRate = 0.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_ToonSmokeYellowTexture;
            Emitter.m_NumFrames = Emitter.m_Image.Width / Emitter.m_Image.Height;
            Emitter.m_NumParticles = 15;
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(0.0f, -1);
            Emitter.m_VelocityVar = new Vector2(1.5f, 1.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.2f;
            Emitter.m_Track = null;
            Emitter.m_Flags = 1552;
            Emitter.m_Offset = new Vector2(-30.0f, 0);
            Emitter.m_fScale = 2.0f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);


            // The third burst matches CreateSmallExplosion2 except that it has 30 particles and
            // draws at scale 4.
            Emitter.m_Acceleration = new Vector2(0.0f, 1.0f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 1500.0f;
            Emitter.m_fRate = 0.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_ToonSmokeYellowTexture;
            Emitter.m_NumFrames = Emitter.m_Image.Width / Emitter.m_Image.Height;
            Emitter.m_NumParticles = 30;
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(0.0f, -3);
            Emitter.m_VelocityVar = new Vector2(50.0f, 50.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.8f;
            Emitter.m_Track = null;
            Emitter.m_Flags = 512;
            Emitter.m_Offset = new Vector2(-30, -70);
            Emitter.m_fScale = 4.0f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);

            // The fourth burst is a KaBoom sprite that lives 500 at a fixed offset of (-100, -300)
            // instead of a caller-supplied one. It uses flag value 1552, where
            // CreateKABoomExplosion uses 784 for its sprite.
            Emitter.m_Acceleration = new Vector2(0.0f, 0.02f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 500.0f;
            Emitter.m_fRate = 0.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_KaBoomTexture;
            Emitter.m_NumFrames = Emitter.m_Image.Width / Emitter.m_Image.Height;
            Emitter.m_NumParticles = 1;
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(0.0f, -1);
            Emitter.m_VelocityVar = new Vector2(1.5f, 1.0f);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.0f;
            Emitter.m_Track = null;
            Emitter.m_Flags = 1552;
            Emitter.m_Offset = new Vector2(-100, -300);
            Emitter.m_fScale = 2.0f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);
            
            // Returns -1 rather than any value from Create, so a caller gets no handle to these
            // four bursts from this method.
            return -1;
        }

        /// <summary>
        /// Makes one yellow BOOM word that rises at -3 and lives 500. It sets only the TEXT flag,
        /// without the SCREEN flag used by the whoosh, charge and large boom words. The handle is
        /// dropped.
        /// </summary>
        public void CreateTankFireEmitter(Vector2 offset)
        {
            EmitterDef Emitter = new EmitterDef();
            Emitter.m_Acceleration = new Vector2(0.0f, 0.0f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 500.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = null;
            Emitter.m_fRate = 0.0f;
            Emitter.m_NumFrames = 0;
            Emitter.m_NumParticles = 1;
            Emitter.m_Origin = new Vector2(0, 0);
            // The position is zero rather than m_ScreenPos. The caller's offset is the only
            // placement value this emitter receives, so it must carry the full intended location.
            Emitter.m_Position = Vector2.Zero;
            Emitter.m_Velocity = new Vector2(0.0f, -3);
            Emitter.m_VelocityVar = new Vector2(0.2f, 0);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 0.0f, 1.0f);
            Emitter.m_fRotation = 0.0f;
            Emitter.m_Track = null;
            Emitter.m_Flags = (uint)ParticleFlag.TEXT;
            Emitter.m_Offset.X = offset.X;
            Emitter.m_Offset.Y = offset.Y;
            Emitter.m_fScale = 1.0f;
            Emitter.m_Font = Program.m_App.m_GameText;
            Emitter.m_String = Program.m_App.GetText(App.TEXTID.BOOM);
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(Emitter);
        }

        /// <summary>
        /// Builds a zig-zag emitter of 10 particles that live 3000 ms. The particles start 100 units
        /// below the enemy and rise at -6.
        /// </summary>
        public int CreateMagnetiseEmitter(Vector2 offset)
        {
            EmitterDef Emitter = new EmitterDef();
            // A gravity of 0.08 slowly bends the -6 rise back down over the 3000 life.
            Emitter.m_Acceleration = new Vector2(0.0f, 0.08f);
            Emitter.m_fFrameRate = 0.0333f;
            Emitter.m_fLife = 3000.0f;
            Emitter.m_Friction = new Vector2(1.0f, 1.0f);
            Emitter.m_Image = Program.m_App.m_ZigZagTexture;
            // This is the same rate of 10 as CreateMissileTrail, the highest m_fRate in this
            // class.
            Emitter.m_fRate = 10.0f;
            // The frame count is 0 even though a texture is set, unlike every other textured
            // emitter here, which uses 1 or the width-over-height count.
            Emitter.m_NumFrames = 0;
            Emitter.m_NumParticles = 10;
            Emitter.m_Origin = new Vector2(Emitter.m_Image.Height * 0.5f, Emitter.m_Image.Height * 0.5f);
            Emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            Emitter.m_Velocity = new Vector2(0.0f, -6);
            Emitter.m_VelocityVar = new Vector2(4.0f, 2);
            Emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Emitter.m_fRotation = 0.5f;
            Emitter.m_Track = null;
            // Two flags are summed here, so the distinct-bits rule noted for SCREEN plus TEXT
            // applies to these too.
            Emitter.m_Flags = ((uint)ParticleFlag.RANDOM_OFFSET_RADIUS + (uint)ParticleFlag.RANDOM_ROTATION);
            Emitter.m_Offset.X = 0;
            Emitter.m_Offset.Y = 100;
            Emitter.m_fScale = 1.0f;
            Emitter.m_Font = null;
            Emitter.m_String = null;
            Emitter.m_EmitterVelocity = Vector2.Zero;
            Emitter.m_EmitterAcceleration = Vector2.Zero;
            // Returns Create's handle for the zig-zag emitter.
            return Program.m_ParticleManager.Create(Emitter);
        }

    }
}
