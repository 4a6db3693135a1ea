/*
 * Runs the whole game as one XNA Game subclass: a state machine over STATE that loads content,
 * steps the front-end screens or the in-game managers held on Program, and draws the matching
 * frame. Screens ask for a change by setting m_NextState, usually together with StartFade(false).
 * Once the fade-down ends, Update calls StateEnd on the old state and StateStart on the new one,
 * then fades back up. LoadContent loads only the loading screen, and PostLoadContent does the
 * heavy loading after Render has shown it once. In game, Render draws shadow-mapped cel-shaded
 * models, sprites, pooled lines queued by DrawLine, bloom, the pause overlay and the fade.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using RoundLineCode;

using AvatarWrapper;
using CustomAvatarAnimation;

namespace AppNamespace
{
	/// <summary>
	/// Owns the game loop, the state machine, the pause menu, shared textures, songs and fonts, and
	/// the rendering passes. Other classes reach this shared state through its public fields, and
	/// it drives the managers that hang off Program.
	/// </summary>
	public class App : Microsoft.Xna.Framework.Game
	{
        /// <summary>
        /// Each value's integer is the column index GetText uses into aLocalisedText, so the order
        /// here must match the order of strings in that table. The pause menu also does arithmetic
        /// on these values: RESUME through EXIT_TO_MENU and INGAME_MUSIC_VOL through
        /// INGAME_VIBRATION must stay contiguous and in this order, because the cursor moves by
        /// adding or subtracting 1 and screen positions come from the offset from the first item.
        /// </summary>
        public enum TEXTID { 
            START,
            CONTINUE,
            NEW,
            OPTIONS,
            BUY,
            EXIT_GAME,
            SELECT,
            BACK,
            TUTORIAL_PRESS_A_TO_JUMP,
            TUTORIAL_HOLD_A_TO_CLIMB,
            CHECKPOINT,
            TUTORIAL_CATCH_FLIES,
            TUTORIAL_THREE_FLIES,
            TUTORIAL_PRESS_X_TO_HOOK_ON_SILK,
            TUTORIAL_PRESS_X_TO_RELEASE,
            TUTORIAL_PRESS_B_TO_MAKE_A_WEB,
            MAINMENU_TITLE,
            TUTORIAL_HOLD_A_TO_JUMP_HIGHER,
            OPTIONS_TITLE,
            MUSIC_VOL,
            SFX_VOL,
            SPEECH,
            DIFFICULTY,
            VIBRATION,
            PAUSED_TITLE,
            RESUME,
            OPTIONS_INGAME,
            DROP_OUT,
            EXIT_TO_MENU,
            ARE_YOU_SURE,
            OK,
            CANCEL,
            INGAME_MUSIC_VOL,
            INGAME_SFX_VOL,
            INGAME_SPEECH,
            INGAME_DIFFICULTY,
            INGAME_VIBRATION,
            TUTORIAL_MAKE_A_SILK_STRAND,
            TUTORIAL_THEN_PRESS_A_FOR_A_BOOST_JUMP,
            ON,
            OFF,
            EASY,
            NORMAL,
            HARD,
            CRAZY,
            NEWGAME_ARE_YOU_SURE,
            SELECT_LEVEL,
            LEVEL,
            SAVING,
            FLIES,
            TOTAL,
            SAVE_ERROR_NO_SPACE,
            SAVE_ERROR,
            BOSS_HINT,
            BOSS,
            BOSS_WIN,
            EXIT_BUY,
            EXIT_QUIT,
            EXIT_TWENTY_LEVELS,
            EXIT_FOUR_BOSS_LEVELS,
            EXIT_SIXTY_FLIES,
            EXIT_JUMP,
            EXIT_THROUGH,
            GAME_WIN,
            ATOCONTINUE,
            BANG,
            ZAP,
            THUNK,
            SPLAT,
            TING,
            KATING,
            BOOM,
            KABOOM,
            CRASH,
            SMASH,
            WHOOSH,
            CHARGE,
            SCRAPE,
            BOMBSAWAY,
            HAMMERTIME,
            FIVEK,
            TENK,
            TWENTYK,
            CLANG,
            MAGNETIC,
            CLOUDY,
            BATTY,
            PINBALL,
            FIRST,
            SECOND,
            THIRD,
            FOURTH,
            HOOF,
            TRRING,
            BRRING,
            PINBALL20000,
            PINBALL50000,
            PINBALL75000,
            POW,
            BZZT,
            WHOOSH_SMALL,
            LIVES,
            PRESS_START_TO_JOIN1,
            PRESS_START_TO_JOIN2,
            PRESS_START_TO_JOIN3,
            PRESS_START_TO_JOIN4,
            MEDALS,
            EXTRALIFE,
            LANDING_BONUS,
            PRESS_X_TO_BUY };

        /// <summary>
        /// The row index into aLocalisedText. The table holds one row, so only ENGLISH (0) is a
        /// valid index, and SetLanguage picks it in every case.
        /// </summary>
        public enum LANG { 
            ENGLISH,
            FRENCH,
            SPANISH };

        /// <summary>
        /// The sub-screen shown while m_Paused is set. UpdatePaused reads it to route input and
        /// RenderPaused reads it to choose what to draw. OnPauseSelectPressed and the B handlers
        /// move between the values.
        /// </summary>
        private enum PAUSE_MENU { 
            PAUSED,
            EXIT_ARE_YOU_SURE,
            OPTIONS_INGAME,
            DROP_OUT_ARE_YOU_SURE };

        /// <summary>
        /// The order matters. NONE must stay first, because "m_NextState &gt; STATE.NONE" is how
        /// Update and UpdatePaused detect a pending change. Update's trial-purchase check also
        /// relies on every state after TITLE counting as past the title screen.
        /// </summary>
        public enum STATE { 
            NONE,
            LOADING,
            LOGO,
            TITLE,
            MAINMENU,
            MAP,
            INGAME,
            OPTIONS,
            NEWGAME,
            NEWGAME_ARE_YOU_SURE,
            CONTINUEGAME,
            EXITING,
            EXIT_BUY,
            EXITING_TRIAL,
            MISSION_COMPLETE,
            LEVEL_END };
		
        /// <summary>
        /// Size of m_LinePool. DrawLine takes the next slot without a bounds check and RenderLines
        /// resets the index to 0, so at most 4096 lines may be queued between two RenderLines
        /// calls.
        /// </summary>
        private const int		MAX_LINES					= 4096;
		
		private const int		TargetFrameRate				= 60;
		/// <summary>
		/// Together with BackBufferHeight, this is the size requested for the back buffer. It is
		/// also the screen size DrawLine uses to flip Y, and the size used for the full-screen
		/// fade, dim and sketch rectangles.
		/// </summary>
		private const int		BackBufferWidth				= 1280;
		private const int		BackBufferHeight				= 720;

        /// <summary>
        /// Levels are numbered 1 to 12. m_LevelsVisited has NUM_LEVELS + 1 slots so that a level
        /// number indexes it directly, and IncrementLevel wraps any level past 12 back to 1.
        /// </summary>
        public const int NUM_LEVELS = 12;
        public const int NUM_JUMPSOUNDS = 1;
        public const int NUM_LANDSOUNDS = 1;

		/// <summary>
		/// Edge length of the square shadow render target, so the depth pass renders 2048 x 2048
		/// texels.
		/// </summary>
		private const int		shadowMapWidthHeight			= 2048;
		
        /// <summary>
        /// Distance m_LevelPos moves per update at full scroll speed. It also scales the default
        /// level size, for example 1024 * 1 * 4 = 4096 wide.
        /// </summary>
        public const float LEVEL_RATE = 1;
        /// <summary>
        /// The default cap for m_ScrollSpeed, which DoChangeLevel restores. Update ramps the speed
        /// by 0.0005 per update, so it takes 0.08 / 0.0005 = 160 updates to reach full speed from a
        /// standstill.
        /// </summary>
        public const float SCROLL_RATE = 0.08f;

        public const float SCREEN_TOP_EDGE = 10;

        public const float UPDATE_RATE = 5.0f;
        public const float RENDER_RATE = 15.0f;

        /// <summary>
        /// RenderFade changes the fade alpha by frameMs * 0.001 / 0.5 per drawn frame. At 16.67 ms
        /// per frame that is about 0.0333, so a full fade takes about 30 frames, or half a second.
        /// </summary>
        public const float FADE_TIME_SECS = 0.5f;

        /// <summary>
        /// The menu plane texture is split horizontally into this many equal frames. DrawMenuPlane
        /// divides the texture width by it to find one frame's source rectangle.
        /// </summary>
        public const int MENUPLANE_FRAMES = 16;

        private const float MAGIC_RUG_BPM = 571.428f;
        private const float FRIDAY_NIGHT_BPM = 500.0f;
        private const float ECRANOPLAN_BPM = 827.586f;
        private const float CROONISM_BPM = 581.916f;
        private const float TWIN_BPM = 500;
        private const float WAR_CLANGER_BPM = 600.0f;

        public GraphicsDeviceManager    graphics;
        public SpriteBatch              m_SpriteBatch;
        public Texture2D                m_Background;
        private Matrix                  projMatrix;
        /// <summary>
        /// Preallocated so that DrawLine can reuse objects every frame instead of allocating.
        /// m_LinePoolId is the next free slot, and RenderLines resets it to 0 after drawing.
        /// </summary>
        public RoundLine[]              m_LinePool;
        public int                      m_LinePoolId;
        /// <summary>
        /// The state to switch to. NONE means no change is pending. The switch happens in Update,
        /// or in UpdatePaused while paused, but not while a fade-down is still running.
        /// </summary>
        public STATE                    m_NextState;
        public bool                     m_Paused;
        /// <summary>
        /// Game time in milliseconds before which the pause-menu cursor may not move again. Each
        /// move pushes it 250 ms ahead, so holding the stick steps at most four items a second.
        /// </summary>
        private float                   m_MenuMoveTime;
        /// <summary>
        /// Kept apart from m_Paused. StopPause clears only m_Paused, so each caller decides whether
        /// the overlay keeps drawing. The exit-to-menu path leaves it set so the overlay stays
        /// visible during the fade-out, and StateStart clears it for the menu states.
        /// </summary>
        public bool                     m_RenderPause;
        private PAUSE_MENU              m_PauseState;
        /// <summary>
        /// These five copies hold a snapshot of the option values taken when the in-game options
        /// page opens. Pressing B on that page writes them back, which cancels any change made
        /// while browsing.
        /// </summary>
        private int                     m_MusicVolCopy;
        private int                     m_SFXVolCopy;
        private bool                    m_bVibrationCopy;
        private bool                    m_bSpeechCopy;
        private int                     m_DifficultyCopy;

        public Texture2D                m_TitleBackground;
        public Texture2D                m_MenuBackground;
        public Texture2D                m_LevelEndBackground;
        public Texture2D                m_LogoScreen;
        public float                    m_LogoTime;
        public Texture2D                m_MapBackground;
        public Texture2D                m_BuyBackground;
        public Texture2D                m_LoadingBackground;
        public GameTime                 m_GameTime;
        public bool                     m_bEditor;
        public bool                     m_bEditTriggers;
        public bool                     m_bEditPaths;
        /// <summary>
        /// Previous and current keyboard and mouse snapshots. Debounce, LeftButton, RightButton and
        /// MiddleButton compare each pair, so a press reports true on only one update.
        /// </summary>
        public KeyboardState            m_OldKeyboardState;
        public KeyboardState            m_KeyboardState;
        public MouseState               m_MouseState;
        public MouseState               m_OldMouseState;
        public float                    m_FrameLength;

        /// <summary>
        /// m_fFadeAlpha runs from 0 (no overlay) to 1 (fully black). m_bFadingUp sets the direction
        /// RenderFade moves it, and m_FadeTex is the texture stretched over the screen.
        /// </summary>
        public bool                     m_bFadingUp;
        public float                    m_fFadeAlpha;
        public Texture2D                m_FadeTex;

        public Texture2D                m_ButtonATex;
        public Texture2D                m_ButtonBTex;

        public Text		                m_GameText;
        public Text		                m_MenuText;      
		public Text		                m_TriggerText;		
		public SpriteFont	            m_SpeechFont;		
		public SpriteFont	            m_HudFont;

        public Random                   m_Rand;
		public BloomManager             m_Bloom;
        public Title                    m_Title;
        public FrontEnd                 m_FrontEnd;
        public Map                      m_Map;
        public LevelEnd                 m_LevelEnd;
        public BackgroundManager        m_BackgroundManager;
        public Options                  m_Options;
        public bool                     m_bInOptions;
        /// <summary>
        /// The cast -1 stands for "no pad yet". This index is used for signed-in gamer lookups,
        /// presence updates, marketplace calls and reading the primary pad on the buy screen.
        /// </summary>
        public PlayerIndex              m_PlayerOnePadId;

        public Texture2D m_SmokeTexture;
        public Texture2D m_ToonSmoke1Texture;
        public Texture2D m_ToonSmokeDarkGreyTexture;
        public Texture2D m_ToonSmokeYellowTexture;
        public Texture2D m_ToonBangTexture;
        public Texture2D m_BulletTexture;
        public Texture2D m_Bullet2Texture;
        public Texture2D m_LaserTexture;
		public Texture2D m_ArrowTexture;
		public Texture2D m_EnemyHealthBackTexture;
		public Texture2D m_EnemyHealthGradTexture;
        public Texture2D m_StarTexture;
        public Texture2D m_BubbleTextureRight;
        public Texture2D m_BubbleTextureLeft;
        public Texture2D m_BubbleTextureCentre;
        public Texture2D m_MenuPlaneTexture;
        public Texture2D m_WarLogoTexture;
        public Texture2D m_MapPlaneTexture;
        public Texture2D m_MapWeevilTexture;
        public Texture2D m_MapSharkTexture;
        public Texture2D m_MapMedalTexture;
        public Texture2D m_KaBoomTexture;
        public Texture2D m_ZigZagTexture;
        public Texture2D m_CloudTexture;
        public Texture2D m_SearchlightTexture;
        public Texture2D m_SpeechEndTexture;
        public int m_MenuPlaneFrame;
        public int m_MenuPlaneRate;
        public bool m_bUseDustMotes;

		private Stopwatch               m_StopWatchUpdate;
		private Stopwatch               m_StopWatchRender;

        public Song m_LevelMusic;
        public Song m_HammerMusic;
        public Song m_ValkyrieMusic;
        public Song m_MountainMusic;
        public Song m_AnchorsMusic;
        public Song m_FirebirdMusic;
        public Song m_TakeOnMusic;
        public Song m_DanceMusic;
        public Song m_BumblebeeMusic;
        public Song m_MountainEndMusic;
        public Song m_EagleMusic;
        public static StorageDevice m_StorageDevice = null;
        public bool m_bSaveExists;
        public bool m_SaveErrorNoSpace;
        public bool m_SaveError;
        public bool m_PrevGuideVisible;
        /// <summary>
        /// Together with m_bWasBought, this detects a purchase. Update sets m_bWasBought when trial
        /// mode was on in the previous update and is off now. The EXIT_BUY state consumes the flag
        /// and returns to the main menu.
        /// </summary>
        public bool m_PrevTrialMode;
        public bool m_bWasBought;
        /// <summary>
        /// Reset to 0 at the start of every state by StateStart.
        /// </summary>
        public int m_RumbleFrames;
        /// <summary>
        /// Both timers are in seconds of game time. m_HintTimer is when a pending hint should
        /// appear, with 0 meaning none is pending. m_ShowHintTime is when the shown hint
        /// disappears.
        /// </summary>
        public float m_HintTimer;
        public float m_ShowHintTime;
        public int[] m_LevelsVisited;
        public float m_ShowHudTime;
        public float m_ShowBossHealthTime;
        public float m_ShowBossWinTime;
        public bool m_bFadeMusic;
        public int m_LastJumpSoundIdx;
        public int m_LastLandSoundIdx;
        private float m_WorstFrameLength;
        private float m_UpdateWorst;

        /// <summary>
        /// Buckets filled by DrawLine according to the colour and width of each line. RenderLines
        /// draws and clears m_LineList and m_LineListSilk. The capacities only presize the lists;
        /// they are not limits.
        /// </summary>
        public List<RoundLine> m_LineList = new List<RoundLine>(4096);
        public List<RoundLine> m_LineListSolid = new List<RoundLine>(2048);
        public List<RoundLine> m_LineListLegs = new List<RoundLine>(256);
        public List<RoundLine> m_LineListSilk = new List<RoundLine>(256);
        public List<RoundLine> m_LineListTrail = new List<RoundLine>(256);
        public List<RoundLine> m_LineListTrailBlue = new List<RoundLine>(256);
        public List<RoundLine> m_LineListTrailGreen = new List<RoundLine>(256);
        public List<RoundLine> m_LineListKill = new List<RoundLine>(2048);

        /// <summary>
        /// Starts at LOADING, but Init sets it to NONE with m_NextState = LOADING, so the first
        /// Update performs a normal transition into LOADING and starts a fade up.
        /// </summary>
        public STATE m_State = STATE.LOADING;
        public STATE m_PrevState   = STATE.LOADING;
        /// <summary>
        /// The highlighted pause or options item, held as a TEXTID. Its offset from RESUME or from
        /// INGAME_MUSIC_VOL gives the row used to place the cursor.
        /// </summary>
        private TEXTID m_SubMenuState = TEXTID.RESUME;
		private Vector2 m_SubMenuPosition = Vector2.Zero;
		private Vector2 m_PrevSubMenuPosition = Vector2.Zero;
        /// <summary>
        /// Stays -1 until StartPause records which player opened the menu. UpdatePaused and
        /// StopPause index the player array with it, so they may only run after StartPause.
        /// </summary>
        private int m_PauserId = -1;
        private PlayerIndex m_PauserPadId = (PlayerIndex)(-1);

        /// <summary>
        /// m_Level is the level being played or chosen. m_LevelReached is the highest level
        /// reached. IncrementLevel can push it to 13 when level 12 is completed.
        /// </summary>
        public int m_Level = 1;
        public int m_LevelReached = 1;

        private float[] m_aPausedSilkWidth = new float[3] { 195.0f, 195.0f, 325.0f };
        private float[] m_aPausedOptionsSilkWidth = new float[4] { 455.0f, 455.0f, 520.0f, 400.0f };

        public Vector2 m_MousePos = new Vector2(0.0f, 0.0f);
        public Vector2 m_PrevMousePos = new Vector2(0.0f, 0.0f);
        public float m_fScreenX = BackBufferWidth;
        public float m_fScreenY = BackBufferHeight;
        public float m_LevelWidth = 1024 * LEVEL_RATE * 4;
        public float m_LevelHeight = 512 * LEVEL_RATE * 4;
        public Vector3 m_BonePos = Vector3.Zero;
        /// <summary>
        /// Screen X of the searchlight pair. DrawSearchlights slides it left with scrolling and
        /// wraps it to 1780 once it passes -1000.
        /// </summary>
        public float m_SearchlightPosition = BackBufferWidth;
        private bool m_bUseSearchlights;
        private bool m_bUseOcean;
        public Vector2 m_SpeechEndPos = Vector2.Zero;
		// Rendering-related variables
		//
		private bool m_bCelShaded = true;
		private bool m_bBloom = true;
		private bool m_bShadows = true;
		/// <summary>
		/// Used as the clear colour and passed to each cel-shaded effect as g_FogColor. LoadLevel
		/// sets it per level, and this default is level 1's sky tone.
		/// </summary>
		public Vector3 m_Fog = new Vector3(169 / 255.0f, 186 / 255.0f, 235 / 255.0f);
		//
		// Stores the indices of the different toon settings
		//
		private int TOON_settingsIndex = 1;
		//
		// Convenience property that returns the active toon shader settings
		//
		private NonPhotoRealisticSettings TOON_Settings
		{
			// Chooses the shader technique in RenderCelShadedModels: "Toon" when the preset has
			// EnableToonShading set, otherwise "Lambert". TOON_settingsIndex selects the preset,
			// and 1 is the default.
			get { return NonPhotoRealisticSettings.PresetSettings[TOON_settingsIndex]; }
		}
		//
		// Sketch texture used to draw outlines and hatching
		//
		private Texture2D sketchTexture;
		/// <summary>
		/// Drawn faintly over the whole screen on most levels. Level 5 instead shows jittered crops
		/// of sketchTexture.
		/// </summary>
		private Texture2D sketchTextureFade;
		private Vector2 sketchJitter = Vector2.Zero;
		//
		// Cel Shading variables
		//
		private VertexDeclaration m_CelVdecl;
		/// <summary>
		/// The template effect. ChangeEffectUsedByModel clones it for each distinct source
		/// material, so every model part gets its own parameters such as Texture.
		/// </summary>
		public Effect cartoonEffect;

        
        private static Random random = new Random();

		//
		// Shadow map variables
		//
		public Effect SHAD_effect;
		/// <summary>
		/// The shadow pass state: the technique that writes light-space depth, the 2048 square
		/// target it renders into, and SHAD_shadowMap, which points at that target after the pass
		/// so the cel shader can sample it.
		/// </summary>
		public EffectTechnique SHAD_CreateShadowTechnique;
		public RenderTarget2D SHAD_shadowRenderTarget;
		public Texture2D SHAD_shadowMap;

		/// <summary>
		/// Already unit length, since (1/9 + 4/9 + 4/9) = 1. It points toward the light, so the
		/// light travels along -lightDir, which is the way CreateLightViewProjectionMatrix looks.
		/// </summary>
		Vector3 lightDir = new Vector3(-1 / 3.0f, 2 / 3.0f, 2 / 3.0f);
		/// <summary>
		/// The frustum and matrices are set once in PostLoadContent from the 3D camera's target and
		/// look-at point, only to size the light's orthographic box. This class computes
		/// SHAD_lightViewProjection nowhere else.
		/// </summary>
		BoundingFrustum cameraFrustum = new BoundingFrustum(Matrix.Identity);
		Matrix tmpProjectionMatrix = Matrix.Identity;
		Matrix tmpViewMatrix = Matrix.Identity;
		Matrix SHAD_lightViewProjection;
        private OceanII m_Ocean;

        /// <summary>
        /// m_LevelPos is the scroll distance covered, m_bScroll gates scrolling, and m_ScrollSpeed
        /// ramps toward m_MaxScrollSpeed. DoChangeLevel and StateStart(INGAME) reset the position,
        /// flag and speed.
        /// </summary>
        public float m_LevelPos;
        public bool m_bScroll;
        public float m_ScrollSpeed;
        public float m_MaxScrollSpeed = SCROLL_RATE;

        public LANG m_Lang;

        /// <summary>
        /// Indexed as [language, text id]: GetText passes (int)m_Lang as the row and (int)TEXTID as
        /// the column. Each row must hold one string per TEXTID, in enum order.
        /// </summary>
        public static string[,] aLocalisedText = new string[,] {

            {
            	"PRESS[A]TO START" ,
                
                "Continue Game",
                "New Game",
                "Options",
                "Unlock Full Game",
                "Exit Game",
                
                "[A]Select",
                "[B]Back",

                "Press[A]to jump",
                "Hold[A]to climb",
                "Checkpoint!",
                "Catch flies to unlock new levels",
                "There are three flies in every level",
                "Press[X]near ends to hook on silk",
                "Press[X]again to let go",
                "Then press[B]near ends to make a silk strand",
                
                "MAIN MENU",

                "Hold[A]to jump higher",

                "OPTIONS",
                "Music Volume: ",
                "SFX Volume: ",
                "Speech is ",
                "Difficulty is ",
                "Vibration is ",

                "PAUSED",
                "Resume",
                "Options",
                "Drop Out",
                "Exit to menu",
                "Are You Sure?",
                "[A]Ok",
                "[B]Cancel",
                "Music Volume: ",
                "SFX Volume: ",
                "Speech is ",
                "Difficulty is ",
                "Vibration is ",

                "Make a silk strand using[X]and[B]",
                "Then jump on it for a boost",
                "on",
                "off",
                "easy",
                "normal",
                "hard",
                "crazy!",

                "Overwrite game?",
                "Select Level",
                "Level: ",

                "Saving",
                "flies ",
                "total ",

                "save error: no space!",
                "save error!",

                "hint: climb the arm to the bright lines",

                "Boss",
                "Your spider has grown stronger!",

                "[X]Buy",
                "[B]Quit",
                "Twenty levels!",
                "Four boss battles!",
                "Sixty flies!",
                "Jump, Swing and Spring!",
                "Through",
                "Congratulations!",

                "[A]Continue",
                "BANG!",
                "ZAP!",
                "THUNK!",
                "SPLAT!",
                "TING!",
                "KA-TING!",
                "BOOM!",
                "KABOOM!",
                "CRASH",
                "SMASH",
                "WHOOOOOOOOOOOOOSH!",
                "CHAAAAAAAAAAAAAAAAAAARGE!",
                "SCRAAAPE!",
                "BOMBS AWAY",
                "HAMMER TIME!",
                "5000!",
                "10000!",
                "20000!",
                "CLANG!",
                "MAGNETIC!",
                "STEALTH MODE!",
                "BATTY!",
                "PINBALL WIZARD!",
                "FIRST",
                "SECOND",
                "THIRD",
                "FOURTH",
                "HOOOOOOOOOOOOF!",
                "TRRRRRRRRING!",
                "BBBRRRING!",
                "PINBALL 20000!",
                "PINBALL 50000!",
                "PINBALL 75000!",
                "POW!",
                "BZZZZZZZZZT!",
                "WHOOSH!",
                "lives:",
                "1P press START",
                "2P press START",
                "3P press START",
                "4P press START",
                "medals:",
                "EXTRA LIFE!",
                "LANDING BONUS!",

                "PRESS[X]TO BUY"
			}
		};
        /// <summary>
        /// Pause-menu layout. Item n sits at PAUSED_TOP + n * PAUSED_OFFSET, so EXIT_TO_MENU (n =
        /// 3) is at (500, 190 + 225) = (500, 415). The title is drawn PAUSED_TOP_OFFSET above the
        /// first item.
        /// </summary>
        public static Vector2 PAUSED_TOP = new Vector2(500.0f, 190.0f);
        public static Vector2 PAUSED_OFFSET = new Vector2(0.0f, 75.0f);
        public static Vector2 PAUSED_ARE_YOU_SURE = new Vector2(500.0f, 300.0f);
        public static Vector2 PAUSED_TOP_OFFSET = new Vector2(0, 110.0f);
        /// <summary>
        /// The in-game options page is laid out like the Options screen's list, but shifted 150
        /// pixels up.
        /// </summary>
        public static Vector2 OPTIONS_TOP = Options.OPTIONS_TOP + new Vector2(0.0f, -150.0f);
        /// <summary>
        /// m_PropRot grows by 0.35 each frame outside pause and the guide. DrawModelCelShaded and
        /// DrawModelShadowCasters use it to spin meshes named Mesh01, Mesh02 and Mesh03. m_BoneRot
        /// spins the wheel meshes.
        /// </summary>
        public float m_BoneRot1;
        public float m_BoneRot2;
        public float m_BoneRot3;
        public float m_BoneRot;
        public float m_PropRot;
        /// <summary>
        /// Level 5's sketch overlay picks a new random crop offset every 7 frames. m_JitterCnt
        /// counts down from 6 and m_Jitter is the offset.
        /// </summary>
        public int m_JitterCnt;
        public int m_Jitter;
        public float m_SearchlightAngle;
        public bool m_bDrawSpeechEnd;

        public CustomAvatarAnimationData m_SitAnimation;
        public CustomAvatarAnimationData m_FlailAnimation;
        /// <summary>
        /// Five gesture clips are loaded in PostLoadContent, and m_MaxGesture records that count.
        /// </summary>
        public CustomAvatarAnimationData[] m_GestureAnim;
        public int m_MaxGesture;

        /// <summary>
        /// Game time in milliseconds at which the level ends, with 0 meaning no end is scheduled.
        /// SetLevelEnd sets it 3 s ahead. DrawHud shows MISSION COMPLETE until then, and Update
        /// then moves to LEVEL_END.
        /// </summary>
        public float m_LevelEndTime;
        /// <summary>
        /// The HUD shows the "no permissions" message until this game time in milliseconds. A
        /// failed buy attempt sets it 10 s ahead.
        /// </summary>
        public float m_PermissionTime;
        public bool m_Cheats;

        /// <summary>
        /// m_Lives and m_Medals are shared by all players; GiveMedal turns a full set of medals
        /// into a life. m_JoinTime is when the "press START" prompts stop, and m_JoinFlash counts
        /// frames to blink them.
        /// </summary>
        public int m_Lives;
        public int m_Medals;
        public float m_JoinTime;
        public int m_JoinFlash;

        /// <summary>
        /// Set by Render once the loading screen has been drawn. Update's LOADING case waits for
        /// it, so the screen is visible before the long PostLoadContent call blocks the loop.
        /// </summary>
        public bool bRenderedLoading;

		/// <summary>
		/// Sets up the device and timing, fills the line pool and adds gamer services. It loads no
		/// content; that happens later in LoadContent and PostLoadContent.
		/// </summary>
		public App()
		{
            graphics				= new GraphicsDeviceManager(this);
			graphics.PreferredBackBufferWidth = BackBufferWidth;
			graphics.PreferredBackBufferHeight = BackBufferHeight;
			// MonoGame asks for 32 samples before a device exists and fails where fewer are offered.
			graphics.PreferMultiSampling = false;
			
			Content.RootDirectory	= "Content";
			
			// 166666 ticks of 100 ns is 16.67 ms, about 60 updates a second. With IsFixedTimeStep
			// set, Update is called at that rate and ElapsedGameTime stays close to that value.
			TargetElapsedTime		= TimeSpan.FromTicks(166666);
			IsFixedTimeStep			= true;	

            graphics.SynchronizeWithVerticalRetrace = true;

			// Applies the size, multisampling and vsync choices made above before the first frame.
			graphics.ApplyChanges();

			// Every slot gets a RoundLine up front, so DrawLine only moves existing objects and
			// never creates new ones during play.
			m_LinePool				= new RoundLine[MAX_LINES];
			for (int i = 0; i < MAX_LINES; i++)
			{
				m_LinePool[i]		= new RoundLine(new Vector2(0.0f, 0.0f), new Vector2(0.0f, 0.0f));
			}

            m_OldKeyboardState = Keyboard.GetState();
            m_OldMouseState = Mouse.GetState();
            m_Rand = new Random();

            m_PlayerOnePadId = (PlayerIndex)(-1);

			this.m_StopWatchUpdate = new Stopwatch();
			this.m_StopWatchRender = new Stopwatch();
			// Guide, SignedInGamer and the trial-mode checks used throughout this class need this
			// component to be registered.
			Components.Add(new GamerServicesComponent(this));

            // NUM_LEVELS + 1 slots so that level numbers 1 to 12 index directly; slot 0 is never
            // used as a level.
            m_LevelsVisited = new int[NUM_LEVELS+1];
            for (int i = 0; i < NUM_LEVELS + 1; i++)
                m_LevelsVisited[i] = 0;

            m_GestureAnim = new CustomAvatarAnimationData[5];
		}

        private RoundLineManager m_LineManager = new RoundLineManager();

		/// <summary>
		/// Hooks the sign-out event and builds the screen objects before base.Initialize, which
		/// calls LoadContent. The screens therefore exist before any content is loaded.
		/// </summary>
		protected override void Initialize()
		{
			SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            m_Title = new Title(this);
            m_FrontEnd = new FrontEnd(this);
            m_Map = new Map(this);
            m_LevelEnd = new LevelEnd(this);
            m_Options = new Options(this);

			base.Initialize();
		}

		/// <summary>
		/// When a gamer signs out, the player joined on that pad, if any, loses its avatar.
		/// GetPlayerExistsWithPad returns -1 when no player uses the pad.
		/// </summary>
		private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
		{
			int playerId =  Program.m_PlayerManager.GetPlayerExistsWithPad(e.Gamer.PlayerIndex);
			if (playerId != -1)
			{
				Program.m_PlayerManager.m_Player[playerId].m_Avatar = null;
			}
		}

		/// <summary>
		/// Makes a target the size of the back buffer with the display's format and no depth
		/// buffer, and with the device's multisample count. It gets mipmaps only when numberLevels
		/// is above 1, and its contents are discarded when it is set again.
		/// </summary>
		public static RenderTarget2D CloneRenderTarget(GraphicsDevice device, int numberLevels)
		{
			return new RenderTarget2D(device, device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight, numberLevels > 1, device.DisplayMode.Format, DepthFormat.None, device.PresentationParameters.MultiSampleCount, RenderTargetUsage.DiscardContents);
		}	

        /// <summary>
        /// Converts the mouse from screen to world space by adding the camera position. DrawLine
        /// does the reverse when it subtracts the camera position.
        /// </summary>
        public Vector2 MousePosition()
        {
            return m_MousePos + Program.m_CameraManager.m_Position;
        }

        public static Random Random
        {
            get { return random; }
        }

        /// <summary>
        /// Maps NextDouble's range [0, 1) onto [min, max). For example, (2, 5) with a draw of 0.5
        /// gives 2 + 0.5 * 3 = 3.5.
        /// </summary>
        public static float RandomBetween(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

		/// <summary>
		/// Deliberately light: only the SpriteBatch and the loading picture, so the first frames
		/// can draw the loading screen. Everything else waits for PostLoadContent.
		/// </summary>
		protected override void LoadContent()
		{
			m_SpriteBatch = new SpriteBatch(base.GraphicsDevice);
            m_LoadingBackground = Content.Load<Texture2D>("Backgrounds/loading");
		}

		/// <summary>
		/// The bulk of the loading, called once from Update's LOADING case after the loading screen
		/// has been drawn. It ends with Init, which resets the camera, picks the language and
		/// queues the move into LOADING.
		/// </summary>
		protected void PostLoadContent()
		{
			m_FadeTex = Content.Load<Texture2D>("Overlays/fade");

			m_LineManager.Init(this.GraphicsDevice, base.Content);

			// The orthographic box is centred on the origin, and the following translation by -1
			// moves the origin to the bottom-left of clip space. Line coordinates from DrawLine (Y
			// flipped) are then plain bottom-up pixels: x = 0 maps to -1 and x = 1280 maps to 2 *
			// 1280 / 1280 - 1 = +1.
			this.projMatrix		= Matrix.CreateOrthographic					(this.GraphicsDevice.Viewport.Width, this.GraphicsDevice.Viewport.Height, -100.0f, 100.0f);
			this.projMatrix		*= Matrix.CreateTranslation					(-1.0f, -1.0f, 0.0f);

			this.m_GameText            = new Text(base.Content, "", "Fonts/comicbook26", new Vector2(0, 0), Color.White);
            this.m_MenuText            = new Text(base.Content, "", "Fonts/comicbook26", new Vector2(0, 0), Color.White);
            this.m_TriggerText         = new Text(base.Content, "", "Fonts/comicbook26", new Vector2(0, 0), Color.White);
			this.m_SpeechFont	       = Content.Load<SpriteFont>("Fonts/comicpro18");
			this.m_HudFont			   = Content.Load<SpriteFont>("Fonts/comicpro22_1Border");

			this.m_Bloom			   = new BloomManager();
			m_Bloom.LoadContent(base.Content, base.GraphicsDevice);

			this.m_Ocean = new OceanII(this, "Sprites/cubeMap");
			m_Ocean.LoadContent(base.Content, base.GraphicsDevice);

            m_ToonSmoke1Texture = Content.Load<Texture2D>("Sprites/toonsmoke1");
            m_ToonSmokeDarkGreyTexture = Content.Load<Texture2D>("Sprites/toonsmoke1_darkgrey");
            m_ToonSmokeYellowTexture = Content.Load<Texture2D>("Sprites/toonsmoke1_yellow");
			m_BulletTexture = Content.Load<Texture2D>("Sprites/barn_bullet1");
			m_ToonBangTexture = Content.Load<Texture2D>("Sprites/barn_bang1");
			m_Bullet2Texture = Content.Load<Texture2D>("Sprites/barn_bullet2");
			m_ArrowTexture = Content.Load<Texture2D>("Sprites/barn_takeoff");
			m_EnemyHealthBackTexture = Content.Load<Texture2D>("Sprites/barn_healthbar_back");
			m_EnemyHealthGradTexture = Content.Load<Texture2D>("Sprites/barn_healthbar_gradient");
            m_StarTexture = Content.Load<Texture2D>("Sprites/barn_star");
            m_BubbleTextureRight = Content.Load<Texture2D>("Sprites/speech_l");
            m_BubbleTextureLeft = Content.Load<Texture2D>("Sprites/speech_r");
            m_BubbleTextureCentre = Content.Load<Texture2D>("Sprites/speech_c");
            m_MenuPlaneTexture = Content.Load<Texture2D>("Sprites/barn_player1");
            m_MapPlaneTexture = Content.Load<Texture2D>("Sprites/barn_player_small_anim");
            m_WarLogoTexture = Content.Load<Texture2D>("Sprites/barn_war_logo_small");
            m_MapWeevilTexture = Content.Load<Texture2D>("Sprites/barn_intro_drweevil");
            m_MapSharkTexture = Content.Load<Texture2D>("Sprites/barn_intro_shark");
            m_MapMedalTexture = Content.Load<Texture2D>("Sprites/barn_medal_small");
            m_LaserTexture = Content.Load<Texture2D>("Sprites/barn_bullet_laser");
            m_KaBoomTexture = Content.Load<Texture2D>("Sprites/ka-boom1");
            m_ZigZagTexture = Content.Load<Texture2D>("Sprites/barn_zigzag");
            m_CloudTexture = Content.Load<Texture2D>("Sprites/barn_cloud");
            m_SearchlightTexture = Content.Load<Texture2D>("Sprites/searchlight");
            m_SpeechEndTexture = Content.Load<Texture2D>("Sprites/speech_end");

            m_ButtonATex = Content.Load<Texture2D>("Sprites/xboxcontrollerButtonA_48");
            m_ButtonBTex = Content.Load<Texture2D>("Sprites/xboxcontrollerButtonB_48");

            m_TitleBackground = Content.Load<Texture2D>("Backgrounds/title");
            m_MenuBackground = Content.Load<Texture2D>("Backgrounds/menu");
            m_MapBackground = Content.Load<Texture2D>("Backgrounds/map");
            m_BuyBackground = Content.Load<Texture2D>("Backgrounds/buy");
            m_LevelEndBackground = Content.Load<Texture2D>("Backgrounds/levelend");

            // Each effect is stored under its SoundManager.SFX value cast to int. Later Play calls
            // must use the same ids.
            Program.m_SoundManager.Add((int)SoundManager.SFX.BulletSound, Content.Load<SoundEffect>("Sounds/ingame/barn_bullet1"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.Ting1Sound, Content.Load<SoundEffect>("Sounds/ingame/barn_ting1"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.Ting2Sound, Content.Load<SoundEffect>("Sounds/ingame/barn_ting2"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.ExplodeSound, Content.Load<SoundEffect>("Sounds/ingame/barn_explode"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.GroundExplodeSound, Content.Load<SoundEffect>("Sounds/ingame/barn_groundexplode"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.DiveSound, Content.Load<SoundEffect>("Sounds/ingame/barn_dive"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.PickupPointsSound, Content.Load<SoundEffect>("Sounds/ingame/barn_pickup_points"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.Clang1Sound, Content.Load<SoundEffect>("Sounds/ingame/barn_clang1"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.Clang2Sound, Content.Load<SoundEffect>("Sounds/ingame/barn_clang2"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.HammerEndSound, Content.Load<SoundEffect>("Sounds/ingame/barn_hammer_end"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.HammerPickupSound, Content.Load<SoundEffect>("Sounds/ingame/barn_pickup_hammer"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.MedalSound, Content.Load<SoundEffect>("Sounds/ingame/barn_medal"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.EngineSound, Content.Load<SoundEffect>("Sounds/ingame/barn_engine"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.HeliSound, Content.Load<SoundEffect>("Sounds/ingame/barn_heli"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.HeliExitSound, Content.Load<SoundEffect>("Sounds/ingame/barn_cexit"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.MissileLaunchSound, Content.Load<SoundEffect>("Sounds/ingame/barn_wmissile"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.MudBombSound, Content.Load<SoundEffect>("Sounds/ingame/barn_mudbomb"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.TankSound, Content.Load<SoundEffect>("Sounds/ingame/barn_tank"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.KiTingSound, Content.Load<SoundEffect>("Sounds/ingame/barn_kiting"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.SpeechSound, Content.Load<SoundEffect>("Sounds/ingame/barn_speech"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.SpeechEndSound, Content.Load<SoundEffect>("Sounds/ingame/barn_speech_end"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.LaserSound, Content.Load<SoundEffect>("Sounds/ingame/barn_laser"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.IceCreamSound, Content.Load<SoundEffect>("Sounds/ingame/barn_homer"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.MissileSound, Content.Load<SoundEffect>("Sounds/ingame/missile"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.PickupBombSound, Content.Load<SoundEffect>("Sounds/ingame/barn_pickup_bomb"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.GroundHitSound, Content.Load<SoundEffect>("Sounds/ingame/ground_hit"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.MagnetClangSound, Content.Load<SoundEffect>("Sounds/ingame/barn_magclang1"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.MagnetSound, Content.Load<SoundEffect>("Sounds/ingame/barn_mag"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.DiggerSound, Content.Load<SoundEffect>("Sounds/ingame/digger"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.MudSound, Content.Load<SoundEffect>("Sounds/ingame/mud"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.LargeExplosionSound, Content.Load<SoundEffect>("Sounds/ingame/barn_base_explode"));

            Program.m_SoundManager.Add((int)SoundManager.SFX.Bat1Sound, Content.Load<SoundEffect>("Sounds/ingame/barn_bat1"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.Bat2Sound, Content.Load<SoundEffect>("Sounds/ingame/barn_bat2"));

            Program.m_SoundManager.Add((int)SoundManager.SFX.PinballBellSound1, Content.Load<SoundEffect>("Sounds/ingame/barn_pinbell"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.PinballBellSound2, Content.Load<SoundEffect>("Sounds/ingame/barn_pinbell2"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.PinballOnSound1, Content.Load<SoundEffect>("Sounds/ingame/barn_pinbon1"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.PinballOnSound2, Content.Load<SoundEffect>("Sounds/ingame/barn_pinbon2"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.PinballEdgeSound, Content.Load<SoundEffect>("Sounds/ingame/barn_pinedge1"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.PinballEndSound, Content.Load<SoundEffect>("Sounds/ingame/barn_pinend"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.PinballReadySound, Content.Load<SoundEffect>("Sounds/ingame/barn_pinrdy"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.JeepSound, Content.Load<SoundEffect>("Sounds/ingame/tractor"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.FlybySound, Content.Load<SoundEffect>("Sounds/ingame/barn_flyby"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.BeamSound, Content.Load<SoundEffect>("Sounds/ingame/beamsound"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.PlayerDiveSound, Content.Load<SoundEffect>("Sounds/ingame/barn_dive_player"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.EngineStartSound, Content.Load<SoundEffect>("Sounds/ingame/barn_engine_start"));

            m_HammerMusic = Content.Load<Song>("Sounds/Music/music_hammer");
            m_ValkyrieMusic = Content.Load<Song>("Sounds/Music/music_valkyrie");
            m_MountainMusic = Content.Load<Song>("Sounds/Music/music_mountain");
            m_AnchorsMusic = Content.Load<Song>("Sounds/Music/music_anchors");
            m_FirebirdMusic = Content.Load<Song>("Sounds/Music/music_firebird");
            m_TakeOnMusic = Content.Load<Song>("Sounds/Music/music_takeon");
            m_DanceMusic = Content.Load<Song>("Sounds/Music/music_dance");
            m_BumblebeeMusic = Content.Load<Song>("Sounds/Music/music_bumblebee");
            m_MountainEndMusic = Content.Load<Song>("Sounds/Music/music_mountainend");
            m_EagleMusic = Content.Load<Song>("Sounds/Music/music_eagle");

            Program.m_SoundManager.Add((int)SoundManager.SFX.MenuUpSound, this.Content.Load<SoundEffect>("Sounds/switch5down"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.MenuDownSound, this.Content.Load<SoundEffect>("Sounds/switch5up"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.MenuSelectSound, this.Content.Load<SoundEffect>("Sounds/select"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.MenuBackSound, this.Content.Load<SoundEffect>("Sounds/back"));
            Program.m_SoundManager.Add((int)SoundManager.SFX.MapMoveSound, this.Content.Load<SoundEffect>("Sounds/mapmove"));

            // Must come before the animation clips below and before any player avatar is used.
            Avatar.Initialize(GraphicsDevice, Content);

            m_SitAnimation = Content.Load<CustomAvatarAnimationData>("Anims/sit");
            m_FlailAnimation = Content.Load<CustomAvatarAnimationData>("Anims/flail");
            m_GestureAnim[0] = Content.Load<CustomAvatarAnimationData>("Anims/wave1");
            m_GestureAnim[1] = Content.Load<CustomAvatarAnimationData>("Anims/salute");
            m_GestureAnim[2] = Content.Load<CustomAvatarAnimationData>("Anims/punch");
            m_GestureAnim[3] = Content.Load<CustomAvatarAnimationData>("Anims/headbang");
            m_GestureAnim[4] = Content.Load<CustomAvatarAnimationData>("Anims/cheer");
            m_MaxGesture = 5;

            // The camera is initialised first because the frustum and light matrix built below
            // read its m_CameraTarget and m_CameraLookAt.
            Program.m_CameraManager3D.Init();
			
            m_BackgroundManager = new BackgroundManager(this);
            
            MediaPlayer.IsRepeating = true;

            // A fixed 35-degree view with near and far planes at 1 and 25. The eye is raised by 2
            // and the target lowered by 2. Its only use is sizing the light box, so the shadow map
            // covers this fixed volume.
            tmpProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(35f), graphics.GraphicsDevice.Viewport.AspectRatio, 1f, 25);
            tmpViewMatrix = Matrix.CreateLookAt(Program.m_CameraManager3D.m_CameraTarget + new Vector3(0,2,0), Program.m_CameraManager3D.m_CameraLookAt + new Vector3(0,-2,0), Vector3.Up);
            cameraFrustum.Matrix = tmpViewMatrix * tmpProjectionMatrix;
			SHAD_lightViewProjection = CreateLightViewProjectionMatrix();

			sketchTexture = Content.Load<Texture2D>("SketchTexture");
			sketchTextureFade = Content.Load<Texture2D>("SketchTextureFade");
			cartoonEffect = Content.Load<Effect>("CartoonEffect");
			SHAD_effect = Content.Load<Effect>("SHAD_ShadowMapping");
			// Shadow casters are drawn with this technique's first pass in DrawModelShadowCasters.
			SHAD_CreateShadowTechnique = SHAD_effect.Techniques["CreateShadowMap"];
			//
			// Create render target used for rendering shadow map
			//
			SurfaceFormat format = SurfaceFormat.Color;
			// The shadow target uses a single 32-bit float where the hardware supports it,
			// otherwise a 16-bit float. If neither is supported the format stays Color.
			if (GraphicsAdapter.DefaultAdapter.QueryRenderTargetFormat(GraphicsProfile.HiDef, SurfaceFormat.Single, DepthFormat.Depth24, 0, out SurfaceFormat f, out DepthFormat d, out int m))
			{
				format = SurfaceFormat.Single;
			}
			// xbox compatible format
			else if (GraphicsAdapter.DefaultAdapter.QueryRenderTargetFormat(GraphicsProfile.HiDef, SurfaceFormat.HalfSingle, DepthFormat.Depth24, 0, out f, out d, out m))
			{
				format = SurfaceFormat.HalfSingle;
			}
			// The shadow target gets its own 24-bit depth buffer, so the depth pass sorts
			// correctly without touching the back buffer's depth.
			SHAD_shadowRenderTarget = new RenderTarget2D(graphics.GraphicsDevice, shadowMapWidthHeight, shadowMapWidthHeight, false, format, DepthFormat.Depth24);

			m_CelVdecl = VertexPositionNormalTexture.VertexDeclaration;

            // Each of the four player slots gets its own full model and shares one low-detail
            // model, which the shadow pass draws. m_ModelId records which model a player has, and
            // GetPlayerCol turns it into the HUD colour.
            Program.m_PlayerManager.m_Model[0] = Content.Load<Model>(@"Models\player");
            Program.m_PlayerManager.m_Model[1] = Content.Load<Model>(@"Models\player2");
            Program.m_PlayerManager.m_Model[2] = Content.Load<Model>(@"Models\player3");
            Program.m_PlayerManager.m_Model[3] = Content.Load<Model>(@"Models\player4");
            Program.m_PlayerManager.m_Player[0].SetModel(Program.m_PlayerManager.m_Model[0], Content.Load<Model>(@"Models\shark_lod"));
            Program.m_PlayerManager.m_Player[0].m_ModelId = 0;
            Program.m_PlayerManager.m_Player[0].CalcBounds3D();
            Program.m_PlayerManager.m_Player[1].SetModel(Program.m_PlayerManager.m_Model[1], Content.Load<Model>(@"Models\shark_lod"));
            Program.m_PlayerManager.m_Player[1].m_ModelId = 1;
            Program.m_PlayerManager.m_Player[1].CalcBounds3D();
            Program.m_PlayerManager.m_Player[2].SetModel(Program.m_PlayerManager.m_Model[2], Content.Load<Model>(@"Models\shark_lod"));
            Program.m_PlayerManager.m_Player[2].m_ModelId = 2;
            Program.m_PlayerManager.m_Player[2].CalcBounds3D();
            Program.m_PlayerManager.m_Player[3].SetModel(Program.m_PlayerManager.m_Model[3], Content.Load<Model>(@"Models\shark_lod"));
            Program.m_PlayerManager.m_Player[3].m_ModelId = 3;
            Program.m_PlayerManager.m_Player[3].CalcBounds3D();

            // Swaps each player model's basic effects for clones of the cartoon effect. The
            // per-mesh parameters set in DrawModelCelShaded exist only on that effect.
            if (m_bCelShaded)
            {
                ChangeEffectUsedByModel(Program.m_PlayerManager.m_Model[0], cartoonEffect);
                ChangeEffectUsedByModel(Program.m_PlayerManager.m_Model[1], cartoonEffect);
                ChangeEffectUsedByModel(Program.m_PlayerManager.m_Model[2], cartoonEffect);
                ChangeEffectUsedByModel(Program.m_PlayerManager.m_Model[3], cartoonEffect);
            }

            Program.m_EnemyManager.LoadContent(Content);
			
            int i;
			if (m_bCelShaded)
			{
                // The enemy manager has 95 model slots, and empty ones are skipped. Size
                // calculation runs only for models converted here, inside the cel-shaded branch.
                for (i = 0; i < 95; i++)
                {
                    if (Program.m_EnemyManager.m_Model[i] != null)
                    {
						ChangeEffectUsedByModel(Program.m_EnemyManager.m_Model[i], cartoonEffect);
                        Program.m_EnemyManager.CalcModelSize(Program.m_EnemyManager.m_Model[i], i, false);
                    }
                }
			}             
			
            Init();
		}

		/// <summary>
		/// Times the update and calls the inner Update once per frame, or twice on the hardest
		/// difficulty, which doubles the game's speed per frame. It then detects a purchase and
		/// spins props.
		/// </summary>
		protected override void Update(GameTime gameTime)
		{
			this.m_StopWatchUpdate.Start();

            m_GameTime = gameTime;
            UpdateFrameRate();

            Update();
            if (m_Options.m_Difficulty == Options.DIFFICULTY_HARDEST)
                Update();
			
			// Only from the main menu onward is a switch from trial to full mode recorded as a
			// purchase. m_PrevTrialMode is refreshed every frame past the title.
			if (m_State > STATE.TITLE)
			{
				if (m_PrevTrialMode && !Guide.IsTrialMode)
				{
					m_bWasBought = true;
				}					
				m_PrevTrialMode = Guide.IsTrialMode;
			}
            base.Update(gameTime);
			this.m_StopWatchUpdate.Stop();

			// Advances once per frame, after the inner updates, so prop speed does not double on
			// the hardest difficulty. It is frozen while paused or while the guide is open.
			if (!m_Paused && !Guide.IsVisible)
			{
				m_PropRot += 0.35f;
			}
		}

		public void HandleRumble()
		{
			Program.m_PlayerManager.HandleRumbleAll();
		}

        /// <summary>
        /// True only on the frame the key goes down. It relies on m_OldKeyboardState, which
        /// HandleInput rolls forward every update.
        /// </summary>
        public bool Debounce(Keys k)
        {
            if (m_KeyboardState.IsKeyDown(k) &&
            !m_OldKeyboardState.IsKeyDown(k)) return true;
            return false;
        }

        /// <summary>
        /// The same edge test as Debounce for the mouse: true only on the update the button goes
        /// from released to pressed. RightButton and MiddleButton below do the same for their
        /// buttons.
        /// </summary>
        public bool LeftButton()
        {
            if (m_MouseState.LeftButton == ButtonState.Pressed &&                
                m_OldMouseState.LeftButton == ButtonState.Released) return true;
            return false;
        }

        public bool RightButton()
        {
            if (m_MouseState.RightButton == ButtonState.Pressed &&
                m_OldMouseState.RightButton == ButtonState.Released) return true;
            return false;
        }

        public bool MiddleButton()
        {
            if (m_MouseState.MiddleButton == ButtonState.Pressed &&
                m_OldMouseState.MiddleButton == ButtonState.Released) return true;
            return false;
        }

        /// <summary>
        /// Rolls current input into the previous-state fields before sampling new state. The edge
        /// tests only work if this runs exactly once per update, and Update calls it before any
        /// screen logic.
        /// </summary>
        private void HandleInput()
        {
            m_OldKeyboardState = m_KeyboardState;
            m_OldMouseState = m_MouseState;
            m_KeyboardState = Keyboard.GetState();
            m_MouseState = Mouse.GetState();
            m_MousePos = new Vector2(m_MouseState.X, m_MouseState.Y);
        }

		/// <summary>
		/// Schedules the end of the level 3000 ms of game time from now. Update's INGAME case moves
		/// to LEVEL_END once that time passes, unless triggers are being edited.
		/// </summary>
		public void SetLevelEnd()
		{
			m_LevelEndTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 3000;
		}

		protected override void Draw(GameTime gameTime)
		{
            this.m_StopWatchRender.Start();

            Render();
            base.Draw(gameTime);

			this.m_StopWatchRender.Stop();
		}

        /// <summary>
        /// Queues a world-space line for RenderLines. It subtracts the camera position and flips Y
        /// to the bottom-up space of projMatrix. The pooled line goes into a bucket chosen by
        /// colour and width, tested in order, so Color(0,0,255) at width 3 lands in TrailBlue but
        /// at width 2 in Silk, because R == 0 is tested first.
        /// </summary>
        public void DrawLine(Vector2 p1, Vector2 p2, Color c, float fWidth)
        {
            p1 -= Program.m_CameraManager.m_Position;
            p2 -= Program.m_CameraManager.m_Position;

			p1.Y = BackBufferHeight - p1.Y;
			p2.Y = BackBufferHeight - p2.Y;

			m_LinePool[m_LinePoolId].Move(p1, p2);
			// Only the alpha of the colour is kept on the line itself. The RGB channels are used
			// just to pick the bucket, and each bucket is drawn in its own colour.
			m_LinePool[m_LinePoolId].alpha = c.A / 255.0f;

			if ((c.R == 0) && fWidth > 4)
			{
				m_LineListLegs.Add(m_LinePool[m_LinePoolId]);
			}
			else if ((c.R == 0) && fWidth == 2)
			{
				m_LineListSilk.Add(m_LinePool[m_LinePoolId]);
			}
			else if (c.R == 248)
			{
				m_LineListTrail.Add(m_LinePool[m_LinePoolId]);
			}
			else if (c.R == 0 && c.G == 0 && c.B == 255)
			{
				m_LineListTrailBlue.Add(m_LinePool[m_LinePoolId]);
			}
			else if (c.R == 0 && c.G == 255 && c.B == 0)
			{
				m_LineListTrailGreen.Add(m_LinePool[m_LinePoolId]);
			}
			else
			{
                m_LineList.Add(m_LinePool[m_LinePoolId]);
			}
			m_LinePoolId++;
        }

        /// <summary>
        /// Must be called between SpriteBatch Begin and End; Render wraps it. It draws the
        /// mission-complete banner, per-player A/B prompts 90 px above each player, and in game the
        /// lives, medals and scores in four columns 257.5 px apart, the join prompts and the
        /// purchase-permission message.
        /// </summary>
        public void DrawHud()
        {
            if (m_LevelEndTime > m_GameTime.TotalGameTime.TotalMilliseconds)
            {
				Vector2 s = new Vector2(400, 300);
				this.m_SpriteBatch.DrawString(this.m_GameText.mFont, "MISSION COMPLETE!", s, Color.Yellow);
            }

			for (int i = 0; i < PlayerManager.MAX_PLAYERS; i++)
			{
				if (Program.m_PlayerManager.m_Player[i].m_Id != -1)
				{
					if (Program.m_PlayerManager.m_Player[i].m_bShowAButton)
					{
						Vector2 pos = new Vector2(Program.m_PlayerManager.m_Player[i].m_ScreenPos.X, Program.m_PlayerManager.m_Player[i].m_ScreenPos.Y - 90.0f);
						this.m_SpriteBatch.Draw(this.m_ButtonATex, pos, Color.White);
					}

					if (Program.m_PlayerManager.m_Player[i].m_bShowBButton)
					{
						Vector2 pos = new Vector2(Program.m_PlayerManager.m_Player[i].m_ScreenPos.X, Program.m_PlayerManager.m_Player[i].m_ScreenPos.Y - 90.0f);
						this.m_SpriteBatch.Draw(this.m_ButtonBTex, pos, Color.White);
					}
				}
			}

            if (m_State == STATE.INGAME)
            {            
                Vector2 pos = new Vector2(545.0f-115.0f, 580.0f);
                this.m_SpriteBatch.DrawString(this.m_HudFont, this.GetText(TEXTID.LIVES), pos, Color.LightGray);
                pos.X += 110.0f;
                this.m_SpriteBatch.DrawString(this.m_HudFont, string.Format("{0}", m_Lives), pos, Color.LightGray);

                pos.X += 150.0f;
                this.m_SpriteBatch.DrawString(this.m_HudFont, this.GetText(TEXTID.MEDALS), pos, Color.LightGray);
                pos.X += 150.0f;
                this.m_SpriteBatch.DrawString(this.m_HudFont, string.Format("{0}", m_Medals), pos, Color.LightGray);

                pos = new Vector2(145.0f, 620.0f);
                if (Program.m_PlayerManager.m_Player[0].m_Id != -1)
                    this.m_SpriteBatch.DrawString(this.m_HudFont, "1p:", pos, GetPlayerCol(0));

                pos.X += 257.5f;
                if (Program.m_PlayerManager.m_Player[1].m_Id != -1)
                    this.m_SpriteBatch.DrawString(this.m_HudFont, "2p:", pos, GetPlayerCol(1));

                pos.X += 257.5f;
                if (Program.m_PlayerManager.m_Player[2].m_Id != -1)
                    this.m_SpriteBatch.DrawString(this.m_HudFont, "3p:", pos, GetPlayerCol(2));

                pos.X += 257.5f;
                if (Program.m_PlayerManager.m_Player[3].m_Id != -1)
                    this.m_SpriteBatch.DrawString(this.m_HudFont, "4p:", pos, GetPlayerCol(3));

                pos.X = 210.0f;
                if (Program.m_PlayerManager.m_Player[0].m_Id != -1)
                    this.m_SpriteBatch.DrawString(this.m_HudFont, string.Format("{0}", Program.m_PlayerManager.m_Player[0].m_Score), pos, GetPlayerCol(0));

                pos.X += 257.5f;
                if (Program.m_PlayerManager.m_Player[1].m_Id != -1)
                    this.m_SpriteBatch.DrawString(this.m_HudFont, string.Format("{0}", Program.m_PlayerManager.m_Player[1].m_Score), pos, GetPlayerCol(1));

                pos.X += 257.5f;
                if (Program.m_PlayerManager.m_Player[2].m_Id != -1)
                    this.m_SpriteBatch.DrawString(this.m_HudFont, string.Format("{0}", Program.m_PlayerManager.m_Player[2].m_Score), pos, GetPlayerCol(2));

                pos.X += 257.5f;
                if (Program.m_PlayerManager.m_Player[3].m_Id != -1)
                    this.m_SpriteBatch.DrawString(this.m_HudFont, string.Format("{0}", Program.m_PlayerManager.m_Player[3].m_Score), pos, GetPlayerCol(3));


                // For 15 s after StateStart(INGAME), empty player slots show a "press START"
                // prompt. m_JoinFlash counts drawn frames, and bit 32 hides the prompt for counts
                // 0 to 31 and shows it for 32 to 63, so it blinks every 32 frames.
                if (m_JoinTime > m_GameTime.TotalGameTime.TotalMilliseconds)
                {
                    m_JoinFlash++;
                    if ((m_JoinFlash & 32) > 0)
                    {
                        pos.X = 125.0f;
                        if (Program.m_PlayerManager.m_Player[0].m_Id == -1)
                            this.m_SpriteBatch.DrawString(this.m_SpeechFont, GetText(TEXTID.PRESS_START_TO_JOIN1), pos, GetPlayerCol(0));

                        pos.X += 257.5f;
                        if (Program.m_PlayerManager.m_Player[1].m_Id == -1)
                            this.m_SpriteBatch.DrawString(this.m_SpeechFont, GetText(TEXTID.PRESS_START_TO_JOIN2), pos, GetPlayerCol(1));

                        pos.X += 257.5f;
                        if (Program.m_PlayerManager.m_Player[2].m_Id == -1)
                            this.m_SpriteBatch.DrawString(this.m_SpeechFont, GetText(TEXTID.PRESS_START_TO_JOIN3), pos, GetPlayerCol(2));

                        pos.X += 257.5f;
                        if (Program.m_PlayerManager.m_Player[3].m_Id == -1)
                            this.m_SpriteBatch.DrawString(this.m_SpeechFont, GetText(TEXTID.PRESS_START_TO_JOIN4), pos, GetPlayerCol(3));
                    }
                }
            }

            if (m_PermissionTime > m_GameTime.TotalGameTime.TotalMilliseconds)
            {
                Vector2 p = new Vector2(200.0f, 300.0f);
                this.m_SpriteBatch.DrawString(this.m_GameText.mFont, "no permissions to buy on this profile", p, Color.Yellow);
            }
        }

        /// <summary>
        /// Maps a joined player's model to a HUD colour: 0 red, 1 blue, 2 dark grey, 3 light grey.
        /// It returns purple for an empty slot or any other model id.
        /// </summary>
        private Color GetPlayerCol(int id)
        {
            if (Program.m_PlayerManager.m_Player[id].m_Id != -1)
            {
                if (Program.m_PlayerManager.m_Player[id].m_ModelId == 0)
                    return new Color(255, 50, 50);
                if (Program.m_PlayerManager.m_Player[id].m_ModelId == 1)
                    return new Color(50, 50, 255);
                if (Program.m_PlayerManager.m_Player[id].m_ModelId == 2)
                    return new Color(50, 50, 50);
                if (Program.m_PlayerManager.m_Player[id].m_ModelId == 3)
                    return new Color(192, 192, 192);
            }
            return Color.Purple;
        }

        /// <summary>
        /// Setting m_State to NONE with LOADING pending makes the first update run a full
        /// transition. StateEnd and StateStart have no case for these states, so the only effect is
        /// that the loading screen fades up.
        /// </summary>
        private void Init()
        {
            Program.m_CameraManager.Reset();

            SetLanguage();

            m_State = STATE.NONE;
            m_NextState = STATE.LOADING;

            m_LogoTime = 2.0f;
        }

        /// <summary>
        /// Stores the elapsed game time in milliseconds. RenderFade uses it to make fade speed
        /// depend on time instead of frame count.
        /// </summary>
        public void UpdateFrameRate()
        {
            m_FrameLength = (float)m_GameTime.ElapsedGameTime.TotalMilliseconds;
        }

		/// <summary>
		/// One logical game step. It handles the guide overlay, input, the pause menu and fades,
		/// then either performs a pending state change or updates the current state. The return
		/// value is true on every path.
		/// </summary>
		public bool Update()
		{
            // Music is paused while the guide overlay is open and resumed on the first update
            // after it closes. m_PrevGuideVisible remembers the previous update's visibility for
            // that edge.
            if (!Guide.IsVisible && m_PrevGuideVisible)
            {
                MediaPlayer.Resume();
            }
            m_PrevGuideVisible = Guide.IsVisible;

			HandleRumble();

			if (Guide.IsVisible)
			{
                MediaPlayer.Pause();
				return true;
			}
            
            HandleInput();

            // While paused, or while fading down, the state machine is frozen. Only the main menu
            // and options screens keep animating under the fade, and the pause menu handles its
            // own input. Because of this return, a pending m_NextState waits until the fade-down
            // reaches full black.
            if (m_Paused || (Fading() && !m_bFadingUp))
            {
                if (Fading() && m_State == STATE.MAINMENU)
					m_FrontEnd.Update();
                if (Fading() && m_State == STATE.OPTIONS)
                    m_Options.Update();

                if (m_Paused)
                {
					UpdatePaused();
                }
				return true;
			}

            // The transition point: close the old state, remember it in m_PrevState, open the new
            // one, then fade up. Returning here means the new state's first Update runs on the
            // next frame, after StateStart.
            if (m_NextState > STATE.NONE)
			{
				StateEnd();
                m_PrevState = m_State;
                m_State = m_NextState;
                StateStart();
                m_NextState = STATE.NONE;
                StartFade(true);
                return true;
			}
			
			switch (m_State)
			{ 
                // Does nothing until Render has drawn the loading screen once. Then it loads
                // everything and moves to LOGO, which goes straight on to TITLE on the following
                // update.
                case STATE.LOADING:
                    if (bRenderedLoading)
                    {
					    PostLoadContent();     
					    m_NextState = STATE.LOGO;
                    }
					break;
                case STATE.LOGO:
                    m_NextState = STATE.TITLE;
                    break;
                case STATE.TITLE:
                    m_Title.Update();
                    break;
				case STATE.MAINMENU:
                    m_FrontEnd.Update();
                    break;
				case STATE.MAP:
                    m_Map.Update();
                    break;
				// The new-game and continue cases both load the level for m_Level at once. INGAME
				// is entered on the next update, so StateStart(INGAME) runs after the level's
				// triggers and background exist.
				case STATE.NEWGAME:
                    m_bFadeMusic = true;
                    m_NextState = STATE.INGAME;
                    DoChangeLevel(); 
                    break;
				case STATE.CONTINUEGAME:
					m_bFadeMusic = true;
                    m_NextState = STATE.INGAME;
                    DoChangeLevel();
                    break;
                case STATE.OPTIONS:
                    m_Options.Update();
                    break;
                case STATE.LEVEL_END:
                    m_LevelEnd.Update();
                    break;
				case STATE.INGAME:
                    if (Guide.IsTrialMode)
                    {
                        CheckInGamePurchase();
                    }

                	Program.m_CameraManager3D.Update();

                    // When the speech manager reports true, only the players are updated and the
                    // rest of the world is frozen for that frame: no scrolling, enemies, bullets
                    // or camera movement.
                    if (Program.m_SpeechManager.Update())
                    {
                        Program.m_PlayerManager.Update();
                        return true;
                    }

                    // Ramps speed by 0.0005 per update up to the cap. The level position then
                    // advances in proportion to speed / cap, so at 0.04 of a 0.08 cap m_LevelPos
                    // gains 0.5 per update. In the editors the speed still ramps but the position
                    // stays put.
                    if (m_bScroll)
                    {
						m_ScrollSpeed += 0.0005f;
						if (m_ScrollSpeed > m_MaxScrollSpeed)
						{
							m_ScrollSpeed = m_MaxScrollSpeed;
						}
                    }

                    if (!m_bEditor && !m_bEditTriggers && m_bScroll)
                    {
                        m_LevelPos += LEVEL_RATE * (m_ScrollSpeed / m_MaxScrollSpeed);
                    }

                    // Update order: background, triggers, enemies, particles, bullets, players,
                    // then the camera, which follows the players as they stand after this step.
                    m_BackgroundManager.Update();
                    Program.m_TriggerManager.Update();
                    Program.m_EnemyManager.Update();
                    Program.m_ParticleManager.Update();
                    Program.m_BulletManager.Update();
                    Program.m_PlayerManager.Update();

                    // HandleInput already rolled the old states forward this update; this keeps
                    // them equal to the current ones.
                    m_OldKeyboardState = m_KeyboardState;
                    m_OldMouseState = m_MouseState;

                    Program.m_CameraManager.Update();

                    // Any joined player whose pad reports disconnected opens the pause menu as
                    // that player, so that pad's input drives the menu once it reconnects.
                    for (int i = 0; i < PlayerManager.MAX_PLAYERS; i++)
                    {
						if (Program.m_PlayerManager.m_Player[i].m_Id != -1)
						{
							if (!Program.m_PlayerManager.m_Player[i].m_GamepadState.IsConnected)
							{
								StartPause(Program.m_PlayerManager.m_Player[i].m_Id, Program.m_PlayerManager.m_Player[i].m_PadId);
							}
						}
                    }

                    if (m_LevelEndTime != 0)
                    {
                        if (m_LevelEndTime < m_GameTime.TotalGameTime.TotalMilliseconds && !m_bEditTriggers)
                        {
                            m_NextState = STATE.LEVEL_END;
                            StartFade(false);
                            m_LevelEndTime = 0;
                        }
                    }

					if (m_bUseOcean)
					{
						m_Ocean.Update(m_GameTime);
					}
                    break;
                case STATE.EXIT_BUY:
					// On the buy screen the player manager is not updated, so the primary player's
					// pad state is read here directly before its Debounce calls. X opens the
					// marketplace if the profile may buy. A signed-in profile without that right
					// gets a 10 s message, and otherwise the sign-in prompt opens.
					Program.m_PlayerManager.GetPrimaryPlayer().m_GamepadState = GamePad.GetState(m_PlayerOnePadId);
                    if (Program.m_PlayerManager.GetPrimaryPlayer().Debounce(Buttons.X) && !Guide.IsVisible)
                    {
                        if (CanPurchaseContent(m_PlayerOnePadId))
                            Guide.ShowMarketplace(m_PlayerOnePadId);
                        else if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[m_PlayerOnePadId] != null)
                            m_PermissionTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 10000;
                        else
                            Guide.ShowSignIn(1, true);
                    }
                    // B leaves the game, and a detected purchase returns to the main menu. Both
                    // fade the music along with the screen.
                    if (Program.m_PlayerManager.GetPrimaryPlayer().Debounce(Buttons.B) && !Fading())
                    {
                        m_NextState = STATE.EXITING_TRIAL;
                        m_bFadeMusic = true;
                        StartFade(false);
                    }

                    if (m_bWasBought)
                    {
                        m_NextState = STATE.MAINMENU;
                        m_bFadeMusic = true;
                        StartFade(false);
                        m_bWasBought = false;
                    }
                    break;
			}

            return true;
		}

		/// <summary>
		/// Draws the frame for the current state. The loading case also sets bRenderedLoading,
		/// which allows Update to start the heavy load. The debug overlay, the trial "press X to
		/// buy" banner and the fade are drawn after every state, with the fade last so it covers
		/// everything.
		/// </summary>
		public void Render()
		{
            switch (m_State)
            {
                case STATE.LOADING:
					Vector2 p = new Vector2(547, 210);
					base.GraphicsDevice.Clear(Color.Black);

					m_SpriteBatch.Begin();
					m_SpriteBatch.Draw(m_LoadingBackground, p, Color.White);
					m_SpriteBatch.End();

                    bRenderedLoading = true;
					break;
                case STATE.TITLE:
					m_Title.Draw();
					break;
				case STATE.MAINMENU:
                    m_FrontEnd.Draw();
					Program.m_DebugManager.DrawSafeFrame();
					break;
				case STATE.MAP:
					m_Map.Draw();
					break;
                case STATE.OPTIONS:
                    m_Options.Draw();
					Program.m_DebugManager.DrawSafeFrame();
                    break;
                case STATE.LEVEL_END:
                    m_LevelEnd.Draw();
					Program.m_DebugManager.DrawSafeFrame();
                    break;
				// In-game draw order: 3D models with shadows, then sprite HUD and managers,
				// searchlights, queued lines, bloom over the result, speech, the speech-end
				// marker, and the pause overlay on top.
				case STATE.INGAME:
					RenderCelShadedModels();
						
					m_SpriteBatch.Begin();
					DrawHud();
					Program.m_TriggerManager.Render();
                    Program.m_BulletManager.Render();
					Program.m_EnemyManager.RenderHealthBar();
					Program.m_DebugManager.DrawSafeFrame();
                    Program.m_PlayerManager.RenderCloud();
					m_SpriteBatch.End();

                    if (m_bUseSearchlights)
                    {
                        DrawSearchlights();
                    }

					RenderLines();
						
					if (!m_bEditor && m_bBloom)
					{
						m_Bloom.Bloom();
					}
						
					if (Program.m_SpeechManager.ConversationActive())
					{
						m_SpriteBatch.Begin();
						Program.m_SpeechManager.Render();
						m_SpriteBatch.End();
					}

                    if (m_bDrawSpeechEnd)
                    {
                        m_SpriteBatch.Begin();
                        m_SpriteBatch.Draw(m_SpeechEndTexture, m_SpeechEndPos, Color.White);
                        m_SpriteBatch.End();
                    }

                    if (m_RenderPause)
                    {
                        RenderPaused();
                    }
                    break;
				case STATE.EXIT_BUY:
					this.m_SpriteBatch.Begin();
					m_SpriteBatch.Draw(m_BuyBackground, new Vector2(0,0), Color.White);
					DrawHud();

                    Vector2 pos = Vector2.Zero;
                    pos.X = 150.0f;
                    pos.Y = 585.0f;
                    this.m_GameText.mText = this.GetText(TEXTID.EXIT_BUY);
                    this.m_GameText.Position = pos;
                    this.m_GameText.Draw(m_SpriteBatch);

                    pos.X += 750.0f;
                    this.m_GameText.mText = this.GetText(TEXTID.EXIT_QUIT);
                    this.m_GameText.Position = pos;
                    this.m_GameText.Draw(m_SpriteBatch);

					this.m_SpriteBatch.End();
					m_Bloom.Bloom();
					break;
            }

			Program.m_DebugManager.Render();

            if (Guide.IsTrialMode && m_State == STATE.INGAME)
            {
                this.m_SpriteBatch.Begin();
                this.m_GameText.mText = this.GetText(TEXTID.PRESS_X_TO_BUY);
                this.m_GameText.Position = new Vector2(0, 90);
                this.m_GameText.mColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                this.m_GameText.Center(new Rectangle(0, 0, BackBufferWidth, BackBufferHeight), Text.Alignment.Horizontal);
                this.m_GameText.Draw(m_SpriteBatch);
                this.m_SpriteBatch.End();
            }

            RenderFade();
		}

        /// <summary>
        /// Runs once when a state becomes current, after StateEnd of the previous one. It sets up
        /// music, backgrounds and manager resets for that state.
        /// </summary>
        public void StateStart()
        {
            m_RumbleFrames = 0;

            switch(m_State)
            {
				case STATE.TITLE:
                    m_Title.Start();
					break;
                case STATE.MAINMENU:
                    if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[m_PlayerOnePadId] != null)
                    {
                        Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[m_PlayerOnePadId].Presence.PresenceMode = GamerPresenceMode.AtMenu;
                    }

                    m_RenderPause = false;
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background1"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background1"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);

                    // The menu song restarts only when coming from the game or the title. From map
                    // or options, the music that is already playing continues.
                    if (m_PrevState == STATE.INGAME || m_PrevState == STATE.TITLE)
                    {
						MediaPlayer.Play(m_EagleMusic);
                        MediaPlayer.Volume = m_Options.m_MusicVol / 100.0f;
                        m_bFadeMusic = false;
                    }

                    Program.m_PlayerManager.ResetAll();
                    Program.m_EnemyManager.DeleteAll();
                    Program.m_BulletManager.DeleteAll();
                    Program.m_ParticleManager.DeleteAll();
                    
                    m_FrontEnd.Start();

                    m_bUseDustMotes = true;
					break;
                case STATE.MAP:
                    if (m_PrevState == STATE.INGAME)
                    {
						MediaPlayer.Play(m_EagleMusic);
                    }
                    Program.m_PlayerManager.ResetAll();
                    Program.m_EnemyManager.DeleteAll();
                    Program.m_BulletManager.DeleteAll();
                    Program.m_ParticleManager.DeleteAll();
                    Program.m_SpeechManager.ResetAll();
                    m_RenderPause = false;
                    m_Map.Start();
                    m_bUseDustMotes = true;
                    break;
                case STATE.INGAME:
                    Program.m_PlayerManager.ResetAll();
                    Program.m_ParticleManager.DeleteAll();
                    Program.m_BulletManager.DeleteAll();

					// Every player slot, joined or not, starts the level waiting at the tower with
					// scrolling stopped. Level 5 uses bloom preset 4, which StateEnd(INGAME)
					// reverts to preset 0.
					Program.m_PlayerManager.m_Player[0].m_State = Player.State.WAITING_AT_TOWER;
					Program.m_PlayerManager.m_Player[1].m_State = Player.State.WAITING_AT_TOWER;
					Program.m_PlayerManager.m_Player[2].m_State = Player.State.WAITING_AT_TOWER;
					Program.m_PlayerManager.m_Player[3].m_State = Player.State.WAITING_AT_TOWER;

                    m_ScrollSpeed = 0.0f;
                    m_bScroll = false;

                    if (m_Level == 5)
                    {
						m_Bloom.settings = BloomSettings.PresetSettings[4];
                    }
					else
					{
						m_Bloom.settings = BloomSettings.PresetSettings[0];
					}

                    m_JoinTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 15000;
                    m_JoinFlash = 0;
                    break;
                case STATE.OPTIONS:
                    m_RenderPause = false;
                    m_Options.Start();
                    m_bUseDustMotes = true;
                    break;
                case STATE.LEVEL_END:
                    m_LevelEnd.Start();
					MediaPlayer.Play(m_EagleMusic);
                    break;
                // In trial mode the state is switched to EXIT_BUY directly, without StateEnd or
                // StateStart for it, and the buy screen is shown instead of exiting. A full game
                // exits at once.
                case STATE.EXITING:
                    if (Guide.IsTrialMode)
                    {
                        m_State = STATE.EXIT_BUY;
                    }
                    else
                    {
                        Exit();
                    }
                    break;
                case STATE.EXITING_TRIAL:
                    Exit();
                    break;
            }
        }

        /// <summary>
        /// Runs on the old state just before m_State changes, so it still sees the state being
        /// left.
        /// </summary>
        public void StateEnd()
        {
            switch(m_State)
            {
                case STATE.MAINMENU:
                    m_FrontEnd.Stop();
                    break;
                case STATE.MAP:
                    m_Map.Stop();
                    break;
                case STATE.OPTIONS:
                    m_Options.Stop();
                    break;
                // Leaving a level restores bloom preset 0 if level 5 changed it, ends any
                // conversation, and puts the 3D camera into its SPEECH state.
                case STATE.INGAME:
                    if (m_Level == 5)
                    {
    					m_Bloom.settings = BloomSettings.PresetSettings[0];
                    }
					Program.m_SpeechManager.EndConversation();
					Program.m_CameraManager3D.m_State = CameraManager3D.State.SPEECH;
                    break;
                case STATE.LEVEL_END:
                    m_LevelEnd.Stop();
                    break;
				case STATE.TITLE:
                break;
            }
        }

        public void SaveLevel()
        {
            string fileName = string.Format("Levels/{0}.txt", m_Level);
			// The level trigger data is written beside the level files LoadLevel reads from the
			// title location, under a different name pattern.
			fileName = System.IO.Path.Combine(StorageContainer.TitleLocation, "Content/" + fileName);

            // The writer is flushed and closed here and not disposed through a using block, so an
            // exception inside Save leaves the file open.
            var writer = new System.IO.StreamWriter(fileName);
            Program.m_TriggerManager.Save(writer);
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Sets the background pair, fog, music choice and the ocean and searchlight flags for
        /// m_Level, then reads that level's trigger file. The levels repeat four looks: background1
        /// on 1, 5, 6 and 12; background4 with ocean on 2, 7 and 11; background2 with searchlights
        /// and dark fog on 3, 8 and 10; background3 on 4 and 9.
        /// </summary>
        public void LoadLevel()
        {
            m_bUseSearchlights = false;
            m_bUseOcean = false;
            switch (m_Level)
            {
                case 1:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background1"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background1"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(169 / 255.0f, 186 / 255.0f, 235 / 255.0f);
                    m_LevelMusic = m_ValkyrieMusic;
                    break;
                case 2:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background4"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background4"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(210 / 255.0f, 220 / 255.0f, 255 / 255.0f);
					m_LevelMusic = m_ValkyrieMusic;
					m_bUseOcean = true;
					break;
                case 3:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background2"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background2"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(32 / 255.0f, 32 / 255.0f, 32 / 255.0f);
                    m_LevelMusic = m_ValkyrieMusic;
                    m_bUseSearchlights = true;
                    break;
                case 4:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background3"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background3"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(169 / 255.0f, 186 / 255.0f, 255 / 255.0f);
					m_LevelMusic = m_ValkyrieMusic;
					break;
                case 5:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background1"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background1"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(169 / 255.0f, 186 / 255.0f, 235 / 255.0f);
                    m_LevelMusic = m_TakeOnMusic;
                    break;
                case 6:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background1"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background1"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(169 / 255.0f, 186 / 255.0f, 235 / 255.0f);
					m_LevelMusic = m_ValkyrieMusic;
					break;
                case 7:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background4"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background4"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(210 / 255.0f, 220 / 255.0f, 255 / 255.0f);
					m_LevelMusic = m_ValkyrieMusic;
					m_bUseOcean = true;
					break;
                case 8:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background2"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background2"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(32 / 255.0f, 32 / 255.0f, 32 / 255.0f);
					m_LevelMusic = m_ValkyrieMusic;
					m_bUseSearchlights = true;
					break;
                case 9:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background3"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background3"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(169 / 255.0f, 186 / 255.0f, 255 / 255.0f);
					m_LevelMusic = m_ValkyrieMusic;
					break;
                case 10:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background2"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background2"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(32 / 255.0f, 32 / 255.0f, 32 / 255.0f);
					m_LevelMusic = m_ValkyrieMusic;
					m_bUseSearchlights = true;
					break;
                case 11:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background4"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background4"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(210 / 255.0f, 220 / 255.0f, 255 / 255.0f);
					m_LevelMusic = m_ValkyrieMusic;
					m_bUseOcean = true;
					break;
                case 12:
					m_BackgroundManager.m_Background[0].SetModel(Content.Load<Model>("Models/background1"), null);
					m_BackgroundManager.m_Background[1].SetModel(Content.Load<Model>("Models/background1"), null);
					ChangeEffectUsedByModel(m_BackgroundManager.m_Background[0].m_Model, cartoonEffect);
					m_Fog = new Vector3(169 / 255.0f, 186 / 255.0f, 255 / 255.0f);
                    m_LevelMusic = m_ValkyrieMusic;
                    break;
            }

			string fileName = string.Format("Levels/level{0}.dat", m_Level);
            fileName = System.IO.Path.Combine(StorageContainer.TitleLocation, "Content/" + fileName);

            // StreamReader throws if Content/Levels/level{n}.dat does not exist under the title
            // location, so every level number that can be played needs a file.
            var reader = new System.IO.StreamReader(fileName);
            Program.m_TriggerManager.Load(reader);
            reader.Close();

            Program.m_PlayerManager.ResetAll();
            Program.m_CameraManager.Reset();
        }

        /// <summary>
        /// Moves to the next level and records it as reached, then wraps. For example, from 12 it
        /// goes to 13, m_LevelReached becomes 13 and m_Level becomes 1.
        /// </summary>
        public void IncrementLevel()
        {
            m_Level++;
            if (m_Level > m_LevelReached)
            {
                m_LevelReached = m_Level;
            }
            if (m_Level > NUM_LEVELS)
                m_Level = 1;
        }

		/// <summary>
		/// Prepares the world for m_Level. It records progress and the visit, clears triggers,
		/// enemies and paths, updates presence, loads the level, then resets scrolling and the 3D
		/// camera. m_Level must be between 0 and 12 because it indexes m_LevelsVisited.
		/// </summary>
		public void DoChangeLevel()
		{
            // This raises m_LevelReached only for levels below 12. Reaching level 12 from here
            // leaves it unchanged, while IncrementLevel raises it past that.
            if (m_Level > m_LevelReached && m_Level < NUM_LEVELS)
            {
                m_LevelReached = m_Level;
            }
            m_LevelsVisited[m_Level] = 1;
            Program.m_TriggerManager.DeleteAll();
            Program.m_EnemyManager.DeleteAll();
            Program.m_PathManager.DeleteAll();

            if (Gamer.SignedInGamers[m_PlayerOnePadId] != null)
            {
                Gamer.SignedInGamers[m_PlayerOnePadId].Presence.PresenceMode = GamerPresenceMode.Level;
                Gamer.SignedInGamers[m_PlayerOnePadId].Presence.PresenceValue = m_Level;
            }

			LoadLevel();
            m_LevelPos = 0;
            m_bScroll = false;
            m_ScrollSpeed = 0.0f;
            m_MaxScrollSpeed = SCROLL_RATE;

			Program.m_CameraManager3D.Init();
			// Forces a collection after the level load, at a point where a pause in the game is
			// hidden by the transition.
			GC.Collect();
		}

        /// <summary>
        /// Both branches pick ENGLISH, which matches aLocalisedText having only one row.
        /// </summary>
        public void SetLanguage()
        {
            System.Globalization.RegionInfo ri = System.Globalization.RegionInfo.CurrentRegion;
            switch (ri.TwoLetterISORegionName)
            {
                case "GB":
                    m_Lang = LANG.ENGLISH;
                    break;
                default:
                    m_Lang = LANG.ENGLISH;
                    break;
            }
        }

        public string GetText(TEXTID textId)
        {
            return aLocalisedText[(int)m_Lang, (int)textId];
        }

		/// <summary>
		/// Returns false when no gamer is signed in on that pad. Otherwise it returns the profile's
		/// AllowPurchaseContent privilege.
		/// </summary>
		public bool CanPurchaseContent(PlayerIndex player)
		{
			if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[player] != null)
			{
				Microsoft.Xna.Framework.GamerServices.SignedInGamer signedInGamer = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[player];
				if (signedInGamer != null)
				{
					return signedInGamer.Privileges.AllowPurchaseContent;
				}
			}
			return false;
		}


        /// <summary>
        /// Must run inside SpriteBatch Begin and End. On level 5 it shows the boss hint while
        /// m_ShowHintTime is still ahead. It also turns an expired m_HintTimer into a display
        /// window and clears the timer.
        /// </summary>
        public void DrawHints()
        {
            float elapsedTime = (float)m_GameTime.TotalGameTime.TotalSeconds;

			if (m_ShowHintTime > elapsedTime && m_Level == 5)
			{
            	m_GameText.mColor = new Color(1.0f, 0.9f, 0.8f, 1.0f);
            	m_GameText.mText = GetText(TEXTID.BOSS_HINT);
            	m_GameText.Position = new Vector2(400, 400);
            	m_GameText.Draw(m_SpriteBatch);
			}
			
            if (m_HintTimer == 0.0f)
                return;

            if (m_HintTimer < elapsedTime)
            {
                // A hint stays on screen for 10 seconds after its timer expires.
                m_ShowHintTime = elapsedTime + 10.0f;
                m_HintTimer = 0.0f;
            }
        }
		
		/// <summary>
		/// Draws and clears the general line list as a 2 px warm yellow glow and the silk list in
		/// black. Resetting m_LinePoolId then frees every pooled line for DrawLine to reuse.
		/// </summary>
		public void RenderLines()
		{
			float elapsedTime = (float)m_GameTime.TotalGameTime.TotalSeconds;
            
			float width = 2.0f;
			m_LineManager.BlurThreshold = 0.5f;
			Color c = new Color((byte)255, (byte)246, (byte)149, (byte)255);
            m_LineManager.Draw(m_LineList, width, c, projMatrix, elapsedTime, "Glow");
			m_LineList.Clear();

			m_LineManager.Draw(m_LineListSilk, 2.0f, Color.Black, projMatrix, elapsedTime, "Glow");
			m_LineListSilk.Clear();

            m_LinePoolId = 0;
		}
		
		/// <summary>
		/// Draws the black overlay, then moves alpha one step toward its target and clamps it at 0
		/// or 1. While m_bFadeMusic is set, music volume follows (1 - alpha): at 80 % volume and
		/// alpha 0.5 it is 0.4. Reaching alpha 0 clears m_bFadeMusic.
		/// </summary>
		public void RenderFade()
		{
			if (m_fFadeAlpha == 0)
			{
                m_bFadeMusic = false;
				return;
			}
			Color c = new Color(0.0f, 0.0f, 0.0f, m_fFadeAlpha);
			
			m_SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
			m_SpriteBatch.Draw(m_FadeTex, new Rectangle(0, 0, BackBufferWidth, BackBufferHeight), null, c, 0, new Vector2(0, 0), SpriteEffects.None, 0);
			m_SpriteBatch.End();
			
			if (m_bFadingUp)
			{
				float d = (m_FrameLength * 0.001f) * (1.0f / FADE_TIME_SECS);
				m_fFadeAlpha -= d;
				if (m_fFadeAlpha < 0.0f)
				{
					m_fFadeAlpha = 0.0f;
				}
			}
			else
			{
				float d = (m_FrameLength * 0.001f) * (1.0f / FADE_TIME_SECS);
				m_fFadeAlpha += d;
				if (m_fFadeAlpha > 1.0f)
				{					
					m_fFadeAlpha = 1.0f;
				}
			}

            if (m_bFadeMusic)
            {
                MediaPlayer.Volume = ((m_Options.m_MusicVol / 100.0f) * (1.0f - m_fFadeAlpha));
            }
		}

		/// <summary>
		/// True only strictly between 0 and 1. That is why StartFade starts at 0.9999 or 0.0001:
		/// the fade counts as running from the very first frame, and it ends exactly when
		/// RenderFade clamps it.
		/// </summary>
		public bool Fading()
		{
			if (m_fFadeAlpha == 0.0f || m_fFadeAlpha == 1.0f)
			{
				return false;
			}
			return true;
		}

        /// <summary>
        /// Starts a fade: up reveals the scene from nearly black, down darkens it from nearly
        /// clear. A fade-down also holds Update's state machine until it completes.
        /// </summary>
        public void StartFade(bool up)
        {
            if (up)
            {
                m_bFadingUp = true;
                m_fFadeAlpha = 0.9999f;
            }
            else
            {
                m_bFadingUp = false;
                m_fFadeAlpha = 0.0001f;
            }
        }

        /// <summary>
        /// Opens the pause menu for the given player and pad, with the cursor on Resume. Clearing
        /// m_PrevSubMenuPosition makes the first UpdatePaused see a changed position and call
        /// CreateEmitters.
        /// </summary>
        public void StartPause(int playerId, PlayerIndex padId)
        {
            m_Paused = true;
            m_RenderPause = true;
            m_PauseState = PAUSE_MENU.PAUSED;
            m_PauserId = playerId;
            m_PauserPadId = padId;
            m_SubMenuState = TEXTID.RESUME;
            
			m_SubMenuPosition = PAUSED_TOP + (float)(m_SubMenuState - TEXTID.RESUME) * PAUSED_OFFSET;
			m_PrevSubMenuPosition = Vector2.Zero;
        }

        public void StopPause()
        {
            m_Paused = false;
			// This stops the pausing player's jump from firing on the same A press that closed the menu.
			Program.m_PlayerManager.m_Player[m_PauserId].m_bDebounceJump = true;
        }

        /// <summary>
        /// The update used while paused. It waits for fades, runs any pending state change itself
        /// because Update returns before its own transition code, keeps particles moving, then
        /// handles A, B and Start and steers the cursor with the stick or D-pad.
        /// </summary>
        private void UpdatePaused()
        {
            if (Fading())
                return;

			
			// Only the pausing player's pad is sampled and read. Input from other players is
			// ignored while the menu is open.
			Program.m_PlayerManager.m_Player[m_PauserId].m_GamepadState = GamePad.GetState(m_PauserPadId);
			if (m_NextState > STATE.NONE)
			{
				StateEnd();
                m_PrevState = m_State;
                m_State = m_NextState;
                StateStart();
                m_NextState = STATE.NONE;
                StartFade(true);
			}
			Program.m_ParticleManager.Update();

            if (Program.m_PlayerManager.m_Player[m_PauserId].Debounce(Buttons.A) && !Fading())
            {
                OnPauseSelectPressed();
            }

            if (m_PauseState == PAUSE_MENU.PAUSED)
            {
                if ((Program.m_PlayerManager.m_Player[m_PauserId].Debounce(Buttons.B) ||
                    Program.m_PlayerManager.m_Player[m_PauserId].Debounce(Buttons.Start) ||
                    Debounce(Keys.Space)) &&
                    !Fading())
                {
                    StopPause();
                    m_RenderPause = false;
		            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuBackSound);
                }
            }
            else if (m_PauseState == PAUSE_MENU.EXIT_ARE_YOU_SURE)
            {
                // In both confirm dialogs, B returns to the main pause list without acting.
                if (Program.m_PlayerManager.m_Player[m_PauserId].Debounce(Buttons.B))
                {
		            m_PauseState = PAUSE_MENU.PAUSED;
		            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuBackSound);
                }
            }
            else if (m_PauseState == PAUSE_MENU.DROP_OUT_ARE_YOU_SURE)
            {
                if (Program.m_PlayerManager.m_Player[m_PauserId].Debounce(Buttons.B))
                {
		            m_PauseState = PAUSE_MENU.PAUSED;
		            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuBackSound);
                }
            }
            else if (m_PauseState == PAUSE_MENU.OPTIONS_INGAME)
            {
                // B on the options page cancels: it restores all five snapshot values, reapplies
                // both volumes at once, and puts the cursor back on the Options item.
                if (Program.m_PlayerManager.m_Player[m_PauserId].Debounce(Buttons.B))
                {
					m_PauseState = PAUSE_MENU.PAUSED;
		            m_SubMenuState = TEXTID.OPTIONS_INGAME;
		            m_SubMenuPosition = PAUSED_TOP + (float)(m_SubMenuState - TEXTID.RESUME) * PAUSED_OFFSET;
					m_PrevSubMenuPosition = Vector2.Zero;

                    m_Options.m_MusicVol = m_MusicVolCopy;
                    m_Options.m_SFXVol = m_SFXVolCopy;
                    m_Options.m_bVibration = m_bVibrationCopy;
                    Program.m_SpeechManager.m_DoSpeech = m_bSpeechCopy;
                    m_Options.m_Difficulty = m_DifficultyCopy;
                    MediaPlayer.Volume = (m_Options.m_MusicVol / 100.0f);
                    SoundEffect.MasterVolume = (m_Options.m_SFXVol / 100.0f);

		            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuBackSound);
                }
            }

			// Stick values within 0.25 of centre count as zero, and a pressed D-pad overrides the
			// stick with a full ±1. Moving the cursor later needs a value beyond 0.9, so the stick
			// must be pushed nearly all the way.
			float UDMotion;
			float LRMotion;
			UDMotion = Program.m_PlayerManager.m_Player[m_PauserId].m_GamepadState.ThumbSticks.Left.Y;
			if (Math.Abs(UDMotion) < 0.25f)
			{
				UDMotion = 0.0f;
			}
			if (Program.m_PlayerManager.m_Player[m_PauserId].m_GamepadState.DPad.Up == ButtonState.Pressed)
            {
                UDMotion = 1.0f;
            }
			if (Program.m_PlayerManager.m_Player[m_PauserId].m_GamepadState.DPad.Down == ButtonState.Pressed)
            {
                UDMotion = -1.0f;
            }

            // get input from the controller for horizontal movement
			LRMotion = Program.m_PlayerManager.m_Player[m_PauserId].m_GamepadState.ThumbSticks.Left.X;
			if (Math.Abs(LRMotion) < 0.25f)
			{
				LRMotion = 0.0f;
			}

           	if (Program.m_PlayerManager.m_Player[m_PauserId].m_GamepadState.DPad.Right == ButtonState.Pressed)
            {
                LRMotion = 1.0f;
            }
			if (Program.m_PlayerManager.m_Player[m_PauserId].m_GamepadState.DPad.Left == ButtonState.Pressed)
            {
                LRMotion = -1.0f;
        	}

			if (m_PauseState == PAUSE_MENU.PAUSED)
			{
				if (m_MenuMoveTime < m_GameTime.TotalGameTime.TotalMilliseconds)
				{
					// A negative Y is down and moves to the next item. With one player, Drop Out
					// is skipped, so Options followed by a step down lands on Exit to menu. The
					// cursor stops at the ends without wrapping.
					if (UDMotion < -0.9f)
					{
						if (m_SubMenuState < TEXTID.EXIT_TO_MENU)
						{
							m_SubMenuState = m_SubMenuState + 1;
                            if (Program.m_PlayerManager.NumPlayers() == 1 && m_SubMenuState == TEXTID.DROP_OUT)
                            {
                                m_SubMenuState = m_SubMenuState + 1;
                            }
							m_MenuMoveTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 250;
							m_SubMenuPosition = PAUSED_TOP + (float)(m_SubMenuState - TEXTID.RESUME) * PAUSED_OFFSET;
                            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
						}
					}
					if (UDMotion > 0.9f)
					{
						if (m_SubMenuState > TEXTID.RESUME)
						{
							m_SubMenuState = m_SubMenuState - 1;
                            if (Program.m_PlayerManager.NumPlayers() == 1 && m_SubMenuState == TEXTID.DROP_OUT)
                            {
                                m_SubMenuState = m_SubMenuState - 1;
                            }
							m_MenuMoveTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 250;
							m_SubMenuPosition = PAUSED_TOP + (float)(m_SubMenuState - TEXTID.RESUME) * PAUSED_OFFSET;
                            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuUpSound);
						}
					}
				}
			}
			else if (m_PauseState == PAUSE_MENU.OPTIONS_INGAME)
			{
				if (m_MenuMoveTime < m_GameTime.TotalGameTime.TotalMilliseconds)
				{
					if (UDMotion < -0.9f)
					{
						if (m_SubMenuState < TEXTID.INGAME_VIBRATION)
						{
							m_SubMenuState = m_SubMenuState + 1;
							m_MenuMoveTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 250;
							m_SubMenuPosition = OPTIONS_TOP + (float)(m_SubMenuState - TEXTID.INGAME_MUSIC_VOL) * Options.OPTIONS_OFFSET;
                            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
						}
					}
					if (UDMotion > 0.9f)
					{
						if (m_SubMenuState > TEXTID.INGAME_MUSIC_VOL)
						{
							m_SubMenuState = m_SubMenuState - 1;
							m_MenuMoveTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 250;
							m_SubMenuPosition = OPTIONS_TOP + (float)(m_SubMenuState - TEXTID.INGAME_MUSIC_VOL) * Options.OPTIONS_OFFSET;
                            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuUpSound);
						}
					}
				}

				// Value changes have their own repeat timer. Volumes step by 1 every 40 ms, about
				// 25 steps a second within 0 to 100, while toggles and difficulty wait 500 ms so
				// one push changes them once.
				if (m_Options.m_ValueRepeatTime < m_GameTime.TotalGameTime.TotalMilliseconds)
				{
					if (LRMotion < -0.9f)
					{
						if (m_SubMenuState == TEXTID.INGAME_MUSIC_VOL)
						{
							if (m_Options.m_MusicVol > 0)
							{
								m_Options.m_MusicVol--;
							}
							m_Options.m_ValueRepeatTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 40;
                            MediaPlayer.Volume = (m_Options.m_MusicVol / 100.0f);
                        }
                        if (m_SubMenuState == TEXTID.INGAME_SFX_VOL)
                        {
                            if (m_Options.m_SFXVol > 0)
                            {
                                m_Options.m_SFXVol--;
		                        Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
                            }
                            m_Options.m_ValueRepeatTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 40;
							SoundEffect.MasterVolume = (m_Options.m_SFXVol / 100.0f);
                        }
						if (m_SubMenuState == TEXTID.INGAME_VIBRATION)
						{
							m_Options.m_bVibration = !m_Options.m_bVibration;
							m_Options.m_ValueRepeatTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 500;
		                    Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
						}
                        if (m_SubMenuState == TEXTID.INGAME_SPEECH)
                        {
                            Program.m_SpeechManager.m_DoSpeech = !Program.m_SpeechManager.m_DoSpeech;
                            m_Options.m_ValueRepeatTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 500;
                            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuUpSound);
                        }
                        if (m_SubMenuState == TEXTID.INGAME_DIFFICULTY)
                        {
                            if (m_Options.m_Difficulty > Options.DIFFICULTY_EASY)
                            {
                                m_Options.m_Difficulty--;
                            }
                            m_Options.m_ValueRepeatTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 500;
                            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuUpSound);
                        }
					}
					if (LRMotion > 0.9f)
					{
						if (m_SubMenuState == TEXTID.INGAME_MUSIC_VOL)
						{
							if (m_Options.m_MusicVol < 100)
							{
								m_Options.m_MusicVol++;
							}
							m_Options.m_ValueRepeatTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 40;
                            MediaPlayer.Volume = (m_Options.m_MusicVol / 100.0f);
						}
						if (m_SubMenuState == TEXTID.INGAME_SFX_VOL)
                        {
                            if (m_Options.m_SFXVol < 100)
                            {
                                m_Options.m_SFXVol++;
		                        Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
                            }
                            m_Options.m_ValueRepeatTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 40;
							SoundEffect.MasterVolume = (m_Options.m_SFXVol / 100.0f);
                        }
						if (m_SubMenuState == TEXTID.INGAME_VIBRATION)
						{
							m_Options.m_bVibration = !m_Options.m_bVibration;
							m_Options.m_ValueRepeatTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 500;
		                    Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
						}
                        if (m_SubMenuState == TEXTID.INGAME_SPEECH)
                        {
                            Program.m_SpeechManager.m_DoSpeech = !Program.m_SpeechManager.m_DoSpeech;
                            m_Options.m_ValueRepeatTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 500;
                            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuDownSound);
                        }
                        if (m_SubMenuState == TEXTID.INGAME_DIFFICULTY)
                        {
                            if (m_Options.m_Difficulty < Options.DIFFICULTY_HARDEST)
                            {
                                m_Options.m_Difficulty++;
                            }
                            m_Options.m_ValueRepeatTime = (float)m_GameTime.TotalGameTime.TotalMilliseconds + 500;
                            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuUpSound);
                        }
					}
				}
			}
			// CreateEmitters is called only on frames where the highlighted position changed,
			// including the first frame after the menu opens or a page changes.
			if (m_SubMenuPosition != m_PrevSubMenuPosition)
			{
				this.CreateEmitters();
			}
			m_PrevSubMenuPosition = m_SubMenuPosition;
			
			// Saving this frame's pad state as the old one makes the pausing player's Debounce
			// calls register each press only once while Player.Update is not running.
			Program.m_PlayerManager.m_Player[m_PauserId].m_OldGamepadState = Program.m_PlayerManager.m_Player[m_PauserId].m_GamepadState;
			
            // Keeps m_ShowHudTime just ahead of the current game time for as long as the menu is
            // open.
            m_ShowHudTime = (float)m_GameTime.TotalGameTime.TotalSeconds + 0.02f;
		}

        /// <summary>
        /// Acts on A for the current pause page. On the main list it opens options (taking the
        /// snapshot to cancel to), asks to confirm exit or drop-out, or resumes. On options it
        /// keeps the changes and saves. On the confirm dialogs it carries out the action.
        /// </summary>
        private void OnPauseSelectPressed()
        {
            Program.m_SoundManager.Play((int)SoundManager.SFX.MenuSelectSound);

            if (m_PauseState == PAUSE_MENU.PAUSED)
            {
                switch (m_SubMenuState)
                {
                    case TEXTID.RESUME:
                        StopPause();
                        m_RenderPause = false;
                        break;
                    case TEXTID.OPTIONS_INGAME:
                        m_PauseState = PAUSE_MENU.OPTIONS_INGAME;
						m_SubMenuState = TEXTID.INGAME_MUSIC_VOL;
						m_SubMenuPosition = OPTIONS_TOP + (float)(m_SubMenuState - TEXTID.INGAME_MUSIC_VOL) * Options.OPTIONS_OFFSET;
						m_PrevSubMenuPosition = Vector2.Zero;
                        m_MusicVolCopy = m_Options.m_MusicVol;
                        m_SFXVolCopy = m_Options.m_SFXVol;
                        m_bVibrationCopy = m_Options.m_bVibration;
                        m_bSpeechCopy = Program.m_SpeechManager.m_DoSpeech;
                        m_DifficultyCopy = m_Options.m_Difficulty;
                        MediaPlayer.Volume = (m_Options.m_MusicVol / 100.0f);
						SoundEffect.MasterVolume = (m_Options.m_SFXVol / 100.0f);
                        break;
                    case TEXTID.EXIT_TO_MENU:
                        m_PauseState = PAUSE_MENU.EXIT_ARE_YOU_SURE;
                        break;
                    // Drop Out only opens its confirm dialog when more than one player is in the
                    // game. The item is greyed out and skipped by the cursor otherwise.
                    case TEXTID.DROP_OUT:
                        if (Program.m_PlayerManager.NumPlayers() > 1)
                        {
                            m_PauseState = PAUSE_MENU.DROP_OUT_ARE_YOU_SURE;
                        }
                        break;
                }
            }
            else if (m_PauseState == PAUSE_MENU.EXIT_ARE_YOU_SURE)
            {
                // Leaves the pause overlay drawn through the fade-down. StateStart(MAINMENU)
                // clears m_RenderPause once the menu state begins.
                StopPause();
                m_NextState = STATE.MAINMENU;
                m_bFadeMusic = true;
                StartFade(false);
            }
            else if (m_PauseState == PAUSE_MENU.OPTIONS_INGAME)
            {
                m_PauseState = PAUSE_MENU.PAUSED;
                m_SubMenuState = TEXTID.OPTIONS_INGAME;
                m_SubMenuPosition = PAUSED_TOP + (float)(m_SubMenuState - TEXTID.RESUME) * PAUSED_OFFSET;
                m_PrevSubMenuPosition = Vector2.Zero;
                // Accepting in-game options saves the game through the load/save manager straight
                // away.
                Program.m_LoadSaveManager.SaveGame();
            }
            else if (m_PauseState == PAUSE_MENU.DROP_OUT_ARE_YOU_SURE)
            {
                Program.m_PlayerManager.DropOut(m_PauserId);
                StopPause();
                m_RenderPause = false;
            }
        }

        /// <summary>
        /// Draws the pause overlay in one SpriteBatch: a dark layer at alpha 200/255, then the page
        /// for m_PauseState, the A/B hints and the current level. It then flushes the line lists so
        /// lines drawn while paused also appear.
        /// </summary>
        private void RenderPaused()
        {
            this.m_SpriteBatch.Begin();
            Color c = new Color((byte)0, (byte)0, (byte)0, (byte)200);
            Rectangle dest = new Rectangle(640, 360, BackBufferWidth, BackBufferHeight);
            this.m_SpriteBatch.Draw(m_FadeTex, dest, null, c, 0, new Vector2(8, 8), SpriteEffects.None, 0);

            Vector2 p = PAUSED_TOP;

            if (m_PauseState == PAUSE_MENU.PAUSED)
            {
                this.m_MenuText.mColor = this.m_FrontEnd.TITLE_COL;
                this.m_MenuText.Position = p - PAUSED_TOP_OFFSET;
                this.m_MenuText.mText = GetText(TEXTID.PAUSED_TITLE);
                this.m_MenuText.Draw(m_SpriteBatch);

                this.GetMenuColour(out this.m_MenuText.mColor, TEXTID.RESUME);
                this.m_MenuText.Position = p;
                this.m_MenuText.mText = GetText(TEXTID.RESUME);
                this.m_MenuText.Draw(m_SpriteBatch);
                p += PAUSED_OFFSET;

                this.GetMenuColour(out this.m_MenuText.mColor, TEXTID.OPTIONS_INGAME);
                this.m_MenuText.Position = p;
                this.m_MenuText.mText = GetText(TEXTID.OPTIONS_INGAME);
                this.m_MenuText.Draw(m_SpriteBatch);
                p += PAUSED_OFFSET;

                if (Program.m_PlayerManager.NumPlayers() > 1)
                {
                    this.GetMenuColour(out this.m_MenuText.mColor, TEXTID.DROP_OUT);
                }
                else
                {
                    this.m_MenuText.mColor = new Color(48, 48, 48, 255);
                }
                this.m_MenuText.Position = p;
                this.m_MenuText.mText = GetText(TEXTID.DROP_OUT);
                this.m_MenuText.Draw(m_SpriteBatch);
                p += PAUSED_OFFSET;

                this.GetMenuColour(out this.m_MenuText.mColor, TEXTID.EXIT_TO_MENU);
                this.m_MenuText.Position = p;
                this.m_MenuText.mText = GetText(TEXTID.EXIT_TO_MENU);
                this.m_MenuText.Draw(m_SpriteBatch);

				DrawMenuPlane(m_SubMenuPosition);
            }
            else if (m_PauseState == PAUSE_MENU.EXIT_ARE_YOU_SURE)
            {
                p = PAUSED_ARE_YOU_SURE;
                this.m_MenuText.mColor = this.m_FrontEnd.HIGHLIGHT_COL;
                this.m_MenuText.Position = p;
                this.m_MenuText.mText = GetText(TEXTID.ARE_YOU_SURE);
                this.m_MenuText.Draw(m_SpriteBatch);
            }
            else if (m_PauseState == PAUSE_MENU.DROP_OUT_ARE_YOU_SURE)
            {
                p = PAUSED_ARE_YOU_SURE;
                this.m_MenuText.mColor = this.m_FrontEnd.HIGHLIGHT_COL;
                this.m_MenuText.Position = p;
                this.m_MenuText.mText = GetText(TEXTID.ARE_YOU_SURE);
                this.m_MenuText.Draw(m_SpriteBatch);
            }
            else if (m_PauseState == PAUSE_MENU.OPTIONS_INGAME)
            {
                this.m_MenuText.mColor = this.m_FrontEnd.TITLE_COL;
                p = OPTIONS_TOP;
                this.m_MenuText.Position = p - Options.OPTIONS_TOP_OFFSET;
                this.m_MenuText.mText = GetText(TEXTID.OPTIONS_TITLE);
                this.m_MenuText.Draw(m_SpriteBatch);

                this.GetMenuColour(out this.m_MenuText.mColor, TEXTID.INGAME_MUSIC_VOL);
                this.m_MenuText.Position = p;
                this.m_MenuText.mText = GetText(TEXTID.INGAME_MUSIC_VOL);
                this.m_MenuText.mText += string.Format("{0}", m_Options.m_MusicVol);
                this.m_MenuText.Draw(m_SpriteBatch);
                p += Options.OPTIONS_OFFSET;

                this.GetMenuColour(out this.m_MenuText.mColor, TEXTID.INGAME_SFX_VOL);
                this.m_MenuText.mText = GetText(TEXTID.INGAME_SFX_VOL);
                this.m_MenuText.mText += string.Format("{0}", m_Options.m_SFXVol);
                this.m_MenuText.Position = p;
                this.m_MenuText.Draw(m_SpriteBatch);
                p += Options.OPTIONS_OFFSET;

                this.GetMenuColour(out this.m_MenuText.mColor, TEXTID.INGAME_SPEECH);
                this.m_MenuText.mText = GetText(TEXTID.INGAME_SPEECH);
                if (Program.m_SpeechManager.m_DoSpeech)
                {
                    this.m_MenuText.mText += GetText(TEXTID.ON);
                }
                else
                {
                    this.m_MenuText.mText += GetText(TEXTID.OFF);
                }
                this.m_MenuText.Position = p;
                this.m_MenuText.Draw(m_SpriteBatch);
                p += Options.OPTIONS_OFFSET;

                this.GetMenuColour(out this.m_MenuText.mColor, TEXTID.INGAME_DIFFICULTY);
                this.m_MenuText.mText = GetText(TEXTID.INGAME_DIFFICULTY);
                // Difficulty values 1, 2 and 3 name easy, normal and hard, and any other value is
                // shown as crazy.
                if (m_Options.m_Difficulty == 1)
                {
                    this.m_MenuText.mText += GetText(TEXTID.EASY);
                }
                else if (m_Options.m_Difficulty == 2)
                {
                    this.m_MenuText.mText += GetText(TEXTID.NORMAL);
                }
                else if (m_Options.m_Difficulty == 3)
                {
                    this.m_MenuText.mText += GetText(TEXTID.HARD);
                }
                else
                {
                    this.m_MenuText.mText += GetText(TEXTID.CRAZY);
                }
                this.m_MenuText.Position = p;
                this.m_MenuText.Draw(m_SpriteBatch);
                p += Options.OPTIONS_OFFSET;

                this.GetMenuColour(out this.m_MenuText.mColor, TEXTID.INGAME_VIBRATION);
                this.m_MenuText.mText = GetText(TEXTID.INGAME_VIBRATION);
                if (m_Options.m_bVibration)
                {
                    this.m_MenuText.mText += GetText(TEXTID.ON);
                }
                else
                {
                    this.m_MenuText.mText += GetText(TEXTID.OFF);
                }
                this.m_MenuText.Position = p;
                this.m_MenuText.Draw(m_SpriteBatch);

				DrawMenuPlane(m_SubMenuPosition);
            }

			p.X = 150;
			p.Y = 495;
            if (m_PauseState == PAUSE_MENU.PAUSED)
            {
                this.m_GameText.mText = GetText(TEXTID.SELECT);
                this.m_GameText.Position = p;
                this.m_GameText.Draw(m_SpriteBatch);

                p.Y += 80.0f;
                this.m_GameText.mText = GetText(TEXTID.BACK);
                this.m_GameText.Position = p;
                this.m_GameText.Draw(m_SpriteBatch);
            }
            else
            {
                this.m_GameText.mText = GetText(TEXTID.OK);
                this.m_GameText.Position = p;
                this.m_GameText.Draw(m_SpriteBatch);

                p.Y += 80.0f;
                this.m_GameText.mText = GetText(TEXTID.CANCEL);
                this.m_GameText.Position = p;
                this.m_GameText.Draw(m_SpriteBatch);
            }

            this.m_MenuText.mText = GetText(TEXTID.LEVEL);
            this.m_MenuText.mText += string.Format("{0}", m_Level);
            this.m_MenuText.Position = new Vector2(140.0f, 70.0f);
            this.m_MenuText.mColor = m_FrontEnd.LOWLIGHT_COL;
            this.m_MenuText.Draw(m_SpriteBatch);

            this.m_SpriteBatch.End();

            this.RenderLines();
        }

        /// <summary>
        /// Gives the highlight colour to the item under the cursor and the lowlight colour to every
        /// other item.
        /// </summary>
        private void GetMenuColour(out Color c, TEXTID highlightedId)
        {
            if (highlightedId == m_SubMenuState)
                c = m_FrontEnd.HIGHLIGHT_COL;
            else
                c = m_FrontEnd.LOWLIGHT_COL;
        }

        public void CreateEmitters()
        {
        }

        /// <summary>
        /// Sets opaque blending with default depth testing and clears to a fixed sky blue, (151,
        /// 185, 248).
        /// </summary>
        private void RenderDefault()
        {
            GraphicsDevice g = this.graphics.GraphicsDevice;
            GraphicsDevice rs = this.graphics.GraphicsDevice;
            rs.BlendState = BlendState.Opaque;
            rs.DepthStencilState = DepthStencilState.Default;

			Color clear = new Color(151, 185, 248);
			g.Clear(clear);
        }

        /// <summary>
        /// Draws two additive beams whose pivot is the bottom centre of the texture, at screen Y
        /// 720 and X offsets of 540 and 740, swinging in mirror image by ±0.5 rad. Angle and
        /// position advance only when not paused, in a conversation or under the guide. At full
        /// scroll speed 0.08 * 70 = 5.6 px per frame.
        /// </summary>
        private void DrawSearchlights()
        {
            float angle = (float)Math.Sin(m_SearchlightAngle)*0.5f;
            if (!m_Paused && !Program.m_SpeechManager.ConversationActive() && !Guide.IsVisible)
            {
                m_SearchlightAngle += 0.005f;
            }
			Rectangle rect = new Rectangle(0, 0, m_SearchlightTexture.Width, m_SearchlightTexture.Height);
            Vector2 pivot = new Vector2(m_SearchlightTexture.Width / 2, m_SearchlightTexture.Height);

            m_SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
			m_SpriteBatch.Draw(m_SearchlightTexture, new Vector2(m_SearchlightPosition + 740,  720), rect,  Color.White, angle, pivot, 1, SpriteEffects.None, 0);
			m_SpriteBatch.Draw(m_SearchlightTexture, new Vector2(m_SearchlightPosition + 540,  720), rect,  Color.White, -angle, pivot, 1, SpriteEffects.None, 0);
            m_SpriteBatch.End();

            if (!m_Paused && !Program.m_SpeechManager.ConversationActive() && !Guide.IsVisible)
            {
                if (m_bScroll)
                {
                    m_SearchlightPosition -= m_ScrollSpeed * 70.0f;
                }
                if (m_SearchlightPosition < -1000)
                {
                    m_SearchlightPosition = BackBufferWidth + 500;
                }
            }
        }

        /// <summary>
        /// The in-game 3D pass. Shadow casters are drawn into the depth target first, then the
        /// screen is cleared to fog. After that come the ocean, background pair, layer-1 enemies,
        /// particles, then layer-0 enemies and players, avatars, and finally a sketch texture over
        /// the whole screen.
        /// </summary>
        private void RenderCelShadedModels()
        {
            GraphicsDevice g = this.graphics.GraphicsDevice;
			GraphicsDevice rs = this.graphics.GraphicsDevice;
			rs.RasterizerState = RasterizerState.CullCounterClockwise;
            rs.BlendState = BlendState.Opaque;
            rs.DepthStencilState = DepthStencilState.Default;
			base.GraphicsDevice.SamplerStates[0] = SamplerState.PointWrap;

			// First pass: players and shadow-casting enemies are drawn into the 2048x2048 depth
			// target, using their LOD models.
			if (m_bShadows)
			{
				GraphicsDevice device = this.graphics.GraphicsDevice;
				device.BlendState = BlendState.Opaque;
				device.DepthStencilState = DepthStencilState.Default;

				//
				// Render into the shadow target, which has its own depth buffer
				//
				base.GraphicsDevice.SetRenderTarget(SHAD_shadowRenderTarget);

				//
				// Clear everything as white (max depth)
				//
				base.GraphicsDevice.Clear(Color.White);

				SHAD_effect.CurrentTechnique = SHAD_CreateShadowTechnique;

                int i;
                
                for (i = 0; i < PlayerManager.MAX_PLAYERS; i++)
                {
					if (Program.m_PlayerManager.m_Player[i].m_Id != -1)
					{
						DrawModelShadowCasters(Program.m_PlayerManager.m_Player[i]);
					}
                }

                for (i = 0; i < EnemyManager.MAX_ENEMIES; i++)
                {
                    if (Program.m_EnemyManager.m_Enemy[i].m_Id != -1 && Program.m_EnemyManager.m_Enemy[i].m_ModelLOD != null && Program.m_EnemyManager.m_Enemy[i].m_bCastShadows)
                    {
                        DrawModelShadowCasters(Program.m_EnemyManager.m_Enemy[i]);
                    }
                }				
				// Going back to the back buffer ends the depth pass. The target is then kept as
				// SHAD_shadowMap for the ShadowMap parameter of the cel-shaded draws below.
				base.GraphicsDevice.SetRenderTarget(null);

				this.SHAD_shadowMap = SHAD_shadowRenderTarget;
			}
			
            g.Clear(new Color(m_Fog));
			
			if (m_bUseOcean)
			{
				m_Ocean.Draw(m_GameTime);
			}


			String s;
            if (TOON_Settings.EnableToonShading)
            {
                s = "Toon";
            }
            else
            {
				s = "Lambert";
            }

            rs.DepthStencilState = DepthStencilState.Default;
            // Models are drawn with non-premultiplied alpha blending, and the depth state is reset
            // after the particle sprites because SpriteBatch changes it.
            rs.BlendState = BlendState.NonPremultiplied;

			if (m_BackgroundManager.m_Background[0].m_Model != null)
			{
				this.DrawModelCelShaded(m_BackgroundManager.m_Background[0], s);
				this.DrawModelCelShaded(m_BackgroundManager.m_Background[1], s);
			}

            // Layer-1 enemies are drawn before the particles, so particles can appear over them.
            // Layer-0 enemies and players are drawn after.
            for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
            {
                if (Program.m_EnemyManager.m_Enemy[i].m_Id != -1 && Program.m_EnemyManager.m_Enemy[i].m_Layer == 1)
                {
                    DrawModelCelShaded(Program.m_EnemyManager.m_Enemy[i], s);
                }
            }
            m_SpriteBatch.Begin();
            Program.m_ParticleManager.Render();
            m_SpriteBatch.End();
            rs.DepthStencilState = DepthStencilState.Default;

			if (m_bCelShaded)
			{
				// Draw the enemies
				for (int i = 0; i < EnemyManager.MAX_ENEMIES; i++)
				{
                    if (Program.m_EnemyManager.m_Enemy[i].m_Id != -1 && Program.m_EnemyManager.m_Enemy[i].m_Layer == 0)
					{
						DrawModelCelShaded(Program.m_EnemyManager.m_Enemy[i], s);
					}
				}
				for (int i = 0; i < PlayerManager.MAX_PLAYERS; i++)
				{
					if (Program.m_PlayerManager.m_Player[i].m_Id != -1)
					{
		                DrawModelCelShaded(Program.m_PlayerManager.m_Player[i], s);
	                }
                }
			}

			Program.m_PlayerManager.RenderAvatars();

            if (m_Level == 5)
            {
                // On level 5 the counter runs from 6 down past 0, so a new random offset from 0 to
                // 299 is picked every 7 frames. The source crop then grows with the offset: 100
                // gives (100, 100, 500, 500).
                m_JitterCnt--;
                if (m_JitterCnt < 0)
                {
                    m_Jitter = m_Rand.Next(300);
                    m_JitterCnt = 6;
                }
                Rectangle rc = new Rectangle(m_Jitter, m_Jitter, 400 + m_Jitter, 400 + m_Jitter);
                this.m_SpriteBatch.Begin();
                this.m_SpriteBatch.Draw(sketchTexture, new Rectangle(0, 0, BackBufferWidth, BackBufferHeight), rc, new Color(1, 1, 1, 0.25f));
                this.m_SpriteBatch.End();
            }
            else
            {
                this.m_SpriteBatch.Begin();
                this.m_SpriteBatch.Draw(sketchTextureFade, new Rectangle(0, 0, BackBufferWidth, BackBufferHeight), new Color(1, 1, 1, 0.1f));
                this.m_SpriteBatch.End();
            }
		}

		/// <summary>
		/// Draws a model through its effects' named technique. The world matrix for each mesh is:
		/// mesh spin, bone transform, yaw/pitch/roll from m_Rotation (Y, X, Z), uniform scale, then
		/// translation by position plus shake, with m_ZDistance as depth. The effect must expose
		/// World, View, Projection, Flash, g_FogColor, LightViewProj and ShadowMap.
		/// </summary>
		public void DrawModelCelShaded(Actor gameobject, String effectTechniqueName)
        {
			// Look up the bone transform matrices.
			Matrix[] bones = gameobject.m_Transforms;

			// Draw the model.
			foreach (ModelMesh mesh in gameobject.m_Model.Meshes)
			{

				foreach (Effect effect in mesh.Effects)
				{
					effect.CurrentTechnique = effect.Techniques[effectTechniqueName];

                    Vector3 translation = Vector3.Zero;
					translation.X = gameobject.m_Position.X + gameobject.m_ShakeVec.X;
					translation.Y = gameobject.m_Position.Y + gameobject.m_ShakeVec.Y;
                    translation.Z = gameobject.m_ZDistance;

                    float angleZ = gameobject.m_Rotation.Z;

					// Meshes are animated by name: Mesh01's roll is replaced by m_PropRot, Mesh02
					// spins about Z at half that rate, Mesh03 spins about X at three times the
					// rate, and Wheel01 and Wheel02 turn by m_BoneRot.
					if (mesh.Name == "Mesh01")
					{
						angleZ = m_PropRot;
					}

                    float angleX = gameobject.m_Rotation.X;
                    float angleY = gameobject.m_Rotation.Y;

                    Matrix mx = Matrix.Identity;
                    if (mesh.Name == "Mesh02")
                    {
                        mx = Matrix.CreateRotationZ(m_PropRot * 0.5f);
                    }
                    if (mesh.Name == "Mesh03")
                    {
                        mx = Matrix.CreateRotationX(m_PropRot * 3);
                    }
					if (mesh.Name == "Wheel01" || mesh.Name == "Wheel02")
					{
						mx = Matrix.CreateRotationX(m_BoneRot);
					}
                    Matrix wm = mx * bones[mesh.ParentBone.Index] * 
								Matrix.CreateFromYawPitchRoll(angleY, angleX, angleZ) *
                                Matrix.CreateScale(gameobject.m_fScale) * Matrix.CreateTranslation(translation);

					// Records where a mesh named Bucket01 is in the world, in m_BonePos, for code
					// outside the draw.
					if (mesh.Name == "Bucket01")
					{
						m_BonePos = wm.Translation;
					}

                    effect.Parameters["World"].SetValue(wm);
					effect.Parameters["View"].SetValue(Program.m_CameraManager3D.m_CameraViewMatrix);
					effect.Parameters["Projection"].SetValue(Program.m_CameraManager3D.m_CameraProjectionMatrix);
                    effect.Parameters["Flash"].SetValue(gameobject.m_FlashModel);
					effect.Parameters["g_FogColor"].SetValue(m_Fog);
					effect.Parameters["LightViewProj"].SetValue(SHAD_lightViewProjection);
					effect.Parameters["ShadowMap"].SetValue(SHAD_shadowMap);
				}

				mesh.Draw();
			}
		}
		
		/// <summary>
		/// Swaps a model's BasicEffects for clones of replacementEffect and copies each one's
		/// texture and texture flag. A dictionary gives every distinct source effect exactly one
		/// clone, even when meshes share it. The first mesh whose effect already uses a Lambert,
		/// Toon or DisplacementMapped technique stops the whole call, so a converted model is left
		/// as it is.
		/// </summary>
		public static void ChangeEffectUsedByModel(Model model, Effect replacementEffect)
		{
			Dictionary<Effect, Effect> effectMapping = new Dictionary<Effect, Effect>();
			foreach (ModelMesh mesh in model.Meshes)
			{
				if (mesh.Effects[0].CurrentTechnique.Name == "Lambert")
				{
					return;
				}
				if (mesh.Effects[0].CurrentTechnique.Name == "Toon")
				{
					return;
				}
				if (mesh.Effects[0].CurrentTechnique.Name == "DisplacementMapped")
				{
					return;
				}
				// The foreach casts every effect to BasicEffect, so a mesh carrying any other
				// effect type throws an InvalidCastException here.
				foreach (BasicEffect oldEffect in mesh.Effects)
				{
					if (!effectMapping.ContainsKey(oldEffect))
					{
						Effect newEffect = replacementEffect.Clone();

						newEffect.Parameters["Texture"].SetValue(oldEffect.Texture);
						newEffect.Parameters["TextureEnabled"].SetValue(oldEffect.TextureEnabled);

						effectMapping.Add(oldEffect, newEffect);
					}
				}

				foreach (ModelMeshPart meshPart in mesh.MeshParts)
				{
					meshPart.Effect = effectMapping[meshPart.Effect];
				}
			}
		}

		/// <summary>
		/// Fits an orthographic light camera around the camera frustum. It rotates the frustum
		/// corners into light space, takes their bounding box, and puts the light at the centre of
		/// the box's near face, converted back to world space. It looks along -lightDir, with a
		/// depth range of ±box depth, so the whole box fits.
		/// </summary>
		private Matrix CreateLightViewProjectionMatrix()
		{
			var lightRotation = Matrix.CreateLookAt(Vector3.Zero,
									-lightDir,
									Vector3.Up);

			var frustumCorners = cameraFrustum.GetCorners();

			// transform frustum from world to light space
			for (int i = 0; i < frustumCorners.Length; i++)
			{
				frustumCorners[i] = Vector3.Transform(frustumCorners[i], lightRotation);
			}

			var cameraBoundingBox = BoundingBox.CreateFromPoints(frustumCorners);

			var lightBoxDimensions = cameraBoundingBox.Max - cameraBoundingBox.Min;
			var halfFrustum = lightBoxDimensions / 2;

			// set up our bounding box to contain the entire depth of our view frustum
			var lightBoxCenter = cameraBoundingBox.Min + halfFrustum;
			lightBoxCenter.Z = cameraBoundingBox.Min.Z;

			// translate center back to world space
			lightBoxCenter = Vector3.Transform(lightBoxCenter, Matrix.Invert(lightRotation));

			// create the view matrix for the light
			var lightView = Matrix.CreateLookAt(lightBoxCenter,
								lightBoxCenter - lightDir,
								Vector3.Up);


			// create the projection matrix for the light
			// the projection is orthographic since we are using a directional light
			var lightProjection = Matrix.CreateOrthographic(lightBoxDimensions.X, lightBoxDimensions.Y, -lightBoxDimensions.Z, lightBoxDimensions.Z);

			return (lightView * lightProjection);
		}

		/// <summary>
		/// Writes one actor's light-space depth using its LOD model and the shadow technique's
		/// first pass. The world matrix matches DrawModelCelShaded's except that only Mesh01 and
		/// Mesh02 spin. Bone indices of the LOD meshes are looked up in the full model's
		/// m_Transforms, so the two bone layouts must line up.
		/// </summary>
		public void DrawModelShadowCasters(Actor gameobject)
		{
			Matrix[] bones = gameobject.m_Transforms;
			foreach (ModelMesh mesh in gameobject.m_ModelLOD.Meshes)
			{
				Vector3 translation = Vector3.Zero;
				translation.X = gameobject.m_Position.X + gameobject.m_ShakeVec.X;
				translation.Y = gameobject.m_Position.Y + gameobject.m_ShakeVec.Y;
				translation.Z = gameobject.m_ZDistance;

				float angleZ = gameobject.m_Rotation.Z;

				if (mesh.Name == "Mesh01")
				{
					angleZ = m_PropRot;
				}

				float angleY = gameobject.m_Rotation.Y;

				Matrix mx = Matrix.Identity;
				if (mesh.Name == "Mesh02")
				{
					mx = Matrix.CreateRotationZ(m_PropRot * 0.5f);
				}

				Matrix wm = mx * bones[mesh.ParentBone.Index] *
							Matrix.CreateFromYawPitchRoll(angleY, gameobject.m_Rotation.X, angleZ) *
							Matrix.CreateScale(gameobject.m_fScale) * Matrix.CreateTranslation(translation);

				SHAD_effect.Parameters["World"].SetValue(wm);
				SHAD_effect.Parameters["LightViewProj"].SetValue(SHAD_lightViewProjection);
				SHAD_effect.CurrentTechnique.Passes[0].Apply();

				// Render the mesh
				foreach (ModelMeshPart meshpart in mesh.MeshParts)
				{
					this.GraphicsDevice.SetVertexBuffer(meshpart.VertexBuffer);
					this.GraphicsDevice.Indices = meshpart.IndexBuffer;
					// Parts with no primitives are skipped before the indexed draw.
					if (meshpart.PrimitiveCount > 0) this.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshpart.VertexOffset, meshpart.StartIndex, meshpart.PrimitiveCount);

				}
			}
		}
		
		/// <summary>
		/// Must run inside SpriteBatch Begin and End. It draws one frame of the plane strip 78 px
		/// left of and 10 px above the menu item, advancing a frame every 4 calls. With a 1024-wide
		/// texture each frame is 64 px, frame 3 starts at x = 192, and one loop of the animation
		/// takes 64 calls.
		/// </summary>
		public void DrawMenuPlane(Vector2 pos)
		{
			pos.X = pos.X - 78;
			pos.Y = pos.Y - 10.0f;
			Rectangle source = new Rectangle(m_MenuPlaneFrame * (m_MenuPlaneTexture.Width / MENUPLANE_FRAMES), 0, (m_MenuPlaneTexture.Width / MENUPLANE_FRAMES), m_MenuPlaneTexture.Height);
			m_SpriteBatch.Draw(m_MenuPlaneTexture, pos, source, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
			m_MenuPlaneRate--;
			if (m_MenuPlaneRate <= 0)
			{
				m_MenuPlaneRate = 4;
				m_MenuPlaneFrame++;
				if (m_MenuPlaneFrame >= MENUPLANE_FRAMES)
				{
					m_MenuPlaneFrame = 0;
				}
			}
		}
        /// <summary>
        /// Adds a medal and turns a full set into an extra life, resetting the count. A set is 10
        /// on easy, 30 on difficulty 3 and above, and 20 otherwise, so on normal the 20th medal
        /// gives a life.
        /// </summary>
        public void GiveMedal()
        {
            m_Medals++;
            int target = 20;

            if (m_Options.m_Difficulty == Options.DIFFICULTY_EASY)
                target = 10;
            else if (m_Options.m_Difficulty >= 3)
                target = 30;

            if (m_Medals >= target)
            {
                m_Lives++;
                m_Medals = 0;
                CreateExtraLifeEmitter();
                Program.m_SoundManager.Play((int)SoundManager.SFX.KiTingSound);
            }
        }

        /// <summary>
        /// Spawns two bursts at screen point (550, 600): ten "EXTRA LIFE!" text particles launched
        /// upward at -13 with 0.2 gravity and a 5000 life, then a 25-particle cloud scattered with
        /// random velocity up to 8 and a 1000 life.
        /// </summary>
        public void CreateExtraLifeEmitter()
        {
            Vector2 p = new Vector2(550, 600.0f);
            EmitterDef shockwaveEmitter = new EmitterDef();
            shockwaveEmitter.m_Acceleration = new Vector2(0, 0.2f);	// accel
            shockwaveEmitter.m_fFrameRate = 0.0333f;
            shockwaveEmitter.m_fLife = 5000;	// life time
            shockwaveEmitter.m_Friction = new Vector2(1, 1);	// decreases as it comes out.. set to 1 here cos its a burst
            shockwaveEmitter.m_Image = null;
            shockwaveEmitter.m_fRate = 10.0f;	// rate for generating particles
            shockwaveEmitter.m_NumFrames = 0;
            shockwaveEmitter.m_NumParticles = 10;
            shockwaveEmitter.m_Origin = new Vector2(0, 0);	// don't know, some sort of offset
            shockwaveEmitter.m_Position = p;	// emitter position
            shockwaveEmitter.m_Velocity = new Vector2(-1, -13);	// initial velocity of particle
            shockwaveEmitter.m_VelocityVar = new Vector2(5, 2);	// variable of particle
            shockwaveEmitter.m_Colour = Color.White;
            shockwaveEmitter.m_fRotation = 0;
            shockwaveEmitter.m_Track = null;
            shockwaveEmitter.m_Flags = (uint)ParticleFlag.TEXT;
            shockwaveEmitter.m_Offset.X = m_Rand.Next(-10, 10);
			shockwaveEmitter.m_Offset.Y = m_Rand.Next(-40, 0);
            shockwaveEmitter.m_fScale = 1.0f;
            shockwaveEmitter.m_Font = this.m_GameText;
            shockwaveEmitter.m_String = this.GetText(TEXTID.EXTRALIFE);
            shockwaveEmitter.m_EmitterVelocity = Vector2.Zero;
            shockwaveEmitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(shockwaveEmitter);

            shockwaveEmitter.m_Acceleration = new Vector2(0, 0);
            shockwaveEmitter.m_fFrameRate = 0.0333f;
            shockwaveEmitter.m_fLife = 1000;
            shockwaveEmitter.m_fRate = 0;
            shockwaveEmitter.m_Friction = new Vector2(1, 1);// a cloud doesnt decrease
            shockwaveEmitter.m_Image = null;
            shockwaveEmitter.m_NumFrames = 0;
            shockwaveEmitter.m_NumParticles = 25;
            shockwaveEmitter.m_Origin = new Vector2(0, 0);
            shockwaveEmitter.m_Position = p;
            shockwaveEmitter.m_Velocity = new Vector2(0, 0);
            shockwaveEmitter.m_VelocityVar = new Vector2(8, 8);
            shockwaveEmitter.m_Colour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            shockwaveEmitter.m_fRotation = 0.01f;
            shockwaveEmitter.m_Track = null;
            shockwaveEmitter.m_Flags = (uint)ParticleFlag.RANDOM_VELOCITY;       // cast away the cloud the frame after its created
            shockwaveEmitter.m_Offset = Vector2.Zero;
            shockwaveEmitter.m_fScale = 1.0f;
            shockwaveEmitter.m_Font = null;
            shockwaveEmitter.m_String = null;
            shockwaveEmitter.m_EmitterVelocity = Vector2.Zero;
            shockwaveEmitter.m_EmitterAcceleration = Vector2.Zero;
            Program.m_ParticleManager.Create(shockwaveEmitter);
        }

        /// <summary>
        /// Score multiplier by difficulty: 1 for easy and normal, 2 for values 3 and 4, and 1 for
        /// anything else.
        /// </summary>
        public int DifficultyScoreMultiplier()
        {
            switch (m_Options.m_Difficulty)
            {
                case 1:
                    return 1;
                case 2:
                    return 1;
                case 3:
                    return 2;
                case 4:
                    return 2;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Checks the pressed state of X, not a press edge, so it fires on every update while X is
        /// held and the guide is hidden. It follows the same route as the buy screen: the
        /// marketplace, a 10 s permission message, or the sign-in prompt.
        /// </summary>
        public void CheckInGamePurchase()
        {
            if (Program.m_PlayerManager.GetPrimaryPlayer() != null)
            {
                if (Program.m_PlayerManager.GetPrimaryPlayer().m_GamepadState.Buttons.X == ButtonState.Pressed && !Guide.IsVisible)
                {
                    if (CanPurchaseContent(m_PlayerOnePadId))
                        Guide.ShowMarketplace(m_PlayerOnePadId);
                    else if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[m_PlayerOnePadId] != null)
                        Program.m_App.m_PermissionTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 10000;
                    else
                        Guide.ShowSignIn(1, true);
                }
            }
        }
	}
}
