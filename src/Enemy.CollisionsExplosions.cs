/*
 * Decides what an enemy-array object does when it touches a player or another enemy, and spawns
 * the particle and text effects for its pickups, hits and deaths. HandlePlayerCollision branches
 * on m_Type: pickups add score, play sounds and delete themselves, boss and landing types change
 * the player's ground state, and anything else takes damage. CheckEnemyCollision scans the shared
 * enemy array for live overlapping enemies and either trades damage both ways or, for a pinball,
 * calls DoPinballCollision. Each Create* method fills one or two EmitterDef values and passes them
 * to the global particle manager, some also shaking the camera and setting rumble.
 */
using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace AppNamespace
{
    public partial class Enemy : Actor
    {
        /// <summary>
        /// Called with the touching player's index, which is used directly as an index into the
        /// player array, so it must be a valid slot. Only the default branch uses the damage
        /// argument.
        /// </summary>
        public void HandlePlayerCollision(int damage, int playerId)
	    {
            // Pickups that go through GivePickup are deleted only when the player accepts them. If
            // it returns false, the object stays in play and can be touched again later.
            switch(m_Type)
            {
                // This coin is deleted with no score, sound or effect from this method.
                case (int)Trigger.OBJ.VIVRE_L2_COIN:
                    Delete();
                    break;

                case (int)Trigger.OBJ.PICKUP_HAMMER:
                    // Score, text and sound are all skipped when GivePickup refuses. For example,
                    // a refused hammer gives no 5000 bonus and is not deleted.
                    if(Program.m_PlayerManager.m_Player[playerId].GivePickup(m_Type))
                    {
                        CreateTextEmitter(App.TEXTID.HAMMERTIME);
                        // The base amount is multiplied by the difficulty multiplier. With a
                        // multiplier of 2, this adds 10000 to the tally.
                        Program.m_PlayerManager.m_Player[playerId].m_ScoreTally += 5000*Program.m_App.DifficultyScoreMultiplier();
                        Program.m_SoundManager.Play((int)SoundManager.SFX.HammerPickupSound);
                        Delete();
                    }
                    break;

                // Each points pickup is always collected, with no GivePickup check. The amounts
                // added are 5000, 10000 and 20000 times the multiplier, matched by their text IDs
                // rather than by the numbers in the type names.
                case (int)Trigger.OBJ.PICKUP_PTS2000:
                    Program.m_PlayerManager.m_Player[playerId].m_ScoreTally += 5000*Program.m_App.DifficultyScoreMultiplier();
                    CreateTextEmitter(App.TEXTID.FIVEK);
                    Program.m_SoundManager.Play((int)SoundManager.SFX.PickupPointsSound);
                    Delete();
                    break;
                case (int)Trigger.OBJ.PICKUP_PTS5000:
                    Program.m_PlayerManager.m_Player[playerId].m_ScoreTally += 10000*Program.m_App.DifficultyScoreMultiplier();
                    CreateTextEmitter(App.TEXTID.TENK);
                    Program.m_SoundManager.Play((int)SoundManager.SFX.PickupPointsSound);
                    Delete();
                    break;
                case (int)Trigger.OBJ.PICKUP_PTS9000:
                    Program.m_PlayerManager.m_Player[playerId].m_ScoreTally += 20000*Program.m_App.DifficultyScoreMultiplier();
                    CreateTextEmitter(App.TEXTID.TWENTYK);
                    Program.m_SoundManager.Play((int)SoundManager.SFX.PickupPointsSound);
                    Delete();
                    break;
                // The medal goes to the App rather than to the touching player, so playerId is not
                // used in this branch.
                case (int)Trigger.OBJ.PICKUP_MEDAL:
                    Program.m_App.GiveMedal();
                    Program.m_SoundManager.Play((int)SoundManager.SFX.MedalSound);
                    CreateStarEmitter();
                    Delete();
                    break;

                // Touching either boss type only allows the player to be on the ground. The boss
                // takes no damage and is not deleted here.
                case (int)Trigger.OBJ.BIKE_BOSS:
                case (int)Trigger.OBJ.JEEPBOSS:
                    Program.m_PlayerManager.m_Player[playerId].m_bCanBeOnGround = true;
                    break;

                // The landing object is never deleted, so this branch runs on every contact while
                // the player overlaps it.
                case (int)Trigger.OBJ.LANDING:
                    Program.m_PlayerManager.m_Player[playerId].m_bCanBeOnGround = true;

                    // The check keeps a player who has already stopped on the runway from being
                    // put back into the landing state on later contacts.
                    if (Program.m_PlayerManager.m_Player[playerId].m_State != Player.State.STOPPED_ON_DESTINATION_RUNWAY)
                        Program.m_PlayerManager.m_Player[playerId].m_State = Player.State.LANDING_ON_DESTINATION_RUNWAY;
                    break;

                // Unlike the other GivePickup branches, the magnet plays no sound.
                case (int)Trigger.OBJ.PICKUP_MAGNET:
                    if(Program.m_PlayerManager.m_Player[playerId].GivePickup(m_Type))
                    {
                        CreateTextEmitter(App.TEXTID.MAGNETIC);
                        Program.m_PlayerManager.m_Player[playerId].m_ScoreTally += 5000*Program.m_App.DifficultyScoreMultiplier();
                        Delete();
                    }
                    break;

                case (int)Trigger.OBJ.PICKUP_CLOUD:
                    if (Program.m_PlayerManager.m_Player[playerId].GivePickup(m_Type))
                    {
                        CreateTextEmitter(App.TEXTID.CLOUDY);
                        Program.m_PlayerManager.m_Player[playerId].m_ScoreTally += 5000*Program.m_App.DifficultyScoreMultiplier();
                        Program.m_SoundManager.Play((int)SoundManager.SFX.HammerPickupSound);
                        Delete();
                    }
                    break;

                case (int)Trigger.OBJ.PICKUP_BAT:
                    if (Program.m_PlayerManager.m_Player[playerId].GivePickup(m_Type))
                    {
                        CreateTextEmitter(App.TEXTID.BATTY);
                        Program.m_PlayerManager.m_Player[playerId].m_ScoreTally += 5000*Program.m_App.DifficultyScoreMultiplier();
                        Program.m_SoundManager.Play((int)SoundManager.SFX.HammerPickupSound);
                        Delete();
                    }
                    break;

                case (int)Trigger.OBJ.PICKUP_PINBALL:
                    if (Program.m_PlayerManager.m_Player[playerId].GivePickup(m_Type))
                    {
                        CreateTextEmitter(App.TEXTID.PINBALL);
                        Program.m_PlayerManager.m_Player[playerId].m_ScoreTally += 5000 * Program.m_App.DifficultyScoreMultiplier();
                        Program.m_SoundManager.Play((int)SoundManager.SFX.HammerPickupSound);
                        Delete();
                    }
                    break;

                // Every other type, enemies included, is treated as hit and passes the caller's
                // damage and the player index to the two-argument TakeDamage.
                default:
                    TakeDamage(damage, playerId);
                    break;
            }
	    }

        /// <summary>
        /// Tests this enemy against every enemy slot using 2D bounds. It does nothing while this
        /// enemy is dying or still inside its invulnerability window.
        /// </summary>
        public void CheckEnemyCollision()
        {
            float padding;
            int i;

            // A dying enemy neither deals nor takes collision damage.
            if (m_bDying == true)
                return;

            // m_InvulnerableEnemyTime is an absolute game time in milliseconds. For example, if it
            // holds 5000 and the game time is 4800, the whole check is skipped for the next 200
            // ms.
            if (m_InvulnerableEnemyTime > (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds)
                return;

            // Slots are visited in index order, so one call can damage several overlapping
            // enemies.
            for (i = 0; i < EnemyManager.MAX_ENEMIES; i++)
            {
                // A slot with m_Id of -1 is empty. Skipping any enemy of the same type also means
                // an enemy is never tested against itself.
                if (Program.m_EnemyManager.m_Enemy[i].m_Id != -1 &&
                    Program.m_EnemyManager.m_Enemy[i].m_Type != m_Type &&
                    Program.m_EnemyManager.m_Enemy[i].m_bDying == false)
                {
                    // These target types are never hit by an enemy collision, so pickups, listed
                    // projectiles, the bike boss and the listed ghost and bubble types pass
                    // through other enemies.
                    switch (Program.m_EnemyManager.m_Enemy[i].m_Type)
                    {
                        case (int)Trigger.OBJ.BIKE_BOSS:
                        case (int)Trigger.OBJ.PICKUP_HAMMER:
                        case (int)Trigger.OBJ.PICKUP_PTS2000:
                        case (int)Trigger.OBJ.PICKUP_PTS5000:
                        case (int)Trigger.OBJ.PICKUP_PTS9000:
                        case (int)Trigger.OBJ.FLUTTER_BULLET:
                        case (int)Trigger.OBJ.PICKUP_CLOUD:
                        case (int)Trigger.OBJ.PICKUP_BAT:
                        case (int)Trigger.OBJ.DOGFIGHT_MISSILE:
                        case (int)Trigger.OBJ.PICKUP_PINBALL:
                        case (int)Trigger.OBJ.PICKUP_MEDAL:
                        case (int)Trigger.OBJ.BIT_GHOST:
                        case (int)Trigger.OBJ.BUBBLE0:
                            continue;
                    }

                    // Padding shrinks the other enemy's box by 20 on every side, so the boxes must
                    // overlap by more than 20 on both axes. For example, a max X of 100 against a
                    // min X of 85 fails, because 100 is not greater than 105.
                    padding = 20.0f;
                    if (m_Bounds2DMax.X > (Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMin.X + padding) && m_Bounds2DMin.X < (Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMax.X - padding) &&
                        m_Bounds2DMax.Y > (Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMin.Y + padding) && m_Bounds2DMin.Y < (Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMax.Y - padding))
                    {
                        int damage;

                        // Both sides take the same fixed damage.
                        damage = 101;
                        // A pinball takes no damage here. It only strikes and rebounds.
                        if (m_Type == (int)Trigger.OBJ.PINBALL)
                        {
                            DoPinballCollision(i);
                        }
                        else
                        {
                            // The hit is two-way: the other enemy is damaged and credited to this
                            // enemy's owner, then this enemy is damaged and credited to the
                            // other's owner.
                            Program.m_EnemyManager.m_Enemy[i].TakeDamage(damage, (Trigger.OBJ)m_Type, m_OwnerId);
                            TakeDamage(damage, Program.m_EnemyManager.m_Enemy[i].m_OwnerId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a pinball striking the enemy at index otherId. The listed types are ignored,
        /// which, unlike CheckEnemyCollision's list, also includes the three bitcoin types.
        /// </summary>
        void DoPinballCollision(int otherId)
        {
            switch (Program.m_EnemyManager.m_Enemy[otherId].m_Type)
            {
                case (int)Trigger.OBJ.BIKE_BOSS:
                case (int)Trigger.OBJ.PICKUP_HAMMER:
                case (int)Trigger.OBJ.PICKUP_PTS2000:
                case (int)Trigger.OBJ.PICKUP_PTS5000:
                case (int)Trigger.OBJ.PICKUP_PTS9000:
                case (int)Trigger.OBJ.FLUTTER_BULLET:
                case (int)Trigger.OBJ.PICKUP_CLOUD:
                case (int)Trigger.OBJ.PICKUP_BAT:
                case (int)Trigger.OBJ.DOGFIGHT_MISSILE:
                case (int)Trigger.OBJ.PICKUP_PINBALL:
                case (int)Trigger.OBJ.PICKUP_MEDAL:
                case (int)Trigger.OBJ.BITCOIN_BIG:
                case (int)Trigger.OBJ.BITCOIN_SMALL:
                case (int)Trigger.OBJ.BITCOIN_MED:
                case (int)Trigger.OBJ.BIT_GHOST:
                case (int)Trigger.OBJ.BUBBLE0:
                    break;

                // Any other type takes 1000 damage credited to the pinball's owner and is shaken.
                default:
                    Program.m_EnemyManager.m_Enemy[otherId].TakeDamage(1000, (Trigger.OBJ)m_Type, m_OwnerId);
                    Program.m_EnemyManager.m_Enemy[otherId].SetShake(0.4f, 250);

                    // The rebound direction points from the other enemy's position to the
                    // pinball's position, and its length is set to PBALL_VEL. For example, a
                    // pinball at (100,50) hitting an enemy at (100,80) gives (0,-30), which
                    // normalizes to (0,-1) and ends as (0,-PBALL_VEL).
                    m_Velocity = m_Position - Program.m_EnemyManager.m_Enemy[otherId].m_Position;
                    m_Velocity = Vector2.Normalize(m_Velocity);
                    m_Velocity *= PBALL_VEL;

                    // m_NumBursts counts every pinball hit on this object. Bonuses are tested with
                    // equality, so each is paid only on the exact hit that reaches 5, 10 or 20.
                    m_NumBursts++;
                    CreateTextEmitter(App.TEXTID.TRRING);

                    if (Program.m_App.m_Rand.NextDouble() > 0.5)
                        Program.m_SoundManager.Play((int)SoundManager.SFX.PinballBellSound1);
                    else
                        Program.m_SoundManager.Play((int)SoundManager.SFX.PinballBellSound2);

                    // On the fifth hit, 10000 times the multiplier goes to the linked player.
                    if (m_NumBursts == 5)
                    {
                        Program.m_SoundManager.Play((int)SoundManager.SFX.PinballOnSound1);
                        CreateTextEmitter(App.TEXTID.PINBALL20000);

                        // The score is paid only when a player is linked (m_LinkId is not -1) and
                        // that player slot is active. The sound and text still play when it is
                        // not.
                        if (m_LinkId != -1 && Program.m_PlayerManager.m_Player[m_LinkId].m_Id != -1)
                            Program.m_PlayerManager.m_Player[m_LinkId].m_ScoreTally += 10000*Program.m_App.DifficultyScoreMultiplier();
                    }

                    if (m_NumBursts == 10)
                    {
                        Program.m_SoundManager.Play((int)SoundManager.SFX.PinballOnSound2);
                        CreateTextEmitter(App.TEXTID.PINBALL50000);

                        if (m_LinkId != -1 && Program.m_PlayerManager.m_Player[m_LinkId].m_Id != -1)
                            Program.m_PlayerManager.m_Player[m_LinkId].m_ScoreTally += 25000*Program.m_App.DifficultyScoreMultiplier();
                    }

                    if (m_NumBursts == 20)
                    {
                        Program.m_SoundManager.Play((int)SoundManager.SFX.PinballOnSound1);
                        Program.m_SoundManager.Play((int)SoundManager.SFX.PinballOnSound2);
                        CreateTextEmitter(App.TEXTID.PINBALL75000);

                        if (m_LinkId != -1 && Program.m_PlayerManager.m_Player[m_LinkId].m_Id != -1)
                            Program.m_PlayerManager.m_Player[m_LinkId].m_ScoreTally += 37500*Program.m_App.DifficultyScoreMultiplier();
                    }
                    break;
            }
        }



        /// <summary>
        /// Scales health for multiplayer. Each player adds 70 percent of the base amount, and the
        /// result is truncated to an int. For example, 1000 health with 2 players becomes 1400, and
        /// with 3 players becomes 2100.
        /// </summary>
        void ScaleBossHealth()
	    {
            int numPlayers = Program.m_PlayerManager.NumPlayers();

            // With one player, or none, both values are left unchanged.
            if (numPlayers > 1)
            {
                // m_Health is scaled from its current value, not from m_MaxHealth, so a boss that
                // is already damaged keeps its health ratio.
                m_Health = (int)((float)numPlayers * m_Health * 0.7f);
                m_MaxHealth = (int)((float)numPlayers * m_MaxHealth * 0.7f);
            }
	    }

	    /// <summary>
	    /// Attaches a grey smoke stream to this enemy, offset 80 to the left. It returns the
	    /// particle manager's id for the emitter.
	    /// </summary>
	    public int CreateSmokeTrail()
	    {
		    EmitterDef emitter = new EmitterDef();

		    emitter.m_Acceleration = new Vector2(0, -0.01f);
		    emitter.m_fFrameRate = 0.0333f;
		    emitter.m_fLife = 1000;
		    emitter.m_fRate = 60;
		    emitter.m_Friction = new Vector2(1, 1);
		    emitter.m_Image = Program.m_App.m_ToonSmoke1Texture;
		    // Treats the texture as a strip of frames, each as wide as the texture is tall. A
		    // 512x64 texture gives 8 frames, and integer division drops any leftover width.
		    emitter.m_NumFrames = emitter.m_Image.Width / emitter.m_Image.Height;
		    emitter.m_NumParticles = 5;
		    // The origin is half the texture height on both axes, which is the centre of one
		    // square frame.
		    emitter.m_Origin = new Vector2(emitter.m_Image.Height * 0.5f, emitter.m_Image.Height * 0.5f);
		    emitter.m_Position = m_Position + new Vector2(0, 10);
		    emitter.m_Velocity = new Vector2(-3.0f, 0);
		    emitter.m_VelocityVar = new Vector2(1.0f, 0.5f);
		    emitter.m_Colour = new Color(0.9f, 0.9f, 0.9f, 1.0f);
		    emitter.m_fRotation = 0.01f;
		    emitter.m_Track = this;
		    emitter.m_Flags = (uint)ParticleFlag.TRACK_MODEL;
		    emitter.m_Offset = new Vector2(-80, 0);
		    emitter.m_fScale = 0.5f;
		    emitter.m_Font = null;
		    emitter.m_String = null;
		    emitter.m_EmitterVelocity = Vector2.Zero;
		    emitter.m_EmitterAcceleration = Vector2.Zero;

		    return Program.m_ParticleManager.Create(emitter);
	    }

	    /// <summary>
	    /// Attaches dark grey smoke to this enemy at its position, lowered by 10, with no offset.
	    /// It returns the emitter id.
	    /// </summary>
	    public int CreateDeathSmoke()
	    {
		    EmitterDef emitter = new EmitterDef();

		    emitter.m_Acceleration = new Vector2(0, -0.01f);
		    emitter.m_fFrameRate = 0.0333f;
		    emitter.m_fLife = 1000;
		    emitter.m_fRate = 30.0f;
		    emitter.m_Friction = new Vector2(1, 1);
		    emitter.m_Image = Program.m_App.m_ToonSmokeDarkGreyTexture;
		    emitter.m_NumFrames = emitter.m_Image.Width / emitter.m_Image.Height;
		    emitter.m_NumParticles = 10;
		    emitter.m_Origin = new Vector2(emitter.m_Image.Height * 0.5f, emitter.m_Image.Height * 0.5f);
		    emitter.m_Position = m_Position + new Vector2(0, 10);
		    emitter.m_Velocity = new Vector2(0, 0);
		    emitter.m_VelocityVar = new Vector2(1.0f, 0.5f);
		    emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		    emitter.m_fRotation = 0.01f;
		    emitter.m_Track = this;
		    emitter.m_Flags = (uint)ParticleFlag.TRACK_MODEL;
		    emitter.m_Offset = new Vector2(0, 0);
		    emitter.m_fScale = 0.6f;
		    emitter.m_Font = null;
		    emitter.m_String = null;
		    emitter.m_EmitterVelocity = Vector2.Zero;
		    emitter.m_EmitterAcceleration = Vector2.Zero;

		    return Program.m_ParticleManager.Create(emitter);
	    }

        /// <summary>
        /// Attaches randomly moving untextured sparks at the given offset from this enemy. It
        /// returns the emitter id.
        /// </summary>
        public int CreateDeathSparks(Vector2 offset)
	    {
		    // The emitter is declared without new, so the language requires every field of this
		    // struct to be assigned before it is passed to Create.
		    EmitterDef emitter;
		
		    emitter.m_Acceleration = new Vector2(0, 0.2f);
		    emitter.m_fFrameRate = 0.0333f;
		    emitter.m_fLife = 500;
		    emitter.m_fRate = 17;
		    emitter.m_Friction = new Vector2(1, 1);
		    emitter.m_Image = null;
		    emitter.m_NumFrames = 0;
		    emitter.m_NumParticles = 10;
		    emitter.m_Origin = new Vector2(0, 0);
		    emitter.m_Position = m_Position + new Vector2(0, 10);
		    emitter.m_Velocity = new Vector2(3, -6);
		    emitter.m_VelocityVar = new Vector2(3.5f, 3.5f);
		    emitter.m_Colour = new Color(1, 1, 1, 1);
		    emitter.m_fRotation = 0.01f;
		    emitter.m_Track = this;
		    // TRACK_MODEL pairs with m_Track set to this enemy, and RANDOM_VELOCITY is added on
		    // top.
		    emitter.m_Flags = ((uint)ParticleFlag.TRACK_MODEL + (uint)ParticleFlag.RANDOM_VELOCITY);
		    emitter.m_Offset = offset;
		    emitter.m_fScale = 1;
		    emitter.m_Font = null;
		    emitter.m_String = null;
		    emitter.m_EmitterVelocity = Vector2.Zero;
		    emitter.m_EmitterAcceleration = Vector2.Zero;
		
		    return Program.m_ParticleManager.Create(emitter);
	    }

	    /// <summary>
	    /// Shakes the camera, starts six frames of rumble, and emits yellow smoke at this enemy's
	    /// screen position. The emitter does not follow the enemy. It returns the emitter id.
	    /// </summary>
	    public int CreateSmallExplosion(Vector2 offset)
	    {
		    // The shake and rumble happen on every call, before the emitter is created.
		    Program.m_CameraManager3D.Shake(250.0f, 0.2f);
		    Program.m_App.m_RumbleFrames = 6;

		    EmitterDef emitter = new EmitterDef();

		    emitter.m_Acceleration = new Vector2(0, 0.02f);
		    emitter.m_fFrameRate = 0.0333f;
		    emitter.m_fLife = 1500;
		    emitter.m_fRate = 0;
		    emitter.m_Friction = new Vector2(1, 1);
		    emitter.m_Image = Program.m_App.m_ToonSmokeYellowTexture;
		    emitter.m_NumFrames = emitter.m_Image.Width / emitter.m_Image.Height;
		    emitter.m_NumParticles = 15;
		    emitter.m_Origin = new Vector2(emitter.m_Image.Height * 0.5f, emitter.m_Image.Height * 0.5f);
		    emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
		    emitter.m_Velocity = new Vector2(0, -1);
		    emitter.m_VelocityVar = new Vector2(1.5f, 1);
		    emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		    emitter.m_fRotation = 0.2f;
		    emitter.m_Track = null;
		    emitter.m_Flags = 528u;
		    emitter.m_Offset = offset;
		    emitter.m_fScale = 1;
		    emitter.m_Font = null;
		    emitter.m_String = null;
		    emitter.m_EmitterVelocity = Vector2.Zero;
		    emitter.m_EmitterAcceleration = Vector2.Zero;

		    return Program.m_ParticleManager.Create(emitter);
	    }

        /// <summary>
        /// Creates a yellow smoke emitter that moves by itself from the enemy's screen position.
        /// The returned id is discarded.
        /// </summary>
        public void CreateSmallExplosionBranch(Vector2 offset)
	    {
		    EmitterDef emitter = new EmitterDef();

		    emitter.m_Acceleration = new Vector2(0, 0.02f);
		    emitter.m_fFrameRate = 0.0333f;
		    emitter.m_fLife = 750;
		    emitter.m_fRate = 60;
		    emitter.m_Friction = new Vector2(1, 1);
		    emitter.m_Image = Program.m_App.m_ToonSmokeYellowTexture;
		    emitter.m_NumFrames = emitter.m_Image.Width / emitter.m_Image.Height;
		    emitter.m_NumParticles = 10;
		    emitter.m_Origin = new Vector2(emitter.m_Image.Height * 0.5f, emitter.m_Image.Height * 0.5f);
		    emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
		    emitter.m_Velocity = new Vector2(0, 0);
		    emitter.m_VelocityVar = new Vector2(0, 0);
		    emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		    emitter.m_fRotation = 0.01f;
		    emitter.m_Track = null;
		    emitter.m_Flags = 704u;
		    emitter.m_Offset = offset;
		    emitter.m_fScale = 0.75f;
		    emitter.m_Font = null;
		    emitter.m_String = null;
		    // The emitter starts moving at (0,-3) plus Emitter.RandXY of (4,0), and its own
		    // acceleration of (0,0.01) then bends that path over time.
		    emitter.m_EmitterVelocity = new Vector2(0, -3) + Emitter.RandXY(new Vector2(4, 0));
		    emitter.m_EmitterAcceleration = new Vector2(0, 0.01f);

		    Program.m_ParticleManager.Create(emitter);
	    }

	    /// <summary>
	    /// Shakes the camera, starts rumble, and shows a yellow screen text particle at the enemy's
	    /// screen position plus a jittered offset.
	    /// </summary>
	    public void CreateBoomEmitter(Vector2 offset)
	    {
		    Program.m_CameraManager3D.Shake(250.0f, 0.2f);
		    Program.m_App.m_RumbleFrames = 6;

		    EmitterDef emitter = new EmitterDef();

		    emitter.m_Acceleration = new Vector2(0, 0);
		    emitter.m_fFrameRate = 0.0333f;
		    emitter.m_fLife = 500;
		    emitter.m_Friction = new Vector2(1, 1);
		    emitter.m_Image = null;
		    emitter.m_fRate = 0.0f;
		    emitter.m_NumFrames = 0;
		    emitter.m_NumParticles = 2;
		    emitter.m_Origin = new Vector2(0, 0);
		    emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
		    emitter.m_Velocity = new Vector2(-1, 0);
		    emitter.m_VelocityVar = new Vector2(0.2f, 0.2f);
		    emitter.m_Colour = new Color(1.0f, 1.0f, 0.0f, 1.0f);
		    emitter.m_fRotation = 0;
		    emitter.m_Track = null;
		    emitter.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.TEXT);
		    // Random.Next's upper bound is exclusive, so the offset adds -10 to 9 in X and -40 to
		    // -1 in Y.
		    emitter.m_Offset.X = offset.X + Program.m_App.m_Rand.Next(-10, 10);
		    emitter.m_Offset.Y = offset.Y + Program.m_App.m_Rand.Next(-40, 0);
		    emitter.m_fScale = 1;
		    emitter.m_Font = Program.m_App.m_GameText;

		    // Next(2) returns 0 or 1, giving an even chance of either word.
		    if(Program.m_App.m_Rand.Next(2) == 1)
			    emitter.m_String = Program.m_App.GetText(App.TEXTID.BOOM);
		    else
			    emitter.m_String = Program.m_App.GetText(App.TEXTID.KABOOM);

		    emitter.m_EmitterVelocity = Vector2.Zero;
		    emitter.m_EmitterAcceleration = Vector2.Zero;

		    Program.m_ParticleManager.Create(emitter);
	    }

	    /// <summary>
	    /// Shows a larger yellow CRASH or SMASH text above the enemy's screen position. Unlike
	    /// CreateBoomEmitter, it causes no camera shake or rumble, and its offset takes no
	    /// argument.
	    /// </summary>
	    public void CreateCrashEmitter()
	    {
		    // Declared without new, like CreateDeathSparks, so every field must be assigned before
		    // use. The offset's X and Y are set one at a time below.
		    EmitterDef emitter;
		
		    emitter.m_Acceleration = new Vector2(0, 0);
		    emitter.m_fFrameRate = 0.0333f;
		    emitter.m_fLife = 1000;
		    emitter.m_Friction = new Vector2(1, 1);
		    emitter.m_Image = null;
		    emitter.m_fRate = 0.0f;
		    emitter.m_NumFrames = 0;
		    emitter.m_NumParticles = 2;
		    emitter.m_Origin = new Vector2(0, 0);
		    emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
		    emitter.m_Velocity = new Vector2(-1, 0);
		    emitter.m_VelocityVar = new Vector2(0.2f, 0.2f);
		    emitter.m_Colour = new Color(1.0f, 1.0f, 0.0f, 1.0f);
		    emitter.m_fRotation = 0;
		    emitter.m_Track = null;
		    emitter.m_Flags = ((uint)ParticleFlag.SCREEN + (uint)ParticleFlag.TEXT);
		    // This gives X from -10 to 9 and Y from -100 to -61, which places the text well above
		    // the point used by CreateBoomEmitter.
		    emitter.m_Offset.X = Program.m_App.m_Rand.Next(-10, 10);
		    emitter.m_Offset.Y = Program.m_App.m_Rand.Next(-100, -60);
		    emitter.m_fScale = 1.25f;
		    emitter.m_Font = Program.m_App.m_GameText;

		    if(Program.m_App.m_Rand.Next(2) == 1)
			    emitter.m_String = Program.m_App.GetText(App.TEXTID.CRASH);
		    else
			    emitter.m_String = Program.m_App.GetText(App.TEXTID.SMASH);

		    emitter.m_EmitterVelocity = Vector2.Zero;
		    emitter.m_EmitterAcceleration = Vector2.Zero;

		    Program.m_ParticleManager.Create(emitter);
	    }

	    /// <summary>
	    /// Same dark smoke as CreateDeathSmoke, but it lasts twice as long, emits twice the rate,
	    /// uses full scale and is offset 200 to the left. It returns the emitter id.
	    /// </summary>
	    public int CreateDeathSmokeLarge()
	    {
		    EmitterDef emitter = new EmitterDef();

		    emitter.m_Acceleration = new Vector2(0, -0.01f);
		    emitter.m_fFrameRate = 0.0333f;
		    emitter.m_fLife = 2000;
		    emitter.m_fRate = 60.0f;
		    emitter.m_Friction = new Vector2(1, 1);
		    emitter.m_Image = Program.m_App.m_ToonSmokeDarkGreyTexture;
		    emitter.m_NumFrames = emitter.m_Image.Width / emitter.m_Image.Height;
		    emitter.m_NumParticles = 10;
		    emitter.m_Origin = new Vector2(emitter.m_Image.Height * 0.5f, emitter.m_Image.Height * 0.5f);
		    emitter.m_Position = m_Position + new Vector2(0, 10);
		    emitter.m_Velocity = new Vector2(0, 0);
		    emitter.m_VelocityVar = new Vector2(1.0f, 0.5f);
		    emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		    emitter.m_fRotation = 0.01f;
		    emitter.m_Track = this;
		    emitter.m_Flags = (uint)ParticleFlag.TRACK_MODEL;
		    emitter.m_Offset = new Vector2(-200, 0);
		    emitter.m_fScale = 1;
		    emitter.m_Font = null;
		    emitter.m_String = null;
		    emitter.m_EmitterVelocity = Vector2.Zero;
		    emitter.m_EmitterAcceleration = Vector2.Zero;

		    return Program.m_ParticleManager.Create(emitter);
	    }

	    /// <summary>
	    /// Shakes the camera harder with 20 rumble frames, then creates two screen-position
	    /// emitters: a smoke burst at a fixed offset, then a single bang sprite at the caller's
	    /// offset.
	    /// </summary>
	    public int CreateLargeExplosion(Vector2 offset)
	    {
		    Program.m_CameraManager3D.Shake(1000.0f, 0.5f);
		    Program.m_App.m_RumbleFrames = 20;

		    EmitterDef emitter = new EmitterDef();

		    //smoke
		    emitter.m_Acceleration = new Vector2(0, 0.02f);
		    emitter.m_fFrameRate = 0.0333f;
		    emitter.m_fLife = 1500;
		    emitter.m_fRate = 0;
		    emitter.m_Friction = new Vector2(1, 1);
		    emitter.m_Image = Program.m_App.m_ToonSmokeYellowTexture;
		    emitter.m_NumFrames = emitter.m_Image.Width / emitter.m_Image.Height;
		    emitter.m_NumParticles = 15;
		    emitter.m_Origin = new Vector2(emitter.m_Image.Height * 0.5f, emitter.m_Image.Height * 0.5f);
		    emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
		    emitter.m_Velocity = new Vector2(0, -1);
		    emitter.m_VelocityVar = new Vector2(1.5f, 1);
		    emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		    emitter.m_fRotation = 0.2f;
		    emitter.m_Track = null;
		    emitter.m_Flags = 1552u;
            emitter.m_Offset = new Vector2(-30, 0);
		    emitter.m_fScale = 1;
		    emitter.m_Font = null;
		    emitter.m_String = null;
		    emitter.m_EmitterVelocity = Vector2.Zero;
		    emitter.m_EmitterAcceleration = Vector2.Zero;

            // The id of the smoke emitter is discarded. EmitterDef is a struct passed by value, so
            // reusing the variable below does not change the emitter already created.
            Program.m_ParticleManager.Create(emitter);

            //bang
            emitter.m_Acceleration = new Vector2(0, 0.02f);
            // The bang emitter reuses the variable, but every field is set again, so none of the
            // smoke settings carry over.
            emitter.m_fFrameRate = 0.0333f;
            emitter.m_fLife = 500;
            emitter.m_fRate = 0;
            emitter.m_Friction = new Vector2(1, 1);
            emitter.m_Image = Program.m_App.m_ToonBangTexture;
            emitter.m_NumFrames = emitter.m_Image.Width / emitter.m_Image.Height;
            emitter.m_NumParticles = 1;
            emitter.m_Origin = new Vector2(emitter.m_Image.Height * 0.5f, emitter.m_Image.Height * 0.5f);
            emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
            emitter.m_Velocity = new Vector2(0, -1);
            emitter.m_VelocityVar = new Vector2(1.5f, 1);
            emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            emitter.m_fRotation = 0.0f;
            emitter.m_Track = null;
            emitter.m_Flags = 784u;
            emitter.m_Offset = offset;
            emitter.m_fScale = 2;
            emitter.m_Font = null;
            emitter.m_String = null;
            emitter.m_EmitterVelocity = Vector2.Zero;
            emitter.m_EmitterAcceleration = Vector2.Zero;

		    // Only the bang emitter's id is returned.
		    return Program.m_ParticleManager.Create(emitter);
	    }

	    /// <summary>
	    /// Creates two matching dark smoke emitters that move by themselves, thrown in opposite
	    /// horizontal directions with strong downward-positive acceleration. Neither id is
	    /// returned.
	    /// </summary>
	    public void CreateLargeExplosionBranches()
	    {
		    EmitterDef emitter = new EmitterDef();

		    emitter.m_Acceleration = new Vector2(0, 0.02f);
		    emitter.m_fFrameRate = 0.0333f;
		    emitter.m_fLife = 2000;
		    emitter.m_fRate = 30f;
		    emitter.m_Friction = new Vector2(1, 1);
		    emitter.m_Image = Program.m_App.m_ToonSmokeDarkGreyTexture;
		    emitter.m_NumFrames = emitter.m_Image.Width / emitter.m_Image.Height;
		    emitter.m_NumParticles = 100;
		    emitter.m_Origin = new Vector2(emitter.m_Image.Height * 0.5f, emitter.m_Image.Height * 0.5f);
		    emitter.m_Position = new Vector2(m_ScreenPos.X, m_ScreenPos.Y);
		    emitter.m_Velocity = new Vector2(0, 0);
		    emitter.m_VelocityVar = new Vector2(0, 0);
		    emitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		    emitter.m_fRotation = 0.02f;
		    emitter.m_Track = null;
		    emitter.m_Flags = 576u;
		    emitter.m_Offset = new Vector2(0, 0);
		    emitter.m_fScale = 1.0f;
		    emitter.m_Font = null;
		    emitter.m_String = null;
		    emitter.m_EmitterVelocity = new Vector2(10, -30) + Emitter.RandXY(new Vector2(5, 5));
		    emitter.m_EmitterAcceleration = new Vector2(0, 1);

		    Program.m_ParticleManager.Create(emitter);

		    // Only the emitter's velocity and acceleration are changed for the second branch. All
		    // other fields keep the first branch's values, and the X velocity is mirrored to -10.
		    emitter.m_EmitterVelocity = new Vector2(-10, -30) + Emitter.RandXY(new Vector2(5, 5));
		    emitter.m_EmitterAcceleration = new Vector2(0, 1);

		    Program.m_ParticleManager.Create(emitter);
	    }

	    /// <summary>
	    /// Attaches faint, half-bright dark smoke at the caller's offset, at 0.4 scale. It returns
	    /// the emitter id.
	    /// </summary>
	    public int CreateDeathSmokeSmall(Vector2 offset)
	    {
		    EmitterDef emitter = new EmitterDef();

		    emitter.m_Acceleration = new Vector2(0, -0.01f);
		    emitter.m_fFrameRate = 0.0333f;
		    emitter.m_fLife = 1000;
		    emitter.m_fRate = 30f;
		    emitter.m_Friction = new Vector2(1, 1);
		    emitter.m_Image = Program.m_App.m_ToonSmokeDarkGreyTexture;
		    emitter.m_NumFrames = emitter.m_Image.Width / emitter.m_Image.Height;
		    emitter.m_NumParticles = 10;
		    emitter.m_Origin = new Vector2(emitter.m_Image.Height * 0.5f, emitter.m_Image.Height * 0.5f);
		    emitter.m_Position = m_Position + new Vector2(0, 10);
		    emitter.m_Velocity = new Vector2(0, 0);
		    emitter.m_VelocityVar = new Vector2(1.0f, 0.5f);
		    emitter.m_Colour = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		    emitter.m_fRotation = 0.01f;
		    emitter.m_Track = this;
		    emitter.m_Flags = (uint)ParticleFlag.TRACK_MODEL;
		    emitter.m_Offset = offset;
		    emitter.m_fScale = 0.4f;
		    emitter.m_Font = null;
		    emitter.m_String = null;
		    emitter.m_EmitterVelocity = Vector2.Zero;
		    emitter.m_EmitterAcceleration = Vector2.Zero;

		    return Program.m_ParticleManager.Create(emitter);
	    }
    }
}
