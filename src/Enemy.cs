/*
 * Runs a boss made of two linked halves, plus a blimp enemy. StartTheli sets up this enemy and
 * creates a second one through the enemy manager, and each stores the other's id. UpdateTheli is
 * then called once per update. It moves the enemy by its velocity, steps a status machine while
 * not dying, and ends with UpdateTheliRotation and TheliCheckDead. The states reach the other half
 * through m_LinkId, and later the catapult and ice-cream enemies whose ids they store, so those
 * ids must stay valid while the states that index them run. TheliTakeDamage copies health onto the
 * linked half, and UpdateBlimp3 separately moves, tilts and fires a blimp.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using System;

namespace AppNamespace
{
    public partial class Enemy : Actor
    {
        /// <summary>
        /// Starting leftward drift per update; StartTheli uses only the X part, for this enemy and
        /// for its linked half.
        /// </summary>
        const float THELI_VELX = -0.0700f;
        const float THELI_VELY = 0.025f;

        /// <summary>
        /// Top-level states kept in m_Status. StartTheli sets THELI_START, and the update then goes
        /// to ENTRANCE, alternates CHARGE_RAB and CHARGE_RYAN, then FIRE, FIRE_ENDING, FLING and
        /// LEAVE.
        /// </summary>
        const int THELI_ENTRANCE = 0;
        const int THELI_CHARGE_RAB = 1;
        const int THELI_CHARGE_RYAN = 2;
        const int THELI_LEAVE = 3;
        const int THELI_END = 4;
        const int THELI_FIRE = 5;
        const int THELI_FIRE_ENDING = 6;
        const int THELI_FLING = 7;
        const int THELI_START = 8;

        /// <summary>
        /// Sub-states in m_SubStatus, used by both charge states: set the charge velocity once,
        /// wait for the left edge, set the return velocity once, then wait for the right edge.
        /// </summary>
        const int THELI_START_CHARGE_OUT = 0;
        const int THELI_CHARGING = 1;
        const int THELI_START_RETURN = 2;
        const int THELI_RETURNING = 3;

        /// <summary>
        /// Screen-space X bounds compared with m_ScreenPos.X. A charge turns back once under 150;
        /// the entrance ends once under 1050, and a return ends at 1050 or more.
        /// </summary>
        const int SCREEN_LEFT = 150;
        const int SCREEN_RIGHT = 1050;
        const int SCREEN_TOP = 50;
        /// <summary>
        /// Speeds are added to the position once per update with no time scaling, so they are world
        /// units per update. A charge goes out at 0.3 and comes back at 0.1, three times slower.
        /// </summary>
        const float CHARGE_SPEED = 0.3f;
        const float CHARGE_RETURN = 0.1f;
        const float VERT_MOVE_SPEED = 0.04f;
        /// <summary>
        /// Laser bullets get an X velocity of -1.2 and no Y velocity.
        /// </summary>
        const float LASER_SPEED = 1.2f;

        /// <summary>
        /// Y band for THELI_FIRE: each half switches to decreasing Y above 8.5 and to increasing Y
        /// below 4.0. THELI_FIRE_ENDING then parks this half at 7.0 (bottom plus 3) and the linked
        /// half at 4.0.
        /// </summary>
        const float THELI_LASER_TOP = 8.5f;
        const float THELI_LASER_BOTTOM = 4.0f;
        /// <summary>
        /// Burst counter for THELI_FIRE, reset in StartTheli and raised at each burst start.
        /// </summary>
        int m_NumBursts;
        /// <summary>
        /// Game time in ms of the next laser in a burst; THELI_FLING reuses it as catapult 2's
        /// swing timer.
        /// </summary>
        float m_NextBullet;
        /// <summary>
        /// Picks which half fires the current burst. It is toggled at each burst start and begins
        /// false, so the first burst comes from this half.
        /// </summary>
        bool m_RabFire;
        /// <summary>
        /// Shake ramp for the half that is not charging; set to 1 when each return starts and to 0
        /// when it ends.
        /// </summary>
        float m_fShake;
        int m_SubStatus;

        // tanker car
        const float TANK_VELX = -0.0175f;
        /// <summary>
        /// The jeep and SAM groups below repeat these four values exactly.
        /// </summary>
        const float TANK_VELY = 0.0175f;
        const float TANK_BULLET_VELX = 0.2f;
        const float TANK_BULLET_SPREAD = 0.1f;

        // stuka3
        const float STUKA3_VELX = -0.1f;
        const float STUKA3_VELY = 0.025f;
        const float STUKA3_CURVE_START = 1000.0f;
        const float STUKA3_CURVE_END = 280.0f;
        /// <summary>
        /// Evaluates to 720, the span from curve start to curve end.
        /// </summary>
        const float STUKA3_CURVE_RANGE = STUKA3_CURVE_START - STUKA3_CURVE_END;

        // ice cream van
        const float ICECREAM_VELX = -0.2f;
        /// <summary>
        /// ICECREAM is also the enemy type that THELI_FLING spawns at the catapults.
        /// </summary>
        const float ICECREAM_VELY = 0.0f;
        const float ICECREAM_MAXVEL = 0.3f;
        const float ICECREAM_GRAVITY = 0.002f;
        /// <summary>
        /// Value TheliTakeDamage loads into m_FlashModel on both halves after each hit.
        /// </summary>
        public const int NumFlashFrames = 3;

        // stuka2 (or stuka nato)
        const float STUKA2_VELX = -0.15f;
        const float STUKA2_VELY = 0.0f;

        // shark3
        const float SHARK3_VELX = -0.07f;
        const float SHARK3_VELY = 0.025f;
        const float SHARK3_CURVE_START = 800.0f;
        const float SHARK3_CURVE_END = 1000.0f;
        /// <summary>
        /// Evaluates to 200. It is written with literals and is positive because the end value is
        /// the larger one.
        /// </summary>
        const float SHARK3_CURVE_RANGE = (1000.0f - 800.0f);
        const float SHARK2_ACCEL_Y = 0.0007f;
        const float SHARK2_ACCEL_X = 0.0005f;

        const float BASE_VELX = -0.0700f;
        const float BASE_VELY = 0.025f;

        /// <summary>
        /// Count limit for the mag enemies; the MAG values that follow run from MAG_NONE at 0 to
        /// MAG_DROPPED at 4.
        /// </summary>
        public const int MAX_MAG_ENEMIES = 4;
        public const int MAG_NONE = 0;
        public const int MAG_START = 1;
        public const int MAG_MOVE = 2;
        public const int MAG_ATTACHED = 3;
        public const int MAG_DROPPED = 4;
        const float MAGENT_HEIGHT = 5.0f;

        // weevil boss1
        const float HELIBOSS_VELX = -0.0700f;
        const float HELIBOSS_VELY = 0.025f;

        const int HELIBOSS_START = 0;
        const int HELIBOSS_ENTRANCE = 1;
        const int HELIBOSS_SPINSHOOT = 2;
        const int HELIBOSS_PICK_TARGET_POS = 3;
        const int HELIBOSS_MOVE_TO_TARGET = 4;
        const int HELIBOSS_LEAVE = 5;

        const int HELIBOSS_POS_TOP_LEFT = 0;
        const int HELIBOSS_POS_TOP_RIGHT = 1;
        const int HELIBOSS_POS_BOTTOM_LEFT = 2;
        const int HELIBOSS_POS_BOTTOM_RIGHT = 3;

        // weevil heli boss2
        const float DRWEEVIL_VELX = -0.0700f;
        const float DRWEEVIL_VELY = 0.025f;

        const int WEEVIL_L1_START = 0;
        const int WEEVIL_L1_ENTRANCE = 1;
        const int WEEVIL_L1_MOVE_VERT = 2;
        const int WEEVIL_L1_MISSILES = 3;
        const int WEEVIL_L1_LEAVE = 4;
        const int WEEVIL_L1_END = 5;

        /// <summary>
        /// Public and numbered 6, one past WEEVIL_L1_END.
        /// </summary>
        public const int WEEVIL_FRONTEND = 6;

        const int NUM_MISSILES = 15;

        // second level ww 2 planes and missiles
        // blimp 
        const float BLIMP_VELX = -0.0175f;
        const float BLIMP_VELY = 0.025f;

        const float WMISSILE_VELX = 0.0f;
        const float WMISSILE_VELY = 0.0f;
        const float WMISSILE_MAXVEL = 0.4f;

        // pinball
        const float PINBALL_BALLVELX = -0.2f;
        const float PINBALL_BALLVELY = 0.0f;
        const float PINBALL_BALLMAXVEL = 0.3f;
        const float PINBALL_BALLGRAVITY = 0.0f;
        const float PBALL_VEL = 0.4f;
        const float PBALL_SCREEN_SIZE = 80.0f;

        // weevil heli 2
        const float DRWEEVIL2_VELX = -0.0700f;
        const float DRWEEVIL2_VELY = 0.025f;

        const int WEEVIL_L2_START = 0;
        const int WEEVIL_L2_ENTRANCE = 1;
        const int WEEVIL_L2_UP = 2;
        const int WEEVIL_L2_LEFT = 3;
        const int WEEVIL_L2_DOWN = 4;
        const int WEEVIL_L2_RIGHT = 5;
        const int WEEVIL_L2_RETURN = 6;
        const int WEEVIL_L2_MISSILES = 7;
        const int WEEVIL_L2_LEAVE = 8;
        const int WEEVIL_L2_ZOOM = 9;
        const int WEEVIL_L2_END = 10;

        const float BEAM_ON_TIME = 3000.0f;
        const float BEAM_OFF_TIME = 10000.0f;
        const float WEEVIL_L2_SPEED = 0.06f;

        const int WEEVIL2_STAGE2_HEALTH = 499;
        const int WEEVIL2_STAGE3_HEALTH = 1499;

        // digger
        const float DIGGER_VELX = 0.0f;
        const float DIGGER_VELY = 0.0f;

        const int DIGGER_START = 0;
        const int DIGGER_ENTRANCE = 1;
        const int DIGGER_FIRE = 2;
        const int DIGGER_LEAVE = 3;
        const int DIGGER_END = 4;

        // jeep boss1
        const float JEEPBOSS_VELX = 0.25f;
        const float JEEPBOSS_VELY = 0.0f;
        const float JEEPBOSS_ACCEL = 0.01f;

        const int JEEPBOSS_START = 0;
        const int JEEPBOSS_ENTRANCE = 1;
        const int JEEPBOSS_HOLD = 2;
        const int JEEPBOSS_FIRE = 3;
        const int JEEPBOSS_LEAVE = 4;
        const int JEEPBOSS_END = 5;

        // jeep
        const float JEEP_VELX = -0.0175f;
        const float JEEP_VELY = 0.0175f;
        const float JEEP_BULLET_VELX = 0.2f;
        const float JEEP_BULLET_SPREAD = 0.1f;

        // heliboss2 missiles
        const float HELIBOSSMISSILE_VELX = 0.0f;
        const float HELIBOSSMISSILE_VELY = 0.0f;
        const float HELIBOSSMISSILE_MAXVEL = 0.2f;

        // stuka
        const float STUKA_VELY = 0.025f;
        const float CURVE_START = 1000.0f;
        const float CURVE_END = 280.0f;
        /// <summary>
        /// Equals CURVE_START minus CURVE_END (1000 - 280), written as a literal.
        /// </summary>
        const float CURVE_RANGE = 720.0f;

        // mammoth baddies
        // sam
        const float SAM_VELX = -0.0175f;
        const float SAM_VELY = 0.0175f;
        const float SAM_BULLET_VELX = 0.2f;
        const float SAM_BULLET_SPREAD = 0.1f;

        // medal
        const float MEDAL_VELX = 0.0f;
        const float MEDAL_VELY = 0.04f;

        const float JEEPMISSILE_VELX = 0.0f;
        const float JEEPMISSILE_VELY = 0.0f;
        const float JEEPMISSILE_MAXVEL = 0.2f;

        // mud 
        const float MUD_VELX = -0.2f;
        const float MUD_VELY = 0.0f;
        const float MUD_MAXVEL = 0.3f;
        const float MUD_GRAVITY = 0.0015f;

        // jeepboss missiles
        const float JEEPBOSSMISSILE_VELX = 0.0f;
        const float JEEPBOSSMISSILE_VELY = 0.0f;
        const float JEEPBOSSMISSILE_MAXVEL = 0.4f;

        // sam missiles
        const float SAMMISSILE_VELX = 0.0f;
        const float SAMMISSILE_VELY = 0.0f;
        const float SAMMISSILE_MAXVEL = 0.4f;

        // manage missiles
        const int MISSILE_WAITING = 1;
        const int MISSILE_WARMUP = 2;
        const int MISSILE_LAUNCH = 4;

        const float BOMB_ACCEL = 0.001f;
        const float BOMB_REST = 0.0008f;
        const int BOMB_LIFTING = 1;
        const int BOMB_LIFTED = 2;

        public int m_Type;   // type of enemies to create

        public Texture2D m_Sprite;
        public int m_NumFrames;
        public int m_Frame;
        public Vector2 m_Origin;
        public int m_PlaySpeed;
        public int m_TriggerId;
        public Vector2 m_TriggerPos;
        public Vector2 m_Accel;
        public bool m_Active;

        public int m_FrameCnt;
        public bool m_bDying;


        public bool m_bDiving;
        public bool m_bDead;
        public int m_Status;

        public float m_InvulnerableTime;

        public int m_Layer;
        public float m_InvulnerableEnemyTime;

        public SoundEffectInstance m_EnemySound;

        public float m_ExitTimer;

        public float m_BulletTimer;
        public float m_NextFire;
        public int m_Spread;

        public bool m_bBulletDone;

        public float m_Roll;

        public MagEnemy[] m_MagEnemy;
        /// <summary>
        /// Static, so a single array is shared by every Enemy instance.
        /// </summary>
        public static int[] m_MissileSlots;

        public float m_SinMotion;

        private bool m_AllMissilesOut;

        private float m_TurnRate;

        /// <summary>
        /// Static matrices shared by all Enemy instances rather than held per enemy.
        /// </summary>
        static Matrix m_Transform1;
        static Matrix m_Transform2;
        static Matrix m_Transform3;

        public bool m_bHold1;
        public bool m_bHold2;

        private float m_DiveDir;


        /// ////////////////////////////////////////////////////////////////
        /// thelifrer
        ///

        public void StartTheli()
        {
            // Called once before UpdateTheli. It turns the model a quarter turn about Y and sets
            // the leftward drift. It picks a random sway phase in [-1.5, 1.5) so the sine in
            // UpdateTheliRotation does not always start at the same point.
            m_Rotation.Y = MathHelper.PiOver2;

            m_Velocity = new Vector2(THELI_VELX, 0.0f);
            m_Roll = (float)Program.m_App.m_Rand.NextDouble() * 3.0f - 1.5f;

            // 5999 is the base figure passed to ScaleBossHealth. The 4500 and 2500 thresholds in
            // UpdateTheli compare against m_Health as it stands after that call.
            m_Health = 5999;
            m_MaxHealth = 5999;

            ScaleBossHealth();

            // Y 7.0 lies inside the 0.9 to 10.0 band that TheliCheckDead allows. The linked half
            // goes 3.0 lower, at 4.0, the bottom of the laser band.
            m_Position.Y = 7.0f;

            m_LinkId = -1;
            m_NumBullets = 8;
            m_NumBursts = 0;
            m_NextBullet = 0.0f;
            m_RabFire = false;

            // Spawn point for the linked half is this enemy's screen X with 250 added to screen Y;
            // its world X and Y are overwritten a few lines on.
            Vector2 RabPos = Vector2.Zero;
            RabPos.X = m_ScreenPos.X;
            RabPos.Y = m_ScreenPos.Y + 250.0f;
            m_LinkId = Program.m_EnemyManager.Create((int)Trigger.OBJ.THELI2, -1, RabPos, -1, -1);

            // The linked half gets the same drift, a Z distance one less than it was created with,
            // this half's X and 3.0 less Y, and this enemy's id as its link, so each half can
            // reach the other.
            Program.m_EnemyManager.m_Enemy[m_LinkId].m_Velocity = new Vector2(THELI_VELX, 0.0f);
            Program.m_EnemyManager.m_Enemy[m_LinkId].m_ZDistance--;
            Program.m_EnemyManager.m_Enemy[m_LinkId].m_Position.Y = m_Position.Y - 3.0f;
            Program.m_EnemyManager.m_Enemy[m_LinkId].m_Position.X = m_Position.X;
            Program.m_EnemyManager.m_Enemy[m_LinkId].m_LinkId = m_Id;

            // THELI_START makes the first update start the music and the looped sound before the
            // entrance.
            m_Status = THELI_START;

        }

        public void UpdateTheli()
        {
            // Velocity is applied before the state machine, so a velocity set in a case takes
            // effect from the next update.
            m_Position.X += m_Velocity.X;
            m_Position.Y += m_Velocity.Y;

            // Total game time in ms, the clock for every timer in the states below.
            float time = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;


            if (!m_bDying)
            {
                switch (m_Status)
                {
                    case THELI_START:
                        // Runs once. The looped sound instance is kept in m_EnemySound so
                        // THELI_LEAVE can stop it.
                        MediaPlayer.Play(Program.m_App.m_MountainMusic);
                        m_EnemySound = Program.m_SoundManager.PlayLooped((int)SoundManager.SFX.HeliSound);

                        m_Status = THELI_ENTRANCE;

                        break;

                    case THELI_ENTRANCE:

                        // Both halves drift left until this half is under screen X 1050. Then both
                        // stop, the entrance conversation starts if it has not already ended, and
                        // charging begins in the same update.
                        if (m_ScreenPos.X < SCREEN_RIGHT)
                        {
                            m_Velocity.X = 0.0f;
                            Program.m_EnemyManager.m_Enemy[m_LinkId].m_Velocity.X = 0.0f;

                            if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L2_THeli_Enter])
                            {
                                Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L2_THeli_Enter);
                            }

                            if (m_Status == THELI_ENTRANCE)
                            {
                                m_Status = THELI_CHARGE_RAB;
                                m_SubStatus = THELI_START_CHARGE_OUT;
                            }
                        }

                        // While entering, the linked half is pinned each update to this half's X
                        // and 3.0 less Y, so the pair keeps its spacing.
                        if (Program.m_EnemyManager.m_Enemy[m_LinkId] != null)
                        {
                            Program.m_EnemyManager.m_Enemy[m_LinkId].m_Position.Y = m_Position.Y - 3.0f;
                            Program.m_EnemyManager.m_Enemy[m_LinkId].m_Position.X = m_Position.X;
                        }

                        break;

                    case THELI_CHARGE_RAB:

                        // In this state this half charges while the linked half stays still and
                        // shakes.
                        switch (m_SubStatus)
                        {
                            case THELI_START_CHARGE_OUT:
                                m_Velocity.X = -CHARGE_SPEED;
                                CreateChargeEmitter();
                                Program.m_SoundManager.Play((int)SoundManager.SFX.FlybySound);

                                // The shake amount is 0.25 and lasts 1000 ms.
                                SetShake(0.25f, 1000.0f);
                                m_SubStatus = THELI_CHARGING;

                                break;

                            case THELI_CHARGING:

                                // The charge ends once this half passes screen X 150 on its way
                                // left.
                                if (m_ScreenPos.X < SCREEN_LEFT)
                                {
                                    m_SubStatus = THELI_START_RETURN;
                                }

                                break;

                            // Return speed is set once here, and m_fShake restarts at 1 for the
                            // shake ramp.
                            case THELI_START_RETURN:
                                m_Velocity.X = CHARGE_RETURN;
                                m_fShake = 1;
                                m_SubStatus = THELI_RETURNING;

                                break;

                            case THELI_RETURNING:
                                // The linked half's shake grows by 0.002 per update of the return:
                                // after 50 updates it is 0.1. Each update calls SetShake again
                                // with a 100 ms duration.
                                m_fShake++;
                                Program.m_EnemyManager.m_Enemy[m_LinkId].SetShake(m_fShake * 0.002f, 100.0f);

                                if (m_ScreenPos.X >= SCREEN_RIGHT)
                                {
                                    m_Velocity.X = 0.0f;
                                    m_fShake = 0;

                                    // Health is tested only here, at the end of a return by this
                                    // half. Above 4500 the roles swap and the linked half charges
                                    // next. Below it, firing starts no earlier than 3000 ms later,
                                    // and the halves separate at 0.07 per update, this half with
                                    // rising Y and the linked half with falling Y.
                                    if (m_Health < 4500)
                                    {
                                        m_Status = THELI_FIRE;

                                        // start firing
                                        m_NextFire = time + 3000.0f;
                                        m_Velocity.Y = 0.07f;
                                        Program.m_EnemyManager.m_Enemy[m_LinkId].m_Velocity.Y = -0.07f;
                                    }
                                    else
                                    {
                                        m_Status = THELI_CHARGE_RYAN;
                                        m_SubStatus = THELI_START_CHARGE_OUT;

                                    }

                                }


                                break;


                        }

                        break;


                    case THELI_CHARGE_RYAN:

                        // Mirror of THELI_CHARGE_RAB with the halves swapped: the linked half
                        // charges and this half shakes. It never tests health and always hands
                        // back to THELI_CHARGE_RAB.
                        switch (m_SubStatus)
                        {
                            case THELI_START_CHARGE_OUT:
                                Program.m_EnemyManager.m_Enemy[m_LinkId].m_Velocity.X = -CHARGE_SPEED;
                                Program.m_EnemyManager.m_Enemy[m_LinkId].CreateChargeEmitter();
                                Program.m_SoundManager.Play((int)SoundManager.SFX.FlybySound);

                                Program.m_EnemyManager.m_Enemy[m_LinkId].SetShake(0.25f, 1000.0f);
                                m_SubStatus = THELI_CHARGING;

                                break;

                            case THELI_CHARGING:

                                if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_ScreenPos.X < SCREEN_LEFT)
                                {
                                    m_SubStatus = THELI_START_RETURN;
                                }

                                break;

                            case THELI_START_RETURN:
                                Program.m_EnemyManager.m_Enemy[m_LinkId].m_Velocity.X = CHARGE_RETURN;
                                m_fShake = 1;
                                m_SubStatus = THELI_RETURNING;

                                break;

                            case THELI_RETURNING:
                                m_fShake++;
                                SetShake(m_fShake * 0.002f, 100.0f);

                                if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_ScreenPos.X >= SCREEN_RIGHT)
                                {
                                    Program.m_EnemyManager.m_Enemy[m_LinkId].m_Velocity.X = 0.0f;
                                    m_fShake = 0;
                                    m_Status = THELI_CHARGE_RAB;
                                    m_SubStatus = THELI_START_CHARGE_OUT;
                                }

                                break;

                        }
                        break;


                    case THELI_FIRE:
                        // Returns rather than breaks, so the rotation update and the death check
                        // are skipped until Conv_L2_THeli_Fire has ended.
                        if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L2_THeli_Fire])
                        {
                            Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L2_THeli_Fire);
                            return;
                        }

                        // Each half keeps its own vertical direction and flips it only when
                        // outside the 4.0 to 8.5 band, so the 0.07 speeds set on entry are
                        // replaced by 0.04 at the first edge.
                        if (m_Position.Y > THELI_LASER_TOP)
                        {
                            m_Velocity.Y = -VERT_MOVE_SPEED;
                        }
                        if (m_Position.Y < THELI_LASER_BOTTOM)
                        {
                            m_Velocity.Y = VERT_MOVE_SPEED;
                        }

                        if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_Position.Y > THELI_LASER_TOP)
                        {
                            Program.m_EnemyManager.m_Enemy[m_LinkId].m_Velocity.Y = -VERT_MOVE_SPEED;
                        }
                        if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_Position.Y < THELI_LASER_BOTTOM)
                        {
                            Program.m_EnemyManager.m_Enemy[m_LinkId].m_Velocity.Y = VERT_MOVE_SPEED;
                        }

                        // Every 3000 ms a new burst of 8 lasers starts, 100 ms
                        // apart, and the source swaps between the two halves.
                        if (m_NextFire < time)
                        {
                            m_NumBullets = 8;
                            m_NextBullet = time + 100.0f;
                            m_NumBursts++;
                            m_NextFire = time + 3000.0f;
                            m_RabFire = !m_RabFire;
                        }

                        // A laser fires only while the burst has bullets left and its 100 ms gap
                        // has passed. The first goes 100 ms after the burst starts and the eighth
                        // about 800 ms in.
                        if ((m_NumBullets > 0) && (m_NextBullet < time))
                        {
                            m_NumBullets--;

                            Vector2 bpos;
                            Vector2 bvel = new Vector2((-LASER_SPEED), 0.0f);

                            // When m_RabFire is set, the laser starts 100 left of this half's
                            // screen point with 50 added to screen Y and is created with the
                            // THELI2 type. Otherwise it starts at the same offset from the linked
                            // half with the THELI type.
                            if (m_RabFire)
                            {
                                bpos = new Vector2(m_ScreenPos.X - 100, m_ScreenPos.Y + 50);
                                Program.m_BulletManager.Create((int)Trigger.OBJ.THELI2, Program.m_App.m_LaserTexture, bpos, bvel, -1);
                            }
                            else
                            {
                                bpos = new Vector2(Program.m_EnemyManager.m_Enemy[m_LinkId].m_ScreenPos.X - 100, Program.m_EnemyManager.m_Enemy[m_LinkId].m_ScreenPos.Y + 50);
                                Program.m_BulletManager.Create((int)Trigger.OBJ.THELI, Program.m_App.m_LaserTexture, bpos, bvel, -1);
                            }

                            m_NextBullet = time + 100.0f;
                            // The zap effect and the laser sound are placed at the same point as
                            // the laser.
                            Program.m_BulletManager.CreateZapEmitter(bpos);
                            Program.m_SoundManager.Play((int)SoundManager.SFX.LaserSound);
                        }

                        // Checked on every update of firing, so dropping under 2500 ends the
                        // lasers at once, even mid-burst.
                        if (m_Health < 2500)
                        {
                            m_Status = THELI_FIRE_ENDING;
                        }

                        break;

                    case THELI_FIRE_ENDING:
                        // moved counts the halves that have reached their parking Y. It reaches 2
                        // only when this half is at 7.0 or more and the linked half is at 4.0 or
                        // less.
                        int moved = 0;

                        if (m_Position.Y < THELI_LASER_BOTTOM + 3.0f)
                        {
                            m_Velocity.Y = 0.025f;
                        }
                        else
                        {
                            m_Velocity.Y = 0.0f;
                            moved++;
                        }

                        if (Program.m_EnemyManager.m_Enemy[m_LinkId].m_Position.Y > 4.0f)
                        {
                            Program.m_EnemyManager.m_Enemy[m_LinkId].m_Velocity.Y = -0.025f;
                        }
                        else
                        {
                            Program.m_EnemyManager.m_Enemy[m_LinkId].m_Velocity.Y = 0.0f;
                            moved++;
                        }

                        if (moved > 1)
                        {
                            // StartConversation is called each frame until
                            // Conv_L2_THeli_Deploy_Ice_Cream has ended; only after that are the
                            // catapults made.
                            if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L2_THeli_Deploy_Ice_Cream])
                            {
                                Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L2_THeli_Deploy_Ice_Cream);
                            }
                            else
                            {
                                // Both catapults are created with a zero spawn point, then placed
                                // at each half's current position and Z distance. Catapult 1's
                                // roll starts at a quarter pi, so its first swing covers only the
                                // last three quarters of the 0 to pi range, and its timer
                                // m_NextFire is set 3000 ms ahead.
                                m_Status = THELI_FLING;
                                m_Catapult1Id = Program.m_EnemyManager.Create((int)Trigger.OBJ.CATAPULT, -1, Vector2.Zero, -1, -1);
                                Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_Position = m_Position;
                                Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_ZDistance = m_ZDistance;
                                m_NextFire = time + 3000.0f;

                                m_Catapult2Id = Program.m_EnemyManager.Create((int)Trigger.OBJ.CATAPULT, -1, Vector2.Zero, -1, -1);
                                Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_Position = Program.m_EnemyManager.m_Enemy[m_LinkId].m_Position;
                                Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_ZDistance = Program.m_EnemyManager.m_Enemy[m_LinkId].m_ZDistance;

                                Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_Roll = MathHelper.PiOver4;
                                CreateShieldStarEmitter();
                                Program.m_SoundManager.Play((int)SoundManager.SFX.TankSound);
                            }
                        }

                        break;

                    // m_NextFire and m_NextBullet are reused here as
                    // swing timers for catapult 1 and 2.
                    case THELI_FLING:


                        // Uses break, not return, so rotation and the death check still run while
                        // this conversation plays.
                        if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L2_THeli_Ice_Cream])
                        {
                            Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L2_THeli_Ice_Cream);
                            break;
                        }

                        // While catapult 1's timer is in the future, its pitch follows sin(roll)
                        // as the roll grows by 0.1 per update. Past pi, the roll and the timer
                        // reset to 0, which ends the swing. From 0 to pi takes 32 updates, from a
                        // quarter pi 24.
                        if (m_NextFire > time)
                        {
                            float rot = (float)Math.Sin(Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_Roll);
                            Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_Roll += 0.1f;

                            if (Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_Roll > MathHelper.Pi)
                            {
                                Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_Roll = 0.0f;
                                m_NextFire = 0.0f;
                            }

                            Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_Rotation.X = rot;

                        }

                        // Same swing for catapult 2, timed by m_NextBullet.
                        if (m_NextBullet > time)
                        {
                            float rot = (float)Math.Sin(Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_Roll);
                            Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_Roll += 0.1f;

                            if (Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_Roll > MathHelper.Pi)
                            {
                                Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_Roll = 0.0f;
                                m_NextBullet = 0.0f;
                            }

                            Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_Rotation.X = rot;

                        }

                        // Spawn point built by adding m_LevelPos to a screen X and 100 to a screen
                        // Y.
                        Vector2 pos = new Vector2(Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_ScreenPos.X + Program.m_App.m_LevelPos,
                            Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_ScreenPos.Y + 100.0f);

                        // A new ice-cream enemy is made when none exists yet or the stored one has
                        // been deleted (its m_Id is -1). Its catapult's timer is then set 1000 ms
                        // ahead, which starts a swing on the next update.
                        if ((m_Ice1Id == -1) ||
                            ((m_Ice1Id != -1) && (Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_Id == -1)))
                        {
                            m_Ice1Id = Program.m_EnemyManager.Create((int)Trigger.OBJ.ICECREAM, -1, pos, -1, -1);
                            Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_ZDistance = m_ZDistance;
                            m_NextFire = time + 1000.0f;
                        }

                        pos = new Vector2(Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_ScreenPos.X + Program.m_App.m_LevelPos,
                            Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_ScreenPos.Y + 100.0f);

                        if ((m_Ice2Id == -1) ||
                            ((m_Ice2Id != -1) && (Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_Id == -1)))
                        {
                            m_Ice2Id = Program.m_EnemyManager.Create((int)Trigger.OBJ.ICECREAM, -1, pos, -1, -1);
                            Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_ZDistance = m_ZDistance;
                            m_NextBullet = time + 1000.0f;
                        }

                        // Cup offset in the catapult's frame: 1.5 along Y and -0.1 in Z. With all
                        // angles 0, the ice sits 1.5 above the catapult in Y at its Z distance
                        // minus 0.1. With yaw and roll at 0 and a pitch of 1 rad, the peak of
                        // sin(roll), the offset becomes about (0, 0.89, 1.21).
                        Vector3 offset = new Vector3(0.0f, 1.5f, -0.1f);

                        // The ice is pinned to the cup and given this half's rotation only while
                        // the swing timer runs. Once the timer lapses, it is no longer positioned
                        // here.
                        if (m_Ice1Id != -1)
                        {
                            if (m_NextFire > time)
                            {
                                Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_Rotation = m_Rotation;

                                 Vector3 rot = Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_Rotation;
                                Matrix matRot = Matrix.CreateFromYawPitchRoll(rot.Y, rot.X, rot.Z);
                                Vector3 rotated = Vector3.Transform(offset, matRot);

                                Vector2 p = Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_Position
                                    + new Vector2(rotated.X, rotated.Y);

                                Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_Position = p;
                                Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_ZDistance =
                                    Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_ZDistance + rotated.Z;
                            }
                        }



                        if (m_Ice2Id != -1)
                        {
                            if (m_NextBullet > time)
                            {
                                Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_Rotation = m_Rotation;
                                Vector3 rot = Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_Rotation;
                                Matrix matRot = Matrix.CreateFromYawPitchRoll(rot.Y, rot.X, rot.Z);
                                Vector3 rotated = Vector3.Transform(offset, matRot);

                                Vector2 p = Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_Position
                                    + new Vector2(rotated.X, rotated.Y);

                                Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_Position = p;
                                Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_ZDistance =
                                    Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_ZDistance + rotated.Z; 
                            }
                        }

                        // Health below 0 is acted on only in this state. Any live ice is deleted
                        // and the boss moves to THELI_LEAVE, which deletes the catapults.
                        if (m_Health < 0)
                        {
                            if ((m_Ice1Id != -1) && (Program.m_EnemyManager.m_Enemy[m_Ice1Id].m_Id != -1))
                            {
                                Program.m_EnemyManager.Delete(m_Ice1Id);
                            }

                            if ((m_Ice2Id != -1) && (Program.m_EnemyManager.m_Enemy[m_Ice2Id].m_Id != -1))
                            {
                                Program.m_EnemyManager.Delete(m_Ice2Id);
                            }

                            m_Status = THELI_LEAVE;
                        }



                        break;

                    case THELI_LEAVE:
                        if (!Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L2_THeli_End])
                        {
                            Program.m_SpeechManager.StartConversation((int)SpeechManager.ConvName.Conv_L2_THeli_End);
                            // The explosions, score and deletion below wait for Conv_L2_THeli_End to
                            // end; the check at the bottom is then always true.
                            return;
                        }

                        // Runs on the first update after Conv_L2_THeli_End has ended. It stops the
                        // looped sound and explodes both halves, then scores 75000, ends the
                        // level, and deletes both halves and both catapults in the same pass.
                        m_EnemySound.Stop();
                        CreateKABoomExplosion(Vector2.Zero);
                        CreateLargeExplosionBranches();
                        Program.m_SoundManager.Play((int)SoundManager.SFX.ExplodeSound);

                        Program.m_EnemyManager.m_Enemy[m_LinkId].CreateKABoomExplosion(Vector2.Zero);
                        Program.m_EnemyManager.m_Enemy[m_LinkId].CreateLargeExplosionBranches();
                        Program.m_App.m_Bloom.StartCaughtFlyEffect();

                        if (Program.m_SpeechManager.m_ConvEnded[(int)SpeechManager.ConvName.Conv_L2_THeli_End])
                        {
                            Program.m_PlayerManager.AddScore(75000);
                            Program.m_App.SetLevelEnd();
                            Program.m_EnemyManager.Delete(m_Id);
                            Program.m_EnemyManager.Delete(m_LinkId);
                            Program.m_EnemyManager.Delete(m_Catapult1Id);
                            Program.m_EnemyManager.Delete(m_Catapult2Id);

                        }

                        break;
                }
            }

            // These run on every update, including while dying, unless an earlier return skipped
            // them.
            UpdateTheliRotation();
            TheliCheckDead();
        }

        private void UpdateTheliRotation()
        {
            // y is the height above 0.9, the lower limit in TheliCheckDead. t caps it at 1, so the
            // sway shrinks near that limit: at Y 1.4, t is 0.5 and the peak tilt is 0.15 instead
            // of 0.3.
            float y = m_Position.Y - 0.9f;

            if (!m_bDying)
            {
                float t = Math.Min(1.0f, y);
                float p = (float)Math.Sin(m_Roll) * 0.3f * (t); // amplitude rues based on proximity to ground

                // Advancing 0.08335 per update gives one full sway cycle in about 75 updates (2π /
                // 0.08335 ≈ 75.4).
                m_Roll += 0.08335f;

                m_Rotation.Z = p;
            }
            else
            {
                // While dying, the sway stops and the Z rotation spins by m_fDeathRotation per
                // update.
                m_Rotation.Z += m_fDeathRotation;
            }

            // keep rabs in sink with theli
            
            if (m_Catapult1Id != -1)
            {
                // Catapult 1 takes this half's Z rotation and catapult 2 the linked half's, so
                // each tilts with the half it sits on.
                Program.m_EnemyManager.m_Enemy[m_Catapult1Id].m_Rotation.Z = m_Rotation.Z;
            }

            if (m_Catapult2Id != -1)
            {
                Program.m_EnemyManager.m_Enemy[m_Catapult2Id].m_Rotation.Z = Program.m_EnemyManager.m_Enemy[m_LinkId].m_Rotation.Z;
            }

            // Pitch eases toward zero by 5% per update. While dying, a vertical speed over 0.02
            // adds to it, and the result is clamped to ±0.47 rad.
            m_Rotation.X *= 0.95f;

            if (m_bDying)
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

        private bool TheliTakeDamage(int damage, int ownerId)
        {
            // Both halves share one health value: the hit is taken from this half's health and the
            // result is copied to the linked half. Both then flash for NumFlashFrames.
            m_Health -= damage;
            Program.m_EnemyManager.m_Enemy[m_LinkId].m_Health = m_Health;

            m_FlashModel = NumFlashFrames;
            Program.m_EnemyManager.m_Enemy[m_LinkId].m_FlashModel = NumFlashFrames;

            // An ownerId of -1 means no player is credited. Otherwise that player gains 100 times
            // the difficulty multiplier per hit, but only while its slot's m_Id is not -1.
            if (ownerId != -1)
            {
                if (Program.m_PlayerManager.m_Player[ownerId].m_Id != -1)
                {
                    Program.m_PlayerManager.m_Player[ownerId].m_ScoreTally += 100 * Program.m_App.DifficultyScoreMultiplier();
                }
            }

            // Every hit is reported as taken.
            return true;
        }

        private void TheliCheckDead()
        {
            // Leaving the 0.9 to 10.0 Y band marks the boss dying and dead. It starts a small
            // explosion, three branches at the same offset, a crash emitter and a large explosion
            // sound.
            if ((m_Position.Y < 0.9f) || (m_Position.Y > 10.0f))
            {
                m_bDying = true;
                CreateSmallExplosion(new Vector2(-30.0f, 0.0f));

                CreateSmallExplosionBranch(new Vector2(-30.0f, -70.0f));
                CreateSmallExplosionBranch(new Vector2(-30.0f, -70.0f));
                CreateSmallExplosionBranch(new Vector2(-30.0f, -70.0f));
                CreateCrashEmitter();
                Program.m_SoundManager.Play((int)SoundManager.SFX.LargeExplosionSound);

                m_bDead = true;
            }
        }
        /// <summary>
        /// Moves, tilts and death-checks first, then fires. Firing needs a blimp that is not dying,
        /// an elapsed timer, and a screen X strictly between 400 and 1250.
        /// </summary>
        public void UpdateBlimp3()
        {
            m_Position.X += m_Velocity.X;
            m_Position.Y += m_Velocity.Y;

            UpdateBlimpRotation();

            BlimpCheckDead();

            float time = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;

            if (!m_bDying && (m_NextFire < time) && (m_ScreenPos.X < 1250.0f) && (m_ScreenPos.X > 400.0f))
            {
                Vector2 bpos;
                Vector2 bvel;

                // Bullets start 100 left of the blimp's screen point with 100 added to screen Y.
                bpos = new Vector2(m_ScreenPos.X - 100, m_ScreenPos.Y + 100);
                bvel = new Vector2(-0.2f, 0.0f);

                Program.m_BulletManager.Create((int)Trigger.OBJ.BLIMP3, Program.m_App.m_Bullet2Texture, bpos, bvel, -1);

                // Three bullets at -0.2 X with Y speeds of 0, -0.1 and 0.1 make the three-way
                // spread.
                bvel = new Vector2(-0.2f, -0.1f);

                Program.m_BulletManager.Create((int)Trigger.OBJ.BLIMP3, Program.m_App.m_Bullet2Texture, bpos, bvel, -1);

                bvel = new Vector2(-0.2f, 0.1f);

                Program.m_BulletManager.Create((int)Trigger.OBJ.BLIMP3, Program.m_App.m_Bullet2Texture, bpos, bvel, -1);

                // One volley per 1000 ms. The fire effect sits a further 50 left and 60 lower in
                // screen Y than the bullet point, which is 150 left and 160 lower than the blimp's
                // screen point.
                m_NextFire = time + 1000.0f;
                CreateBlimpFireEmitter(bpos + new Vector2(-50.0f, 60.0f));
                Program.m_SoundManager.Play((int)SoundManager.SFX.BulletSound);

            }
        }

    }

}
