/*
 * Represents one pooled projectile. Each Update moves it by velocity times frame length, then runs
 * bounds, player and enemy checks in that order, and stops as soon as one of them frees the bullet
 * by setting m_Id to -1. Hits spawn particle emitters and sounds and deal damage through the
 * player or enemy TakeDamage calls. A bullet striking ENEMY_MINIBOSS5 can instead be turned around
 * as a player bullet, and all game state is reached through the static Program members.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AppNamespace
{
    public class Bullet
    {
        /// <summary>
        /// Inset applied to every side of a player's bounds, so the box tested against players is
        /// 40 units narrower and 40 units shorter than those bounds.
        /// </summary>
        private const float playerTol = 20;

        /// <summary>
        /// Holds the slot index while the bullet is live; -1 marks a free slot, and every removal
        /// path writes -1 here.
        /// </summary>
        public int m_Id = -1;

        public int m_Type;

        public Texture2D m_Image;

        public Vector2 m_Origin = Vector2.Zero;
        public Vector2 m_Position = Vector2.Zero;

        public Vector2 m_Velocity = Vector2.Zero;

        public Color m_Colour = Color.White;


        public int m_NumFrames;
        public float m_fFrameRate;
        public float m_fNextFrame;
        public int m_Frame;

        public float m_fRotation;
        public float m_fScale = 1.0f;

        /// <summary>
        /// Set by Reflect so a bullet is turned around at most once; BulletManager.Create clears it
        /// when the slot is reused.
        /// </summary>
        public bool m_bReflected = false;

        /// <summary>
        /// Passed to enemy TakeDamage on a hit; Reflect overwrites it with the reflecting enemy's
        /// m_LinkId.
        /// </summary>
        public int m_OwnerId = -1;



        public Bullet()
        {



        }

        public void Update()
        {
			// Move
			m_Position.X += ( m_Velocity.X * Program.m_App.m_FrameLength );
			m_Position.Y += ( m_Velocity.Y * Program.m_App.m_FrameLength );

			// Boundary check
            CheckBounds();
            // Each check may free the bullet, so this m_Id test keeps a bullet that already left
            // the bounds or hit a player from also hitting an enemy in the same frame.
            if (m_Id == -1)
                return;

            CheckPlayerCollision();
            if (m_Id == -1)
                return;

            CheckEnemyCollision();
        }

        private void CheckBounds()
        {
            // The left, right and top limits free the bullet silently. The ground check below runs
            // independently, so a bullet past a side limit but below y 650 still gets the impact
            // effect and sound.
            if (m_Position.X < 0 || m_Position.X > 1280 || m_Position.Y < 0)
            {
                // Remove bullet
                Remove();
            }

            if (m_Position.Y > 650)
            {
                // Spawn dust emitter
                ImpactGroundEffect();

                // Sound effect
                Program.m_SoundManager.Play((int)SoundManager.SFX.KiTingSound);
                

                Remove();
            }
        }

        private void Remove()
        {
            m_Id = -1;
        }

        private void ImpactGroundEffect()
        {
            // EmitterDef is declared without new, which the compiler accepts only for a struct
            // whose fields are all assigned before it is passed, so any field added to EmitterDef
            // must also be set here and in CreateBullet1HitEmitter.
            EmitterDef emitterDef;

            emitterDef.m_Acceleration = new Vector2(0, 0.2f);
            emitterDef.m_fFrameRate = (1.0f / 30.0f);
            emitterDef.m_fLife = 500;
            emitterDef.m_fRate = 5;
            emitterDef.m_Friction = new Vector2(1, 1);
            emitterDef.m_Image = null;
            emitterDef.m_NumFrames = 0;
            emitterDef.m_NumParticles = 10;
            emitterDef.m_Origin = new Vector2(0, 0);
            emitterDef.m_Position = m_Position;
            emitterDef.m_Velocity = new Vector2(0, -4);
            emitterDef.m_VelocityVar = new Vector2(4.5f, 4.5f);
            emitterDef.m_Colour = new Color(1, 1, 1, 0.5f);
            emitterDef.m_fRotation = 0.01f;
            emitterDef.m_Track = null;
            emitterDef.m_Flags = 0;
            emitterDef.m_Offset = new Vector2(0, 0);
            emitterDef.m_fScale = 1.0f;
            emitterDef.m_Font = null;
            emitterDef.m_String = null;
            emitterDef.m_EmitterVelocity = Vector2.Zero;
            emitterDef.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(emitterDef);


            // The struct is passed by value, so the first emitter keeps its settings. This second,
            // text emitter reuses the life, frame rate, friction, position, rotation and scale set
            // above and changes only the fields below.
            emitterDef.m_Acceleration = new Vector2(0, 0);
            emitterDef.m_Velocity = new Vector2(0, -1);
            emitterDef.m_VelocityVar = new Vector2(1.5f, 1.5f);
            emitterDef.m_Colour = new Color(1, 1, 0.7f, 1);
            emitterDef.m_Flags = (uint)ParticleFlag.TEXT;
            // Random.Next excludes its upper bound, so the x offset runs from -10 to 9 and the y
            // offset from -100 to -61.
            emitterDef.m_Offset.X = Program.m_App.m_Rand.Next(-10, 10);
            emitterDef.m_Offset.Y = Program.m_App.m_Rand.Next(-100, -60);
            emitterDef.m_NumParticles = 2;
            emitterDef.m_Font = Program.m_App.m_GameText;
            // Next(2) returns 0 or 1, so THUNK and SPLAT are picked about equally.
            if (Program.m_App.m_Rand.Next(2) == 1)
            {
                emitterDef.m_String = Program.m_App.GetText(App.TEXTID.THUNK);
            }
            else
            {
                emitterDef.m_String = Program.m_App.GetText(App.TEXTID.SPLAT);
            }
            emitterDef.m_EmitterVelocity = Vector2.Zero;
            emitterDef.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(emitterDef);
        }

        /// <summary>
        /// Builds the same dust burst as ImpactGroundEffect, but with an emission rate of 0,
        /// followed by one text particle whose word and sound are chosen together; both are placed
        /// at m_Position.
        /// </summary>
        private void CreateBullet1HitEmitter(int x, int y)
        {
            EmitterDef emitterDef;

            emitterDef.m_Acceleration = new Vector2(0, 0.2f);
            emitterDef.m_fFrameRate = (1.0f / 30.0f);
            emitterDef.m_fLife = 500;
            emitterDef.m_fRate = 0;
            emitterDef.m_Friction = new Vector2(1, 1);
            emitterDef.m_Image = null;
            emitterDef.m_NumFrames = 0;
            emitterDef.m_NumParticles = 10;
            emitterDef.m_Origin = new Vector2(0, 0);
            emitterDef.m_Position = m_Position;
            emitterDef.m_Velocity = new Vector2(0, -4);
            emitterDef.m_VelocityVar = new Vector2(4.5f, 4.5f);
            emitterDef.m_Colour = new Color(1, 1, 1, 0.5f);
            emitterDef.m_fRotation = 0.01f;
            emitterDef.m_Track = null;
            emitterDef.m_Flags = 0;
            emitterDef.m_Offset = new Vector2(0, 0);
            emitterDef.m_fScale = 1.0f;
            emitterDef.m_Font = null;
            emitterDef.m_String = null;
            emitterDef.m_EmitterVelocity = Vector2.Zero;
            emitterDef.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(emitterDef);


            emitterDef.m_Acceleration = new Vector2(0, 0);
            emitterDef.m_Velocity = new Vector2(-1, 0);
            emitterDef.m_VelocityVar = new Vector2(0.2f, 0.2f);
            emitterDef.m_Colour = new Color(1, 1, 0.7f, 1);
            emitterDef.m_Flags = (uint)ParticleFlag.TEXT;
            emitterDef.m_Offset.X = Program.m_App.m_Rand.Next(-200, -150);
            emitterDef.m_Offset.Y = Program.m_App.m_Rand.Next(-100, 100);
            emitterDef.m_NumParticles = 1;
            emitterDef.m_Font = Program.m_App.m_GameText;
            if (Program.m_App.m_Rand.Next(2) == 1)
            {
                emitterDef.m_String = Program.m_App.GetText(App.TEXTID.TING);
                Program.m_SoundManager.Play((int)SoundManager.SFX.Ting1Sound);
            }
            else
            {
                emitterDef.m_String = Program.m_App.GetText(App.TEXTID.KATING);
                Program.m_SoundManager.Play((int)SoundManager.SFX.KiTingSound);
            }
            emitterDef.m_EmitterVelocity = Vector2.Zero;
            emitterDef.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(emitterDef);
        }

        public void Render()
        {

			Program.m_App.m_SpriteBatch.Draw(m_Image, m_Position, Color.White);
        }

        private void CheckPlayerCollision()
        {
            // Player bullets, including those turned around by Reflect, and tank magnet bullets
            // never hit players.
            if (m_Type == BulletManager.BULLET_PLAYER)
                return;

            if (m_Type == BulletManager.BULLET_TYPE_TANK_MAGNET)
                return;

            // Only the first live player whose inset box strictly contains the sample point is
            // hit. For example, a player with bounds x 100 to 200 is struck only when m_Position.X
            // + 7 lies between 120 and 180.
            for (int i = 0; i < PlayerManager.MAX_PLAYERS; i++)
            {
                if (Program.m_PlayerManager.m_Player[i].m_Id != -1)
                {
                    // Has player id so check Collisions
                    if (m_Position.X + 7 > Program.m_PlayerManager.m_Player[i].m_Bounds2DMin.X + playerTol &&
                        m_Position.X + 7 < Program.m_PlayerManager.m_Player[i].m_Bounds2DMax.X - playerTol &&
                        m_Position.Y + 7 > Program.m_PlayerManager.m_Player[i].m_Bounds2DMin.Y + playerTol &&
                        m_Position.Y + 7 < Program.m_PlayerManager.m_Player[i].m_Bounds2DMax.Y - playerTol)
                    {
                        int damage = 101;

                        // The bullet is freed on any hit, but the hit emitter appears only if
                        // TakeDamage returns true and the player is still not dying afterwards.
                        if (Program.m_PlayerManager.m_Player[i].TakeDamage(damage) == true)
                        {
                            if (!Program.m_PlayerManager.m_Player[i].m_bDying)
                            {
                                CreateBullet1HitEmitter((int)m_Position.X, (int)m_Position.Y);
                            }
                        }
                        Remove();
                        return;
                    }
                }
            }

        }

        private void CheckEnemyCollision()
        {
            // Scans every enemy slot.
            for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
            {
                // Only live, non-dying enemies with bullet collision whose m_Type differs from
                // this bullet's type are tested.
                if (Program.m_EnemyManager.m_Enemy[i].m_Id != -1 && Program.m_EnemyManager.m_Enemy[i].m_Type != m_Type && Program.m_EnemyManager.m_Enemy[i].m_bDying == false
                    && Program.m_EnemyManager.m_Enemy[i].m_bHasBulletCollision == true)
                {
                    // Player bullets pass through ENEMY_MINIBOSS5 entirely, so a bullet it has
                    // already reflected cannot strike it again.
                    if (m_Type == BulletManager.BULLET_PLAYER && Program.m_EnemyManager.m_Enemy[i].m_Type == EnemyManager.ENEMY_MINIBOSS5)
                        continue;

                    if (m_Position.X + 7 > Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMin.X &&
                    m_Position.X + 7 < Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMax.X &&
                    m_Position.Y + 7 > Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMin.Y &&
                    m_Position.Y + 7 < Program.m_EnemyManager.m_Enemy[i].m_Bounds2DMax.Y)
                    {
                        // Damage depends on difficulty: 40 on easy, 15 on hardest and 20 on any
                        // other setting.
                        int damage = 20;

                        if (Program.m_App.m_Options.m_Difficulty == Options.DIFFICULTY_EASY)
                        {
                            damage = 40;
                        }
                        else
                            if (Program.m_App.m_Options.m_Difficulty == Options.DIFFICULTY_HARDEST)
                            {
                                damage = 15;
                            }

                        // A non-player bullet reaching this miniboss is reflected and stays live,
                        // dealing no damage. Every other hit damages the enemy, spawns the hit
                        // emitter and frees the bullet.
                        if (Program.m_EnemyManager.m_Enemy[i].m_Type == EnemyManager.ENEMY_MINIBOSS5 && m_Type != BulletManager.BULLET_PLAYER && m_bReflected == false)
                        {
                            Reflect(i);
                        }
                        else
                        {
                            Program.m_EnemyManager.m_Enemy[i].TakeDamage(damage, m_OwnerId);
                            CreateBullet1HitEmitter((int)m_Position.X, (int)m_Position.Y);
                            Remove();
                        }
                        // Returning at the first enemy hit means one bullet never damages two
                        // enemies in a frame.
                        return;
                    }
                    
                }
            }

        }



        /// <summary>
        /// Turns the bullet back along x and converts it into a player bullet. From the next frame
        /// it skips player collision and can damage enemies other than the miniboss, passing that
        /// enemy's m_LinkId as its owner.
        /// </summary>
        public void Reflect(int enemyId)
        {
            
            // Mirror on x axis
            m_Velocity.X = -m_Velocity.X;

            m_bReflected = true;

            if (Program.m_App.m_Rand.NextDouble() > 0.5)
            {
                Program.m_SoundManager.Play((int)SoundManager.SFX.Clang1Sound);
            }
            else
            {
                Program.m_SoundManager.Play((int)SoundManager.SFX.Clang2Sound);
            }

          
            m_Type = BulletManager.BULLET_PLAYER;


            // The image is replaced, so the reflected bullet is drawn with the app's
            // m_BulletTexture rather than the one it was fired with.
            m_Image = Program.m_App.m_BulletTexture;

            // Set ownerid to the enemies bulletowner
            m_OwnerId = Program.m_EnemyManager.m_Enemy[enemyId].m_LinkId;
        }


    }

   
}
