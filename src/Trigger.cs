/*
 * Represents one object placement in a level and turns it into live game objects when activated.
 * Load parses a text line into type, position, flags and link ids, and Save writes the same six
 * fields back. Activate relies on those values, since it reads m_Type and m_Position. It switches
 * on the type and either calls Program.m_EnemyManager.Create for one object or a formation whose
 * followers point at the first-created leader (taking group ids from Program.m_GroupManager), or
 * calls SetLevelEnd. State moves from SUSPENDED to ACTIVE and, for every type that has a case, on
 * to COMPLETED, while OffScreen compares the position with the camera rectangle from
 * Program.m_CameraManager and Program.m_App.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace AppNamespace
{
    public class Trigger
    {
        /// <summary>
        /// The constructor sets SUSPENDED, Activate sets ACTIVE at its start, and every handled
        /// case then sets COMPLETED; a type with no case stays ACTIVE.
        /// </summary>
        public enum TRIGGER_STATE:int
        {
            SUSPENDED=0,
            ACTIVE,
            COMPLETED,
        };
        /// <summary>
        /// Bit masks combined into m_Flags with |; each uses its own bit (1, 2, 4, 8), so any mix
        /// fits in one int and is stored by Save and Load as that int.
        /// </summary>
        public const int FLAG_ONCE = (1 << 0);
        public const int FLAG_OFFSCREEN = (1 << 1);
        public const int FLAG_RENDER = (1 << 2);
        public const int FLAG_UPDATE = (1 << 3);

        /// <summary>
        /// Save writes and Load reads each member's integer value as m_Type, and Activate compares
        /// m_Type against these casts, so inserting or reordering members before END shifts the
        /// meaning of stored level lines. Members up to WEEVILBEAM count up from HOUSE1 = 0 in
        /// listed order.
        /// </summary>
        public enum OBJ : int
        {
            HOUSE1=0,
            SHARK,
            TREES1,
            HOUSE2,
            BLIMP,
            TOWER,
            RUNWAY,
            TANK_LEFT,
            TANK_RIGHT,
            PICKUP_HAMMER,
            DRWEEVIL,
            WMISSILE,
            PICKUP_PTS2000,
            PICKUP_PTS5000,
            PICKUP_PTS9000,
            SHARK2,
            TREES2,
            THELI,
            THELI2,
            HOMER,
            PICKUP_SLOWMO,
            MISSILE_BASE,
            BASE_MISSILE,
            BOMB,
            BOMB_HOLDER,
            LANDING,
            LEVEL_END,
            PINE1,
            HOUSE3,
            PICKUP_MAGNET,
            STOP_SCROLLING,
            DIGGER,
            MUDBOMB,
            MUDBOMB_ENV,
            HOUSE1B,
            HOUSE2B,
            HOUSE3B,
            OFFICE1,
            OFFICE1B,
            OFFICE5,
            OFFICE5B,
            ELM2,
            OFFICE3,
            OFFICE3B,
            EUPH1,
            STUKA,
            TOWER2,
            RUNWAY2,
            TREES3,
            PICKUP_CLOUD,
            HOUSE5,
            HOUSE5B,
            PICKUP_BAT,
            SKYSCRAPER1,
            SKYSCRAPER1B,
            BLIMP2,
            PINBALL,
            PBALL,
            PICKUP_PINBALL,
            SKYSCRAPER2,
            SKYSCRAPER2B,
            PICKUP_MEDAL,
            SHARK3,
            JEEPBOSS,
            JEEPBOSS_MISSILE,
            JEEP,
            JEEP_MISSILE,
            STUKA2,
            OFFICE2,
            OFFICE2B,
            SKYSCRAPER3,
            SKYSCRAPER3B,
            SKYSCRAPER4,
            SKYSCRAPER4B,
            WALL2,
            FENCE,
            HELIBOSS,
            HBMISSILE,
            HBIGMISSILE,
            SKYSCRAPER5,
            SKYSCRAPER5B,
            OFFICE4,
            OFFICE4B,
            BLIMP3,
            STUKA3,
            DRWEEVIL2,
            WEEVILGENERATOR,
            WMISSILE2,
            WEEVILSHIELD,
            HAMMER,
            CATAPULT,
            ICECREAM,
            MAGNET,
            BAT,
            WEEVILBEAM,
            // Names with no object in this game: values past END, so they match no real type.
            CANDLE = END + 1,
            POPCORN = END + 2,
            MUSHROOM = END + 3,
            SNAIL = END + 4,
            DICE = END + 5,
            CUPCAKE = END + 6,
            FSTAR = END + 7,
            FAPTH = END + 8,
            LAMP = END + 9,
            BREAD = END + 10,
            CARROT = END + 11,
            DOOR = END + 12,
            /// <summary>
            /// END + 23 is the largest value in the enum even though it is listed among the END +
            /// 12 and END + 13 entries; an explicit value, not list position, sets it.
            /// </summary>
            SAMPOD = END + 23,
            TENNIS_RACKET = END + 13,
            VIVRE_L2_COIN = END + 14,
            BIKE_BOSS = END + 15,
            FLUTTER_BULLET = END + 16,
            DOGFIGHT_MISSILE = END + 17,
            BIT_GHOST = END + 18,
            BUBBLE0 = END + 19,
            BITCOIN_BIG = END + 20,
            BITCOIN_SMALL = END + 21,
            BITCOIN_MED = END + 22,
            /// <summary>
            /// END is one past WEEVILBEAM, so every member defined from END is greater than all the
            /// listed object types; C# allows the earlier members to refer to END before it is
            /// declared.
            /// </summary>
            END = WEEVILBEAM + 1
        };

        /// <summary>
        /// Passed unchanged as the second argument of every Create call in Activate; it starts at
        /// -1 and nothing in this class assigns it.
        /// </summary>
        public int m_Id;
        /// <summary>
        /// Holds an OBJ value as an int and selects the case in Activate; it stays -1 until Load
        /// reads a line that has fields.
        /// </summary>
        public int m_Type;
        public Actor m_LinkActor;

        public TRIGGER_STATE m_State;
        public int m_Flags;
        public Vector2 m_Position;
        /// <summary>
        /// Written and read as the last two fields of a Save line; both stay -1 when Load gets a
        /// line with only three fields.
        /// </summary>
        public int m_LinkPrimId;
        public int m_LinkNodeId;

        public bool m_bDistanceTrigger;

        /// <summary>
        /// Gives every field a sentinel, so a Trigger whose Load hit a blank line still reads as
        /// type -1, no links and SUSPENDED.
        /// </summary>
        public Trigger()
        {
            m_Id = -1;
            m_Type = -1;
            m_LinkActor = null;
            m_State = TRIGGER_STATE.SUSPENDED;
            m_Flags = 0;
            m_Position = Vector2.Zero;
            m_LinkPrimId=-1;
            m_LinkNodeId=-1;

            m_bDistanceTrigger = true;
        }
        /// <summary>
        /// Each case calls Create(type, trigger id, position, group id, leader id), which returns
        /// the new enemy's index or -1. Ungrouped spawns pass -1 for both group and leader.
        /// Formations first take a free group id, create the leader with leader -1, and pass the
        /// leader's returned index to each follower.
        /// </summary>
        public void Activate()
        {
            // Set first so the default branch, which spawns nothing, leaves the trigger ACTIVE;
            // every handled case overwrites it with COMPLETED.
            m_State = TRIGGER_STATE.ACTIVE;

            // Shared by all cases; only the grouped cases assign it from FindFree, and the others
            // pass -1 directly.
            int groupId = 0;
            switch (m_Type)
            {
                case (int)OBJ.SHARK:
                    {
                    // Three-shark wedge: the leader sits at m_Position and the two followers sit
                    // 130 ahead and 80 to either side in Y. For a trigger at (2000, 300) this
                    // gives (2000, 300), (2130, 220) and (2130, 380).
                    groupId = Program.m_GroupManager.FindFree();
                    int leaderId = Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, groupId, -1);

                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position + new Vector2(130f, -80f), groupId, leaderId);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position + new Vector2(130f, 80f), groupId, leaderId);

                    m_State =TRIGGER_STATE.COMPLETED;
                    }
                    break;
                case (int)OBJ.SHARK2:
                    {
                    // Five in a row along X, leader first, at offsets 0, 130, 260, 390 and 520.
                    groupId = Program.m_GroupManager.FindFree();
                    int leaderId=Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, groupId, -1);

                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position+new Vector2(130f,0f), groupId, leaderId);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position+new Vector2(260f,0f), groupId, leaderId);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position+new Vector2(390f,0f), groupId, leaderId);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position+new Vector2(520f,0f),groupId, leaderId);

                    m_State = TRIGGER_STATE.COMPLETED;
                    }
                    break;
                case (int)OBJ.BLIMP:
                case (int)OBJ.BLIMP2:
                case (int)OBJ.BLIMP3:
                    #region
                    groupId = Program.m_GroupManager.FindFree();
                    int actorId=Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, groupId, -1);
                    // The index is checked against -1 before it is used on m_Enemy, because Create
                    // can return -1 instead of an enemy.
                    if (actorId !=-1)
                    {
                        Program.m_EnemyManager.m_Enemy[actorId].m_ZDistance = -13f;
                    }
                    m_State = TRIGGER_STATE.COMPLETED;
                    #endregion
                    break;
                case (int)OBJ.TANK_LEFT:
                case (int)OBJ.MISSILE_BASE:
                case (int)OBJ.JEEP:
                case (int)OBJ.STUKA2:
                    {
                    // A single enemy, yet it still takes its own group id the same way the
                    // formation types do.
                    groupId = Program.m_GroupManager.FindFree();
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, groupId, -1);
                    m_State = TRIGGER_STATE.COMPLETED;
                    }
                    break;
                case (int)OBJ.DRWEEVIL:
                case (int)OBJ.THELI:
                case (int)OBJ.THELI2:
                case (int)OBJ.BOMB:
                case (int)OBJ.DIGGER:
                case (int)OBJ.JEEPBOSS:
                case (int)OBJ.JEEPBOSS_MISSILE:
                case (int)OBJ.HELIBOSS:
                case (int)OBJ.DRWEEVIL2:
                    // Single enemies created with group and leader both -1 and no changes after
                    // creation.
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, -1, -1);
                    m_State = TRIGGER_STATE.COMPLETED;
                    break;
                case (int)OBJ.TOWER:
                case (int)OBJ.TOWER2:
                    // Towers are only spawned left of X = 5000; at 5000 or beyond nothing is
                    // created, yet the trigger still moves to COMPLETED.
                    if (m_Position.X < 5000f)
                    {
                        int enemyId=Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, -1, -1);
                        if (enemyId != -1)
                        {
                            // NextDouble returns a value in [0, 1), so the Y rotation falls in
                            // [-0.5, 0.5); a draw of 0.8 gives 0.3.
                            Program.m_EnemyManager.m_Enemy[enemyId].m_Rotation.Y=(((float)Program.m_App.m_Rand.NextDouble()) - 0.5f);
                            Program.m_EnemyManager.m_Enemy[enemyId].m_ZDistance = -13f;
                        }
                    }
                    m_State = TRIGGER_STATE.COMPLETED;
                    break;
                case (int)OBJ.HOUSE1:
                case (int)OBJ.HOUSE2:
                case (int)OBJ.HOUSE3:
                case (int)OBJ.HOUSE1B:
                case (int)OBJ.HOUSE2B:
                case (int)OBJ.HOUSE3B:
                case (int)OBJ.HOUSE5:
                case (int)OBJ.HOUSE5B:
                case (int)OBJ.OFFICE1:
                case (int)OBJ.OFFICE1B:
                case (int)OBJ.OFFICE2:
                case (int)OBJ.OFFICE2B:
                case (int)OBJ.OFFICE3:
                case (int)OBJ.OFFICE3B:
                case (int)OBJ.OFFICE4:
                case (int)OBJ.OFFICE4B:
                case (int)OBJ.OFFICE5:
                case (int)OBJ.OFFICE5B:
                case (int)OBJ.SKYSCRAPER1:
                case (int)OBJ.SKYSCRAPER2:
                case (int)OBJ.SKYSCRAPER3:
                case (int)OBJ.SKYSCRAPER4:
                case (int)OBJ.SKYSCRAPER5:
                case (int)OBJ.SKYSCRAPER1B:
                case (int)OBJ.SKYSCRAPER2B:
                case (int)OBJ.SKYSCRAPER3B:
                case (int)OBJ.SKYSCRAPER4B:
                case (int)OBJ.SKYSCRAPER5B:
                    {
                    // Buildings get the same random Y rotation as towers, but a Z distance of
                    // -10.5 instead of -13.
                    int enemyId=Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, -1, -1);
                    if (enemyId != -1)
                    {
                        Program.m_EnemyManager.m_Enemy[enemyId].m_Rotation.Y=(((float)Program.m_App.m_Rand.NextDouble()) - 0.5f);
                        Program.m_EnemyManager.m_Enemy[enemyId].m_ZDistance = -10.5f;
                    }
                    m_State = TRIGGER_STATE.COMPLETED;
                    }
                    break;
                case (int)OBJ.TREES1:
                case (int)OBJ.RUNWAY:
                case (int)OBJ.PICKUP_HAMMER:
                case (int)OBJ.WMISSILE:
                case (int)OBJ.PICKUP_PTS2000:
                case (int)OBJ.PICKUP_PTS5000:
                case (int)OBJ.PICKUP_PTS9000:
                case (int)OBJ.TREES2:
                case (int)OBJ.PICKUP_MAGNET:
                case (int)OBJ.ELM2:
                case (int)OBJ.EUPH1:
                case (int)OBJ.RUNWAY2:
                case (int)OBJ.TREES3:
                case (int)OBJ.PICKUP_CLOUD:
                case (int)OBJ.PICKUP_BAT:
                case (int)OBJ.PICKUP_PINBALL:
                case (int)OBJ.WEEVILGENERATOR:
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, -1, -1);
                    m_State = TRIGGER_STATE.COMPLETED;
                    break;
                case (int)OBJ.PINE1:
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, -1, -1);
                    m_State = TRIGGER_STATE.COMPLETED;
                    break;
                case (int)OBJ.LANDING:
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, -1, -1);
                    // Also places a TOWER 600 to the right by calling Create directly, so the X <
                    // 5000 limit of the TOWER case does not apply to it. A landing at (7000, 400)
                    // puts its tower at (7600, 400).
                    Program.m_EnemyManager.Create((int)AppNamespace.Trigger.OBJ.TOWER, m_Id, m_Position + new Vector2(600f, 0f), -1, -1);
                    m_State = TRIGGER_STATE.COMPLETED;
                    break;
                case (int)OBJ.PICKUP_MEDAL:
                    // Creates a PICKUP_PTS5000 object rather than m_Type, so a medal placement
                    // spawns that points pickup.
                    Program.m_EnemyManager.Create((int)AppNamespace.Trigger.OBJ.PICKUP_PTS5000, m_Id, m_Position, -1, -1);
                    m_State = TRIGGER_STATE.COMPLETED;
                    break;
                case (int)OBJ.LEVEL_END:
                    // Spawns nothing; it only signals the app that the level end has been reached.
                    Program.m_App.SetLevelEnd();
                    m_State = TRIGGER_STATE.COMPLETED;
                    break;
                case (int)OBJ.STUKA:
                    {
                    int enemyId;
                    groupId = Program.m_GroupManager.FindFree();
                    // Same five-in-a-row layout as SHARK2, with the leader's index kept in enemyId
                    // for the followers.
                    enemyId = Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, groupId, -1);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position+new Vector2(130f,0f), groupId, enemyId);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position+new Vector2(260f,0f), groupId, enemyId);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position + new Vector2(390f, 0f), groupId, enemyId);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position + new Vector2(520f, 0f), groupId, enemyId);
                    m_State = TRIGGER_STATE.COMPLETED;
                    }
                    break;
                case (int)OBJ.SHARK3:
                    {
                    int enemyId;
                    groupId = Program.m_GroupManager.FindFree();
                    // The same layout as STUKA and SHARK2; only the type passed to Create differs.
                    enemyId = Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, groupId, -1);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position+new Vector2(130f,0f), groupId, enemyId);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position+new Vector2(260f,0f), groupId, enemyId);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position + new Vector2(390f, 0f), groupId, enemyId);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position + new Vector2(520f, 0f), groupId, enemyId);
                    m_State = TRIGGER_STATE.COMPLETED;
                    }
                    break;
                case (int)OBJ.STUKA3:
                    {
                    int enemyId;
                    groupId = Program.m_GroupManager.FindFree();
                    // Three-plane formation: the leader at m_Position, a follower at (+130, +90)
                    // and another at (+260, 0), so only the middle one is offset in Y.
                    enemyId = Program.m_EnemyManager.Create(m_Type, m_Id, m_Position, groupId, -1);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position+new Vector2(130f,90f), groupId, enemyId);
                    Program.m_EnemyManager.Create(m_Type, m_Id, m_Position + new Vector2(260f, 0f), groupId, enemyId);
                    m_State = TRIGGER_STATE.COMPLETED;
                    }
                    break;

                // Any type without a case, including every value from END upward, spawns nothing
                // and is left ACTIVE rather than COMPLETED.
                default:
                    m_State = TRIGGER_STATE.ACTIVE;
                    break;
            }
        }
        /// <summary>
        /// This method and Complete, Update and Render below have empty bodies; calling them leaves
        /// m_State and all other fields as they are.
        /// </summary>
        public void Suspend()
        {
        }

        public void Complete()
        {
        }

        public void Update()
        {
        }
        public void Render()
        {
        }
        public void SetOffScreen()
        {
            // Sets only the FLAG_OFFSCREEN bit and keeps the other bits; nothing in this class
            // clears it.
            m_Flags |= FLAG_OFFSCREEN;
        }

        public bool OffScreen(float fTol)
        {
            // The camera position serves as the top-left of a rectangle m_fScreenX by m_fScreenY,
            // widened by fTol on every side. The comparisons are strict, so a point exactly on the
            // widened edge counts as on screen. With camera X 1000, width 800 and fTol 100 the X
            // range is 900 to 1900, so X = 1950 returns true.
            if (m_Position.X < Program.m_CameraManager.m_Position.X - fTol
                || m_Position.X > (Program.m_CameraManager.m_Position.X + Program.m_App.m_fScreenX) + fTol
                || m_Position.Y < Program.m_CameraManager.m_Position.Y - fTol
                || m_Position.Y > (Program.m_CameraManager.m_Position.Y + Program.m_App.m_fScreenY) + fTol)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// One trigger a line: type, X in level pixels, Y in screen pixels, flags and the two path
        /// links, separated by spaces.
        /// </summary>
        public void Save(StreamWriter outFile)
        {
            // InvariantCulture keeps '.' as the decimal separator whatever the machine locale,
            // matching the culture Load parses with. All six fields are always written, so saved
            // lines always take Load's six-field form.
            outFile.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5}", m_Type, m_Position.X, m_Position.Y, m_Flags, m_LinkPrimId, m_LinkNodeId));
        }
        /// <summary>
        /// Reads the line Save writes; flags and links may be left off. Text after '#' is a
        /// comment, and a line with no fields leaves m_Type at -1.
        /// </summary>
        public void Load(StreamReader inFile)
        {
            // Keeps only the text before the first '#', then splits on whitespace (the null
            // separator array), dropping empty entries so runs of spaces or tabs make no blank
            // fields. For example, "7 1200 340 # tower" yields 7, 1200 and 340.
            string[] field = inFile.ReadLine().Split('#')[0].Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
            if (field.Length == 0)
            {
                // Every field, not only m_Type, keeps the value it had before the call.
                return;
            }
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
            // Parse throws FormatException on text that is not a number; any field assigned before
            // the failing one keeps its new value.
            m_Type = int.Parse(field[0], culture);
            m_Position = new Vector2(float.Parse(field[1], culture), float.Parse(field[2], culture));
            // A line with more than three fields is read in the six-field form Save writes; with
            // exactly three, flags and links keep their current values, which are 0 and -1 after
            // construction.
            if (field.Length > 3)
            {
                m_Flags = int.Parse(field[3], culture);
                m_LinkPrimId = int.Parse(field[4], culture);
                m_LinkNodeId = int.Parse(field[5], culture);
            }
        }
    }
}
