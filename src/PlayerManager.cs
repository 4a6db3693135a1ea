using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AppNamespace
{
    /// <summary>
    /// The four player slots. A slot is in use while its player's m_Id is its own index, and free
    /// while it is NOT_IN_USE. Each player reads the pad m_PadId.
    /// </summary>
    public class PlayerManager
    {
        public const int MAX_PLAYERS = 4;
        public const int NOT_IN_USE = -1;

        public Player[] m_Player;
        // The plane models; slot i starts with model i.
        public Model[] m_Model;
        public Vector2 m_SpawnPos;
        public Vector2 m_TargetPos;

        public PlayerManager()
        {
            m_Player = new Player[MAX_PLAYERS];
            for (int i = 0; i < MAX_PLAYERS; i++)
                m_Player[i] = new Player();
            m_Model = new Model[MAX_PLAYERS];
        }

        /// <summary>
        /// Updates the players in use. While the join window that INGAME opens is running, a pad
        /// with no player that presses Start drops in as the first free player.
        /// </summary>
        public void Update()
        {
            if (Program.m_App.m_JoinTime > Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds)
            {
                for (PlayerIndex pad = PlayerIndex.One; pad <= PlayerIndex.Four; pad++)
                {
                    GamePadState state = GamePad.GetState(pad);
                    if (state.Buttons.Start == ButtonState.Pressed && GetPlayerExistsWithPad(pad) == -1)
                        DropIn(pad, state);
                }
            }
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE)
                    m_Player[i].Update();
            }
        }

        private void DropIn(PlayerIndex pad, GamePadState state)
        {
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id == NOT_IN_USE)
                {
                    m_Player[i].m_Id = i;
                    m_Player[i].m_PadId = pad;
                    m_Player[i].Reset();
                    m_Player[i].m_State = Player.State.DROPIN;
                    // The Start press that joined must not also pause.
                    m_Player[i].m_GamepadState = state;
                    m_Player[i].m_OldGamepadState = state;
                    return;
                }
            }
        }

        /// <summary>
        /// The player on player one's pad, else the first player in use, else null.
        /// </summary>
        public Player GetPrimaryPlayer()
        {
            int id = GetPlayerExistsWithPad(Program.m_App.m_PlayerOnePadId);
            if (id != -1)
                return m_Player[id];
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE)
                    return m_Player[i];
            }
            return null;
        }

        public int GetPlayerExistsWithPad(PlayerIndex pad)
        {
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE && m_Player[i].m_PadId == pad)
                    return i;
            }
            return -1;
        }

        public int NumPlayers()
        {
            int n = 0;
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE)
                    n++;
            }
            return n;
        }

        /// <summary>
        /// Puts every player back at the start of a level; the level score starts again.
        /// </summary>
        public void ResetAll()
        {
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                m_Player[i].Reset();
                m_Player[i].m_LevelScore = 0;
            }
        }

        public void DropOut(int playerId)
        {
            m_Player[playerId].Reset();
            m_Player[playerId].Delete();
        }

        public void AddScore(int score)
        {
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE)
                    m_Player[i].m_ScoreTally += score;
            }
        }

        /// <summary>
        /// The screen position of the player nearest to pos (screen pixels).
        /// </summary>
        public Vector2 FindNearestScreenPos(Vector2 pos)
        {
            Vector2 nearest = Vector2.Zero;
            float best = float.MaxValue;
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE)
                {
                    Vector2 p = new Vector2(m_Player[i].m_ScreenPos.X, m_Player[i].m_ScreenPos.Y);
                    float d = (p - pos).LengthSquared();
                    if (d < best)
                    {
                        best = d;
                        nearest = p;
                    }
                }
            }
            return nearest;
        }

        /// <summary>
        /// The id of the player nearest to pos (world units) within dist, or -1.
        /// </summary>
        public int NearPos(Vector2 pos, float dist)
        {
            int id = -1;
            float best = dist * dist;
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE)
                {
                    float d = (m_Player[i].m_Position - pos).LengthSquared();
                    if (d < best)
                    {
                        best = d;
                        id = i;
                    }
                }
            }
            return id;
        }

        public void SetBombAttached(int enemyId, int playerId)
        {
            m_Player[playerId].m_BombId = enemyId;
        }

        public bool AnyPlayerLanded()
        {
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE && m_Player[i].m_State == Player.State.STOPPED_ON_DESTINATION_RUNWAY)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lines the players up, stopped, in front of the landing tower that the landing
        /// conversation speaks from.
        /// </summary>
        public void AlignToLandingTower()
        {
            Enemy tower = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.TOWER);
            if (tower == null)
                return;
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE)
                {
                    m_Player[i].m_Position.X = tower.m_Position.X - 3.0f - i * 2.0f;
                    m_Player[i].m_Velocity = Vector2.Zero;
                }
            }
        }

        /// <summary>
        /// Rumbles the pads of the players in use while the game's or the player's rumble frames
        /// run, if vibration is on in the options.
        /// </summary>
        public void HandleRumbleAll()
        {
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE)
                {
                    float motor = (Program.m_App.m_Options.m_bVibration && (Program.m_App.m_RumbleFrames > 0 || m_Player[i].m_RumbleFrames > 0)) ? 1.0f : 0.0f;
                    GamePad.SetVibration(m_Player[i].m_PadId, motor, motor);
                    if (m_Player[i].m_RumbleFrames > 0)
                        m_Player[i].m_RumbleFrames--;
                }
            }
            if (Program.m_App.m_RumbleFrames > 0)
                Program.m_App.m_RumbleFrames--;
        }

        public void RenderAvatars()
        {
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE)
                    m_Player[i].RenderAvatar();
            }
        }

        /// <summary>
        /// Draws the cloud pickup round the players that hold it, inside App's open SpriteBatch.
        /// </summary>
        public void RenderCloud()
        {
            for (int i = 0; i < MAX_PLAYERS; i++)
            {
                if (m_Player[i].m_Id != NOT_IN_USE && m_Player[i].m_CloudId != -1)
                    m_Player[i].RenderCloud();
            }
        }
    }
}
