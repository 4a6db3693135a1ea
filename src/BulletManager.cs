/*
 * Keeps a fixed pool of 256 Bullet objects, allocated once in the constructor, and hands out slots
 * by index. Create claims the first slot whose m_Id is -1, while Update and Render visit only
 * slots whose m_Id is not -1. Bullets free their own slots during Update, and Delete and DeleteAll
 * likewise work by writing -1 to m_Id. Two helpers spawn one-word text particles for fire and zap
 * effects.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
    public class BulletManager
    {
        public const int BULLET_NONE = 0;
        /// <summary>
        /// These type codes are compared with enemy m_Type inside Bullet, and BULLET_PLAYER and
        /// BULLET_TYPE_TANK_MAGNET skip player collision there.
        /// </summary>
        public const int BULLET_PLAYER = 1000;
        public const int BULLET_TYPE_TANK_MAGNET = 1001;
        public const int BULLET_TYPE_JEEP_MAGNET = 1002;

        public const int MAX_BULLETS = 256;

        public Bullet[] m_Bullet;


        public BulletManager()
        {
            m_Bullet = new Bullet[MAX_BULLETS];

            for (int i = 0; i < MAX_BULLETS; i++)
            {
                m_Bullet[i] = new Bullet();
            }
        }

        /*
         * 
         * Create the bullet!
         * 
         */
        public int Create(int type, Texture2D image, Vector2 pos, Vector2 vel,int ownerId)
        {
            // Get available slot
            int bulletId = -1;
            bool bFound = false;

            // Linear scan for the lowest free slot. With all 256 slots live it finds none and
            // Create returns -1, so callers must handle a failed spawn.
            for (int i = 0; i < MAX_BULLETS; i++)
            {
                if (m_Bullet[i].m_Id == -1)
                {
                    bulletId = i;
                    bFound = true;
                    break;
                }
            }

            if (bFound)
            {
                // Set data up
                m_Bullet[bulletId].m_Id = bulletId;
                m_Bullet[bulletId].m_Position = pos;
                m_Bullet[bulletId].m_Velocity = vel;
                m_Bullet[bulletId].m_Type = type;
                m_Bullet[bulletId].m_Image = image;
                m_Bullet[bulletId].m_NumFrames = 0;
                m_Bullet[bulletId].m_fFrameRate = 0;
                m_Bullet[bulletId].m_fNextFrame = 0;
                m_Bullet[bulletId].m_Frame = 0;
                m_Bullet[bulletId].m_Origin = Vector2.Zero;
                m_Bullet[bulletId].m_Colour = Color.White;
                m_Bullet[bulletId].m_fRotation = 0;
                m_Bullet[bulletId].m_fScale = 1.0f;
                m_Bullet[bulletId].m_bReflected = false;

                m_Bullet[bulletId].m_OwnerId = ownerId;
                
                return bulletId;
            }

            return -1;
        }

        public void DeleteAll()
        {
            // Frees every slot at once; the bullets keep their old data until Create overwrites
            // it.
            for (int i = 0; i < MAX_BULLETS; i++)
            {
                m_Bullet[i].m_Id = -1;
            }
        }

        public void Delete( int id )
        {
            m_Bullet[id].m_Id = -1;
        }

        public void Update()
        {
            for (int i = 0; i < MAX_BULLETS; i++)
            {

                // A bullet freeing itself during its own Update changes only its own slot, so the
                // rest of the loop is unaffected.
                if (m_Bullet[i].m_Id != -1)
                {
                    m_Bullet[i].Update();
                }
            }
        }

        public void Render()
        {
            for (int i = 0; i < MAX_BULLETS; i++)
            {

                if (m_Bullet[i].m_Id != -1)
                {
                    m_Bullet[i].Render();
                }

            
            }
        }

        /// <summary>
        /// Returns the lowest-index live bullet inside the rectangle, or -1. X is inclusive at both
        /// ends, while y includes startY but excludes endY, so with startY 0 and endY 100 a bullet
        /// at y 100 is not found.
        /// </summary>
        public int TestBulletPos(int startX, int endX, int startY, int endY)
        {
            for (int i = 0; i < MAX_BULLETS; i++)
            {
                if (m_Bullet[i].m_Id != -1)
                {
                    if (m_Bullet[i].m_Position.X >= startX
                        && m_Bullet[i].m_Position.X <= endX
                        && m_Bullet[i].m_Position.Y >= startY
                        && m_Bullet[i].m_Position.Y < endY)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        public void CreateFirePuffEmitter(Vector2 pos)
        {
            // Plays the shot sound and emits a single red-tinted BANG text particle, with offsets
            // from 50 to 69 on x and -100 to 99 on y.
            Program.m_SoundManager.Play((int)SoundManager.SFX.BulletSound);

            EmitterDef emitterDef = new EmitterDef();

            emitterDef.m_Acceleration = new Vector2(0, 0);
            emitterDef.m_fFrameRate = (1.0f / 30.0f);
            emitterDef.m_fLife = 500;
            emitterDef.m_Friction = new Vector2(1, 1);
            emitterDef.m_Image = null;
            emitterDef.m_fRate = 0;
            emitterDef.m_NumFrames = 0;
            emitterDef.m_NumParticles = 1;
            emitterDef.m_Origin = new Vector2(0, 0);
            emitterDef.m_Position = pos;
            emitterDef.m_Velocity = new Vector2(-1, 0);
            emitterDef.m_VelocityVar = new Vector2(0.2f, 0.2f);
            emitterDef.m_Colour = new Color(0.9f, 0.5f, 0.5f, 1);

            emitterDef.m_fRotation = 0;
            emitterDef.m_Track = null;
            emitterDef.m_Flags = (uint)ParticleFlag.TEXT;
            emitterDef.m_Offset.X = Program.m_App.m_Rand.Next(50, 70);
            emitterDef.m_Offset.Y = Program.m_App.m_Rand.Next(-100, 100);
            emitterDef.m_fScale = 1.0f;
            emitterDef.m_Font = Program.m_App.m_GameText;
            emitterDef.m_String = Program.m_App.GetText(App.TEXTID.BANG);
            emitterDef.m_EmitterVelocity = Vector2.Zero;
            emitterDef.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(emitterDef);
        }

        public void CreateZapEmitter(Vector2 pos)
        {
            // Gives the same one-particle text effect with ZAP in yellow and a faster leftward
            // velocity, with an x offset from -50 to -1 and a y offset from 30 to 59; it plays no
            // sound.
            var def = new EmitterDef
            {
                m_Acceleration = new Vector2(0, 0),
                m_fFrameRate = (1.0f / 30.0f),
                m_fLife = 500,
                m_Friction = new Vector2(1, 1),
                m_Image = null,
                m_fRate = 0,
                m_NumFrames = 0,
                m_NumParticles = 1,
                m_Origin = new Vector2(0, 0),
                m_Position = pos,
                m_Velocity = new Vector2(-3, 0),
                m_VelocityVar = new Vector2(1f, 0.2f),
                m_Colour = new Color(1, 1, 0, 1),
                m_fRotation = 0,
                m_Track = null,
                m_Flags = (uint)ParticleFlag.TEXT,
                m_Offset = new Vector2 { X = Program.m_App.m_Rand.Next(-50, 0), Y = Program.m_App.m_Rand.Next(30, 60) },
                m_fScale = 1.0f,
                m_Font = Program.m_App.m_GameText,
                m_String = Program.m_App.GetText(App.TEXTID.ZAP),
                m_EmitterVelocity = Vector2.Zero,
                m_EmitterAcceleration = Vector2.Zero
            };

            Program.m_ParticleManager.Create(def);
        }
    }

   
}
