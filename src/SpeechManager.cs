/*
 * Plays scripted dialogue scenes as speech bubbles shown one at a time between black letterbox
 * bars. Update runs every frame. While no conversation is active it calls CheckConversations,
 * which starts the tower conversations for the current level once each. While one is active, A
 * advances through Next and B skips. Reaching the closing bubble or skipping starts a 500 ms
 * closing phase, after which the conversation is flagged ended. Render draws the bars at the
 * height Update animates, then a bubble placed near its speaker through FindPosByType and
 * BubbleBounds, with the text wrapped into six fixed-width rows. m_Conversation, m_Bubble and
 * m_bEnding are the playback state these methods share, and m_ConvStarted/m_ConvEnded keep
 * per-conversation progress until ResetAll.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AppNamespace
{
    /// <summary>
    /// Holds both the dialogue scripts and the playback state, with at most one conversation active
    /// at a time; m_Conversation of -1 means idle.
    /// </summary>
    class SpeechManager
    {

		/// <summary>
		/// Each value is both the index of its script in Conversation and its slot in
		/// m_ConvStarted/m_ConvEnded, so the order here must match the order of the array. The 34
		/// values run from 0 to 33.
		/// </summary>
		public enum ConvName 
		{
				/// <summary>
				/// Started by CheckConversations on the first idle update, whatever the level.
				/// </summary>
				Conv_L1_Tower=0,
				Conv_L1_Weevil_Enter,
				Conv_L1_Weevil_Missiles,
				Conv_L1_Weevil_Leave,
				/// <summary>
				/// The explicit 4 equals the position the value would get anyway, so the values
				/// after it still line up with the array entries.
				/// </summary>
				Conv_L2_Tower=4,
				Conv_L2_THeli_Enter,
				Conv_L2_THeli_Fire,
				Conv_L2_THeli_Deploy_Ice_Cream,
				Conv_L2_THeli_Ice_Cream,
				Conv_L2_THeli_End,
				Conv_L3_Tower,
				Conv_L4_Tower,
				Conv_L4_Digger_Enter,
				Conv_L4_Digger_Leave,
				Conv_L5_Tower,
				Conv_L5_Tower_End,
				Conv_L6_Tower,
				Conv_L6_Tower_End,
				Conv_L7_Tower,
				Conv_L7_Tower_End,
				Conv_L8_Tower,
				Conv_L8_JeepBoss_Enter,
				Conv_L8_JeepBoss_Leave,
				Conv_L9_Tower,
				Conv_L9_Tower_End,
				Conv_L10_Tower,
				Conv_L10_HeliBoss_Enter,
				Conv_L10_HeliBoss_Leave,
				Conv_L11_Tower,
				Conv_L11_Tower_End,
				Conv_L12_Tower,
				Conv_L12_Weevil_Enter,
				Conv_L12_Weevil_Missiles,
				/// <summary>
				/// Highest value; Debug stops after starting this one.
				/// </summary>
				Conv_L12_Weevil_Zoom
		} ;

		/// <summary>
		/// One line of dialogue. Every script in Conversation ends with a closing bubble whose
		/// fields are all -1, and Next detects it from m_Position.X alone.
		/// </summary>
		public class SpeechBubble
		{
				/// <summary>
				/// Split on single spaces by RenderBubble. Each extra space becomes an empty word,
				/// which takes up one character of row width and 16 pixels.
				/// </summary>
				public string m_Text;
				/// <summary>
				/// Read only when m_Flags is 0. Otherwise FindPosByType supplies the anchor and
				/// this value is ignored.
				/// </summary>
				public Vector2 m_Position;
				/// <summary>
				/// Bit set from SPEECH_LEFT/RIGHT/CENTRE that picks the bubble texture and the
				/// width BubbleBounds clamps with.
				/// </summary>
				public int m_Style;
				public int m_SFX;
				/// <summary>
				/// Speaker bits from SPEECH_BEANO..SPEECH_TOWER; any positive value makes
				/// RenderBubbleGraphic anchor the bubble on that speaker.
				/// </summary>
				public int m_Flags;
				
				public SpeechBubble(string t,int x,int y,int style,int sfx,int flags)
				{
						m_Text = t;
						m_Position.X = x;
						m_Position.Y = y;
						m_Style = style;
						m_SFX = sfx;
						m_Flags = flags;
				}				
		}
		
		/// <summary>
		/// Size of the progress arrays, above the 34 scripts, so every ConvName index fits.
		/// </summary>
		const int MAX_CONVS = 64;
		/// <summary>
		/// Pixel gap from the bubble texture's top edge to the first text row, before CentreY
		/// shifts the text down.
		/// </summary>
		const int LINE1_Y = 60;

		/// <summary>
		/// The screen the bubbles and letterbox bars are laid out on (the 1280x720 back buffer).
		/// </summary>
		class GC
		{
				public const int mWIDTH = 1280;
				public const int mHEIGHT = 720;
		}

		//style flags		
		const int SPEECH_LEFT  = 0x0001;
		/// <summary>
		/// RenderBubbleGraphic tests LEFT, then RIGHT; a style with neither bit, such as
		/// SPEECH_CENTRE, draws the centre texture. BubbleBounds uses the right texture's width for
		/// any style without the LEFT bit.
		/// </summary>
		const int SPEECH_RIGHT = 0x0002;
		const int SPEECH_CENTRE= 0x0004;

		//flags
		const int SPEECH_BEANO    	 = 0x0001;
		/// <summary>
		/// FindPosByType tests these speaker bits in declaration order. A later match overwrites an
		/// earlier one, except that tower and landing return as soon as a tower object is found.
		/// </summary>
		const int SPEECH_DRWEEVIL 	 = 0x0002;
		const int SPEECH_THELI    	 = 0x0004;
		const int SPEECH_THELI2   	 = 0x0008;
		const int SPEECH_JEEPBOSS 		 = 0x0010;
		const int SPEECH_HELIBOSS 		 = 0x0020;
		/// <summary>
		/// Anchors on the same tower objects as SPEECH_TOWER, with an x offset of 1 instead of 0.
		/// </summary>
		const int SPEECH_LANDING   	 = 0x0040;
		const int SPEECH_TOWER    	 = 0x0080; 

        /// <summary>
        /// Character budget for each of the six text rows; the middle rows take more characters.
        /// Its length of 6 is also the row count CentreY centres within.
        /// </summary>
        int[] LineLen = { 17, 21, 22, 22, 21, 17 };
        /// <summary>
        /// Pixel indent from the bubble's left edge for each row; rows with a smaller budget start
        /// further in.
        /// </summary>
        int[] LineX = { 45, 35, 25, 25, 35, 45 };
		
        /// <summary>
        /// Indexed as Conversation[(int)ConvName][bubble]. Each inner array must end with the all
        /// -1 bubble, because Next advances m_Bubble until it reaches it and nothing else bounds
        /// the index. Only bubbles with flags 0 use their own coordinates, which is why the
        /// gold-digger lines carry 750,200.
        /// </summary>
        public SpeechBubble[][] Conversation = {
           //OPENING
            new SpeechBubble [] {
				new SpeechBubble("tower to beano! come in beano!    press (A) to continue or (B) to skip.",200,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("beano here, go ahead tower.",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("beano this is a priority one message...",200,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("dr weevil has escaped from his maximum security  prison for insane, diabolical, megalomaniacs!",200,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("we need your help to stop dr weevil from executing another of his dastardly plans!",200,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("roger that tower, ready for takeoff!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("beano - one more thing before you go. you fly using the LEFT STICK and fire with the (A) button.",200,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("try and shoot all the enemies in a squad and they will drop a medal - medals earn extra lives!",200,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("i usually do this sort of thing just for the honour.",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("well think of them as medals of honour then!",200,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("haha very funny!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("who's that in your pilot seat, the one wearing the funny outfit?",200,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("that's my avatar. i let them tag along for the adventure.",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("do they always look as weird as that?",200,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("not always, just this one!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("oh! ok, well, time for take off! good luck up there!",200,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			 },
           //DR WEEVIL INTRO LEVEL 1
            new SpeechBubble [] {
				new SpeechBubble("game's over, give yourself up dr weevil!",50,50,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("try and stop me old bean! moohahaha!",150,50,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("well if you insist, pinko!",50,50,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("hey i'm not pink, i'm cerise!",50,50,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("i don't care if you're peach puff, you're going down!",50,50,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},
            //DR WEEVIL ENDING LEVEL 1
            new SpeechBubble [] {
				new SpeechBubble("you are beaten dr weevil, surrender!",50,50,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("that's what you think! moohahaha!",150,50,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("i just knew he was gonna say that...",50,50,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			 },

            //DR WEEVIL ENDING LEVEL 1 - SUCCESS
            new SpeechBubble [] {
				new SpeechBubble("wow i'm impressed! you're tougher than you look, beanbag!",50,50,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("too tough for you mr pinky!",150,50,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("we'll see about that, in a later level!         moohoohahaha!",50,50,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			 },

            //TOWER DEBRIEF?
            new SpeechBubble [] {
				new SpeechBubble("tower to beano! come in beano!",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("beano here, go ahead tower.",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("you know if you get shot down, you can tap the (A) button quickly to recover.",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("thanks tower, that's a handy tip! ...i just wish you mentioned it earlier!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("umm I was wondering, do I get a parachute too?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("naa, parachutes are for pessimists, just try not to hit anything!",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("we've also created a special pickup for you to use this time.",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("oh yeah? is it more points? i like points.",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("no, it's a giant magnet you can use to pickup enemies.",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("if i wanted to pickup enemies i'd have become a politician!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("it can be used to your advantage, if you hold it above tanks you can pick them up.",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("roger that tower, ready for takeoff!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

		//TWO HELICOPTERS INTRO LEVEL 2
            new SpeechBubble [] {
				new SpeechBubble("fit like? dr weevil sent us to stop yae!",0,0,SPEECH_RIGHT,0,SPEECH_THELI2),
				new SpeechBubble("wow look at you guys, and i thought the pink helicopter looked bad!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("nuthin' wrang wi a wee bit o tartan, eh rab?",0,0,SPEECH_RIGHT,0,SPEECH_THELI2),
				new SpeechBubble("aye that's right ryan, in fact i reckon some would  look good on him, hehe!",0,0,SPEECH_CENTRE,0,SPEECH_THELI),
				new SpeechBubble("let's show him then...",0,0,SPEECH_RIGHT,0,SPEECH_THELI2),
				new SpeechBubble("chaaaaaaaarge!",0,0,SPEECH_CENTRE,0,SPEECH_THELI),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},
		//TWO HELICOPTERS INTRO LEVEL 2
            new SpeechBubble [] {
				new SpeechBubble("rab this isnae workin', can we try somethin' else?",0,0,SPEECH_RIGHT,0,SPEECH_THELI2),
				new SpeechBubble("dinny worry, that wiz only stage one, we're a three stage boss, so that means...",0,0,SPEECH_CENTRE,0,SPEECH_THELI),
				new SpeechBubble("we've still got two more chances tae skelp him!",0,0,SPEECH_CENTRE,0,SPEECH_THELI),
				new SpeechBubble("so whit shall we dae now?",0,0,SPEECH_RIGHT,0,SPEECH_THELI2),
				new SpeechBubble("just shoot the bampot wi yer laser!",0,0,SPEECH_CENTRE,0,SPEECH_THELI),
				new SpeechBubble("alright alright, dinny greet!",0,0,SPEECH_RIGHT,0,SPEECH_THELI2),
				new SpeechBubble("!?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},
			//TWO HELICOPTERS INTRO LEVEL 2
            new SpeechBubble [] {
				new SpeechBubble("ack, that didnae work either!",0,0,SPEECH_RIGHT,0,SPEECH_THELI2),
				new SpeechBubble("look guys, why don't you just give up, eh?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("naw, we've got one more chance tae jib yae!",0,0,SPEECH_CENTRE,0,SPEECH_THELI),
				new SpeechBubble("aye watch this!",0,0,SPEECH_RIGHT,0,SPEECH_THELI2),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},


			//TWO HELICOPTERS END LEVEL 2
            new SpeechBubble [] {
				new SpeechBubble("what on earths that, the return of the ice cream wars?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("naw, we call this little number the highland fling!",0,0,SPEECH_CENTRE,0,SPEECH_THELI),
				new SpeechBubble("ok, so let's dance!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

			//TWO HELICOPTERS LOSE LEVEL 2
            new SpeechBubble [] {
				new SpeechBubble("ack, he got us rab!",0,0,SPEECH_RIGHT,0,SPEECH_THELI2),
				new SpeechBubble("yeah, but do you think our dialog was as bad as that scottish bloke in V for vendetta graphic novel?",0,0,SPEECH_CENTRE,0,SPEECH_THELI),
				new SpeechBubble("na, that character was just vile veneniferous verbicide.",0,0,SPEECH_RIGHT,0,SPEECH_THELI2),
				new SpeechBubble("aye that's true, tattie bye!",0,0,SPEECH_CENTRE,0,SPEECH_THELI),
				new SpeechBubble("sorry guys i have to continue on my mission, well plaid! hehe!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //BOMBING RUN INTRO
            new SpeechBubble [] {
				new SpeechBubble("tower to beano! come in beano!",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("beano here, go ahead tower.",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("this time we need you to make a bombing run! you can pick up a bomb by flying down to it.",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("once you have it attached you can drop it by pressing the (B) button.",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("we want you to bomb surface to air missile bases with it.",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("if you blow it up the missiles won't launch when you fly over them...",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("but if you don't, the missiles will all launch and it's goodnight beano!",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("yeah thanks tower, that's very reassuring!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("just remember if you do get shot down to keep hitting (A) to recover!",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("ok i'll do that.",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("one more thing beano... when you reach the end of this level you should land on the runway.",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("if you manage to land you will get a bonus, happy landings!",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("roger that tower, ready for takeoff!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //BOMBING RUN END
            new SpeechBubble [] {
				new SpeechBubble("tower to beano! come in beano!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("beano here, go ahead tower.",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("did you hear about the enemy plane that got it's    left wing blown off?",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("no? sounds painful...",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("yeah, but they're all right now! hahaha!",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("enough bad jokes, let's get going!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("ok, but remember to press (Y) to give me a wave! and if you want to re-paint your plane press (RB)!",0,0,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //GOLD DIGGER INTRO
            new SpeechBubble [] {
				new SpeechBubble("so we meet at last beano.",750,200,SPEECH_RIGHT,0,0),
				new SpeechBubble("who are you, scoop?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("they call me gold-digger and i'm going to bury you!",750,200,SPEECH_RIGHT,0,0),
				new SpeechBubble("you'll be digging your own grave today i think!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("we'll see about that.",750,200,SPEECH_RIGHT,0,0),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //GOLD DIGGER LEAVE
            new SpeechBubble [] {
				new SpeechBubble("you've won! i don't understand it!",750,200,SPEECH_RIGHT,0,0),
				new SpeechBubble("maybe it's because i used to dig for gold as well.",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("really?",750,200,SPEECH_RIGHT,0,0),
				new SpeechBubble("yeah, but it didn't pan out! haha!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("man, that was bad, but i dig it.",750,200,SPEECH_RIGHT,0,0),
				new SpeechBubble("i know you do, get outta here!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //LEVEL 5 INTRO
            new SpeechBubble [] {
				new SpeechBubble("dr weevil has turned the world into some sort of 80's music video using his Altered Images weapon!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("Looks like it's the The Final Countdown and he'll have to Take On Me!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("you're Simply The Best but We Don't Need Another Hero!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("well, You Gotta Have Faith, tower but Don't Leave Me This Way!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("Everybody Wants To Rule The World and we're Living On A Prayer!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("sure, it's a Mad World but The Only  Way Is Up and i don't want to take these Broken Wings!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("don't worry beano, you are a Spirit In The Sky and I'm Never Gonna Give You Up!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("I Should Be So Lucky, Lucky Lucky Lucky...",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

            //LEVEL 5 MESSAGE - SUCCESS
            new SpeechBubble [] {
				new SpeechBubble("i think you've done it! you've driven back the enemies and the effect is wearing off!",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("with Every Breath You Take we see more of dr weevil in his True Colours, Shining Through!",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("that's great, but Did He Really Want To Hurt Me? Did He Really Want To Make Me Cry?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("In The Heat Of The Moment i may have been Knock, Knock, Knockin' On Heaven's Door but...",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("now it's over i see that Love Is A Battlefield!",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("What's Love Got To Do, Got To Do With It?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("i'm not sure, but i've been All Around The World and I Think We're Alone Now... so congratulations!",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("tower?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("yes beano?",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("relax...",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //BUBBLE GUN TUTORIAL
            new SpeechBubble [] {
				new SpeechBubble("tower to beano! come in beano!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("high tower! i mean hi tower...",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("we've created another pickup for  you to use!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("what is it this time, another giant piece of office stationery?!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("no, it's a little fluffy cloud",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("awww, what does it do tower?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("well if you hide behind the cloud the enemies cannot harm you!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("hmmm ok, here i go, into the, err, cloudy blue yonder!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

		//END OF SHOOTER
            new SpeechBubble [] {
				new SpeechBubble("well done beano, hey I have a question for you.",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("yes, what is it?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("what do you call shoes made from banana skins?",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("i don't know, what do you call shoes made from banana skins?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("slippers! aaahahaha!",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("oh tower, just end the mission now please!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("ok sorry...",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //FORCE FIELD INTRODUCTION
            new SpeechBubble [] {
				new SpeechBubble("tower to beano! come in beano!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("here i am tower, what's happening?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("we have another secret weapon for you, this time it's for defence.",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("sounds good, is it a force field? or some kind of anti-missile device?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("err no, not exactly beano, it's a  giant table tennis bat!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("a what? no way!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("listen, it's useful, it can deflect all bullets and lasers back at the enemy.",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("be careful though it doesn't do anything to the enemies or missiles.",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("ok i'll give it a try, let's-a-go!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //FORCE FIELD COMPLETE
            new SpeechBubble [] {
				new SpeechBubble("nice one beano, you did it! I have another question for you!",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("oh no, not another bad joke?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("what's yellow and jumps up and down?",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("hmm is it something rubbish to do with bananas?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("no, it's a canary with hiccups! aaahahaha!",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("oh dear...",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //PINBALL GUN TUTORIAL
            new SpeechBubble [] {
				new SpeechBubble("tower to beano! come in beano!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("beano here, how are we doing tower?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("not bad beano. we have another new weapon for you!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("oh my, what could it be this time, it's not canary related is it?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("hmm not really, it's only a prototype but we call it the pinball weapon!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("so how do i use it?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("once you pick it up you fire it off with the (B) button and let it do it's work, it's rather good!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("great tower, i'll give it a go. now let's do this thing!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //JEEP BOSS INTRO
            new SpeechBubble [] {
				new SpeechBubble("wow you're a big jeep, you must guzzle a lot of gas!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("yeah, i'm bad news for you and the environment!",0,0,SPEECH_RIGHT,0,SPEECH_JEEPBOSS),
				new SpeechBubble("well i'm here to clean you up road hog!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //JEEP BOSS OUTRO
            new SpeechBubble [] {
				new SpeechBubble("oh no, i'm for the scrap heap!",0,0,SPEECH_RIGHT,0,SPEECH_JEEPBOSS),
				new SpeechBubble("i hope they recycle you and the rest of your kind!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("take it easy beano! i'm off to do the school run now!",0,0,SPEECH_RIGHT,0,SPEECH_JEEPBOSS),
				new SpeechBubble("seeya jeepy!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //LEVEL 9 INTRO
            new SpeechBubble [] {
				new SpeechBubble("tower to beano! come in beano!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("i'm here tower, how's it going?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("i heard all dr weevil's missiles lost their job!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("really, how come?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("they were fired! aaahahahahaha!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("right, that's it, i'm off...",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //LEVEL 9 END
            new SpeechBubble [] {
				new SpeechBubble("well done beano, you did it! I have another question for you!",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("oh no, not another bad joke?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("what's yellow and dangerous?",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("hmmm, is it a canary with teeth?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("no, it's a dr weevil in a bowl of custard! aaahahaha!",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("you're crazy...",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //LEVEL 10 INTRO
            new SpeechBubble [] {
				new SpeechBubble("tower to beano! come in beano!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("i'm here tower, what's next?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("well you have a lot of weapons to choose from now, but there's a boss waiting for you on this mission!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("don't worry tower, i'm sure i can handle it!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("i hope so, just be careful!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("ok roger that, ready for take off!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //HELI BOSS INTRO
            new SpeechBubble [] {
				new SpeechBubble("whoa, i suppose you are here to stop me too?!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("yes i am! knock knock!",0,0,SPEECH_RIGHT,0,SPEECH_HELIBOSS),
				new SpeechBubble("err, who's there?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("howard!",0,0,SPEECH_RIGHT,0,SPEECH_HELIBOSS),
				new SpeechBubble("howard who?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("how-ard are you!",0,0,SPEECH_RIGHT,0,SPEECH_HELIBOSS),
				new SpeechBubble("oh, i think i'm hard enough!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //HELI BOSS OUTRO
            new SpeechBubble [] {
				new SpeechBubble("knock knock on that, howard!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("well done beano, how did you do it!",0,0,SPEECH_RIGHT,0,SPEECH_HELIBOSS),
				new SpeechBubble("howard i know! hehe!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //LEVEL 11 INTRO
            new SpeechBubble [] {
				new SpeechBubble("tower to beano! come in beano!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("i'm here tower, how are we doing?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("nearly there beano, we have dr weevil on the run now!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("that's good news.",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("yes it is, you're doing great so just keep it up!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("ok roger that, ready for take off!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //LEVEL 11 END
            new SpeechBubble [] {
				new SpeechBubble("welcome back beano, good job on that mission!",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("no bad jokes this time, what's wrong tower?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("nothing's wrong beano but you know what happens when you tell an egg a joke?",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("umm no?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("it cracks up! aaahahaha!",0,0,SPEECH_LEFT,0,SPEECH_LANDING),
				new SpeechBubble("hmm i guess i asked for that one!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //LEVEL 12 INTRO
            new SpeechBubble [] {
				new SpeechBubble("tower to beano! come in beano!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("i'm here tower, what do i do now?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("this is it beano! the final showdown with dr weevil!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("anything you can tell me about it?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("well what's pink and goes ow ow ow!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("i don't know, what's pink and goes ow ow ow?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("dr weevil when you've finished with him, hopefully!",150,200,SPEECH_LEFT,0,SPEECH_TOWER),
				new SpeechBubble("ok tower, i'll try my best, wish me luck!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //FINAL BOSS INTRO
            new SpeechBubble [] {
				new SpeechBubble("ah beano, i've been expecting you to show up!",0,0,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("here i am dr weevil, right on schedule, any famous last words?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("not yet!",0,0,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("not yet? is that famous?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("no, but i saw it in this cool film once.",0,0,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("nothing like a bit plagiarism when you're running out of ideas eh?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("enough of this, beansprout, it's past your bedtime!",0,0,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //FINAL BOSS WIN
            new SpeechBubble [] {
				new SpeechBubble("knock knock!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("who's there?",0,0,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("beano!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("beano who?",0,0,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("there'll beano tomorrow for you!",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			},

          //FINAL BOSS LOSE
            new SpeechBubble [] {
				new SpeechBubble("knock knock!",0,0,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("who's there?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("weevil!",0,0,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("weevil who?",0,0,SPEECH_LEFT,0,SPEECH_BEANO),
				new SpeechBubble("weevil never surrender! moohoohahaha!",0,0,SPEECH_RIGHT,0,SPEECH_DRWEEVIL),
				new SpeechBubble("",-1,-1,-1,-1,-1)
			}
        };

		/// <summary>
		/// Set by CheckConversations, or by StartConversation when speech is off, so that each
		/// scripted conversation starts only once until ResetAll.
		/// </summary>
		public bool []m_ConvStarted;
		/// <summary>
		/// Set when a conversation finishes its closing phase, is ended through EndConversation, or
		/// is skipped because m_DoSpeech is false. Debug waits on this flag.
		/// </summary>
		public bool []m_ConvEnded;

        /// <summary>
        /// Per-row character counts from RenderBubble's first wrap pass, read back by CentreX in
        /// the second pass.
        /// </summary>
        private int[] m_LineLength;
        /// <summary>
        /// Index of the active script, or -1 when idle. It stays valid throughout the 500 ms
        /// closing phase and is cleared only when that phase finishes.
        /// </summary>
        private int m_Conversation = -1;
		/// <summary>
		/// Current bubble within the script. After the closing bubble it stays on the all -1 entry,
		/// and RenderBubble's m_bEnding check keeps that entry from being drawn.
		/// </summary>
		private int m_Bubble;
        /// <summary>
        /// Rows used by the current text, recounted on every RenderBubble call.
        /// </summary>
        private int m_NumLines = 0;
		/// <summary>
		/// True from a skip or from reaching the closing bubble. It is not cleared when the
		/// conversation finishes, which lets Render return from RenderBubble even though
		/// m_Conversation is then -1.
		/// </summary>
		private bool m_bEnding = false;
		/// <summary>
		/// Game time in milliseconds at which the closing phase ends, set to the current time plus
		/// 500.
		/// </summary>
		private float m_EndingTime;
		/// <summary>
		/// Height in pixels of each letterbox bar. Update grows it by 1 per frame up to 70, shrinks
		/// it by 2 per frame while closing, and never lets it go below 1 in that phase.
		/// </summary>
		private float m_BorderY;

		/// <summary>
		/// When false, StartConversation marks a conversation started and ended without playing it,
		/// and Update enters the closing phase on the first active frame.
		/// </summary>
		public bool m_DoSpeech = true;
		private float m_NumWords = 0;
		/// <summary>
		/// Index Debug last started; -1 before its first call.
		/// </summary>
		private int m_DebugConv;

        /// <summary>
        /// Both progress arrays start all false, so CheckConversations will start Conv_L1_Tower on
        /// the first idle update.
        /// </summary>
        public SpeechManager()
        {
            m_ConvStarted = new bool[MAX_CONVS];
            m_ConvEnded = new bool[MAX_CONVS];
			for(int i=0;i<MAX_CONVS;i++)
			{
					m_ConvStarted[i] = false;
					m_ConvEnded[i]  = false;
			}
			m_DebugConv = -1;
            // Holds per-row counts for up to 12 rows, more than the six rows LineLen defines.
            m_LineLength = new int[12];
            m_NumLines = 0;
        }

		/// <summary>
		/// Still true during the closing phase, because m_Conversation is reset only once
		/// m_EndingTime has passed.
		/// </summary>
		public bool ConversationActive()
		{
				if (m_Conversation == -1) return false;
				return true;
		}

        /// <summary>
        /// Plays every script in order: it starts index 0 on the first call, then starts the next
        /// index each time the current one is flagged ended.
        /// </summary>
        void Debug()
        {
				// The -1 test comes first, so m_ConvEnded is never indexed with -1.
				if (m_DebugConv == -1 || m_ConvEnded[m_DebugConv]) 
				{
						m_DebugConv++;
						if (m_DebugConv > (int)ConvName.Conv_L12_Weevil_Zoom) return;
						StartConversation(m_DebugConv);
				}
        }

        /// <summary>
        /// index must be a valid Conversation index (0 to 33), since Next and the rendering code
        /// read Conversation[index] directly. This method leaves m_ConvStarted alone when speech is
        /// on, so callers such as CheckConversations set it themselves.
        /// </summary>
        public void StartConversation(int index)
        {
				// With speech off, the conversation counts as both started and finished at once.
				// No sound plays and playback state is not touched beyond m_Conversation.
				if (!m_DoSpeech)
				{
						//just flag as completed
						m_ConvStarted[index] = true;
						m_ConvEnded[index] = true;
						m_Conversation = -1;
						return;
				}

               m_Conversation = index;
				// Resets all playback state, so a conversation started while another is active
				// simply replaces it from its first bubble.
				m_Bubble = 0;
				m_bEnding = false;
				m_EndingTime = 0;
				// The bars start at zero height and grow 1 pixel per Update, reaching the 70-pixel
				// maximum after 70 frames.
				m_BorderY = 0;
				Program.m_SoundManager.Play((int)SoundManager.SFX.SpeechSound);
				// Music changes only when the primary player is in WAITING_AT_TOWER; Update fades
				// the volume under the same condition during the closing phase.
				if (Program.m_PlayerManager.GetPrimaryPlayer().m_State == Player.State.WAITING_AT_TOWER)
				{
						MediaPlayer.Play(Program.m_App.m_AnchorsMusic);
						MediaPlayer.Volume = Program.m_App.m_Options.m_MusicVol;
				}
               
        }

		/// <summary>
		/// Ends at once, with no closing phase, no end sound and no bar animation. Does nothing
		/// when idle.
		/// </summary>
		public void EndConversation()
        {
				if (m_Conversation != -1)
				{
						m_ConvEnded[m_Conversation] = true;
						m_Conversation = -1;
				}
        }

		/// <summary>
		/// Returns false when idle. It also returns false on the frame CheckConversations starts a
		/// conversation, and input for that conversation is first read on the next call. Otherwise
		/// it returns true, including on the frame the conversation finishes.
		/// </summary>
		public bool Update()
		{

				if (m_Conversation == -1)
				{
						CheckConversations();
						return false;
				}
				// Stores this frame's pad reading on the primary player before the Debounce checks
				// below.
				Program.m_PlayerManager.GetPrimaryPlayer().m_GamepadState = GamePad.GetState(Program.m_PlayerManager.GetPrimaryPlayer().m_PadId);
				
				// B, or speech being turned off, starts the closing phase. The early return skips
				// A handling, the bar animation and ClearAllFlashes for this frame.
				if (!m_bEnding && (!m_DoSpeech || Program.m_PlayerManager.GetPrimaryPlayer().Debounce(Buttons.B) == true))
				{
						m_bEnding = true;
						// For example, at 12000 ms of game time the closing phase lasts until
						// 12500 ms.
						m_EndingTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 500;
						Program.m_SoundManager.Play((int)SoundManager.SFX.SpeechEndSound);
						return true;
				}

			
				// A is ignored once closing has begun, so Next never advances past the all -1
				// closing bubble.
				if (Program.m_PlayerManager.GetPrimaryPlayer().Debounce(Buttons.A) == true && !m_bEnding )
				{
					Next();
				}

				float t = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds;
				// Once the deadline has passed, the conversation is flagged ended and
				// m_Conversation goes back to -1. m_bEnding stays true, so RenderBubble still
				// returns early.
				if (m_bEnding && m_EndingTime < t)
				{
						m_ConvEnded[m_Conversation] = true;
						m_Conversation = -1;
				}
				// The bars grow only while the conversation is playing; the cap of 70 is reached
				// one pixel per frame.
				if (m_BorderY < 70 && !m_bEnding)
						m_BorderY += 1;
				// During the 500 ms close, the bars shrink 2 pixels a frame: from 70 they reach
				// the floor of 1 after 35 frames. The music is turned down by 0.04 each frame.
				if (m_bEnding && m_EndingTime > t )
				{
						if (m_BorderY > 0) m_BorderY -= 2;
						if (m_BorderY < 1) m_BorderY =1;
						if (Program.m_PlayerManager.GetPrimaryPlayer().m_State == Player.State.WAITING_AT_TOWER)
								MediaPlayer.Volume -= 0.04f;
				}
				// Runs on every active frame except the one where B starts the skip, because that
				// path returns early.
				Program.m_EnemyManager.ClearAllFlashes();
				return true;
		}
        /// <summary>
        /// Draws the top bar across the full 1280-pixel width, m_BorderY pixels tall, by tinting
        /// m_FadeTex black, then the bottom bar and the bubble. It must only be called after a
        /// conversation has been started, because RenderBubble indexes Conversation unless
        /// m_bEnding is set.
        /// </summary>
        public void Render()
        {
				//draw two black rects
			Program.m_App.m_SpriteBatch.Draw(Program.m_App.m_FadeTex, new Rectangle(0,0,GC.mWIDTH,(int)m_BorderY), null, Color.Black, 0, new Vector2(0,0), SpriteEffects.None, 0);
			// The bottom bar mirrors the top one: with m_BorderY at 70 it covers y 650 to 720.
			Program.m_App.m_SpriteBatch.Draw(Program.m_App.m_FadeTex,new Rectangle(0,GC.mHEIGHT-(int)m_BorderY,GC.mWIDTH,(int)m_BorderY), null, Color.Black, 0, new Vector2(0,0), SpriteEffects.None, 0);

				RenderBubble();
        }

		/// <summary>
		/// Moves to the next bubble. Update calls it only while a conversation is active and not
		/// closing.
		/// </summary>
		public void Next()
		{
				m_Bubble++;
				m_NumWords = 0;

				//if last line
				if (Conversation[m_Conversation][m_Bubble].m_Position.X == -1)
				{
					m_bEnding = true;
					m_EndingTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + 500;
					Program.m_SoundManager.Play((int)SoundManager.SFX.SpeechEndSound);
					return;
				}
				// Each real bubble gets the speech sound; the closing bubble gets the end sound
				// above instead.
				Program.m_SoundManager.Play((int)SoundManager.SFX.SpeechSound);
		}


		
		/// <summary>
		/// Draws the bubble first, then lays out the words in two passes. The first pass counts the
		/// rows and the characters in each row. The second places each word using those counts to
		/// centre the text.
		/// </summary>
		private void RenderBubble()
		{
				// Also returns early after a conversation has finished, when m_Conversation is -1,
				// because m_bEnding stays set.
				if (m_bEnding) return;
				m_NumWords += 0.1f;
				Vector2 pos  = RenderBubbleGraphic();
			//split into lines

				string[] words = Conversation[m_Conversation][m_Bubble].m_Text.Split(' ');
				// l counts the characters already on the current row, one space included per word.
				int l = 0;
				int row = 0;
				m_NumLines = 0;
				// First pass, a greedy wrap: a word moves to the next row when the count plus one
				// plus its length would exceed that row's budget. For "beano here, go ahead
				// tower.", row 0 (budget 17) takes "beano here, go" (l = 15), and "ahead" would
				// make 21. So row 1 holds "ahead tower." with l = 13, stored as 14.
				for(int i = 0;i < words.Length;i++)
				{
					
						if (l + 1 + words[i].Length > LineLen[row])
						{
							   	m_LineLength[row] = l;
								m_NumLines++;
								row++;
								l = 0;
						}
						l += words[i].Length + 1;
				}
				// The last row is stored as l+1, while earlier rows are stored as l.
				m_LineLength[row] = l+1;
				m_NumLines++;
				l = 0;
				row = 0;
				Vector2 strPos = Vector2.Zero;

				// Second pass: it must use the same wrap test as the first so that each word lands
				// on the row whose count CentreX reads. Change both passes together.
				for(int i = 0;i < words.Length;i++)
				{
						if (l + 1 + words[i].Length > LineLen[row])
						{
								row++;
								l = 0;
								strPos.X = 0;
								
						}
						// A fixed 16 pixels stands in for one space between words, and CentreX's
						// spare characters are scaled by the same 16.
						float space = 16;
						float h = Program.m_App.m_SpeechFont.LineSpacing;
						Vector2 destPos = new Vector2(0,0);
						// Horizontal position: bubble left + row indent + width of the words
						// already placed + centring offset. In the example, row 1 starts at pos.X
						// + 35 + 3.5*16 = pos.X + 91.
						destPos.X = pos.X + LineX[row] + strPos.X + CentreX(row) * space;
						// Vertical position: rows are one font line apart, starting LINE1_Y below
						// the bubble top and shifted down by CentreY. Two rows give a shift of
						// (6-2)/2 = 2 line heights.
						destPos.Y = LINE1_Y + pos.Y + (row + CentreY())* h;

						// Uses the measured pixel width of the word, so proportional glyphs line
						// up, plus the fixed gap.
						strPos.X += Program.m_App.m_SpeechFont.MeasureString(words[i]).X + space;


						Program.m_App.m_SpriteBatch.DrawString(Program.m_App.m_SpeechFont,words[i],destPos, Color.Black);

						l += words[i].Length+1;

				}
		}
		/// <summary>
		/// Half the unused characters in row i, never negative. Row 0 of the example gives
		/// (17-15)/2 = 1, and a last row stored as 18 against 17 gives -0.5, clamped to 0.
		/// </summary>
		private float CentreX(int i)
		{
				float d = (LineLen[i] - m_LineLength[i]) / 2f;
				if (d < 0) d = 0;
				return d;
		}
		/// <summary>
		/// Half the unused rows out of six, used as a row offset. One row gives 2.5 and two rows
		/// give 2.
		/// </summary>
		private float CentreY()
		{
			float d = LineLen.Length - m_NumLines ;
			return d / 2;
		}

		/// <summary>
		/// Works out the bubble's top-left corner, draws the texture chosen by style, and returns
		/// that corner for the text layout.
		/// </summary>
		private Vector2 RenderBubbleGraphic()
		{
				Vector2 pos = Vector2.Zero;
				// Any speaker bit overrides the stored coordinates. Only bubbles with flags 0 use
				// m_Position.
				if (Conversation[m_Conversation][m_Bubble].m_Flags > 0)
				{
						pos = FindPosByType(Conversation[m_Conversation][m_Bubble].m_Flags);
				}
				else
				{
						pos = Conversation[m_Conversation][m_Bubble].m_Position;
				}

				// Moves the bubble left by a third of its width and up by 0.8 of its height from
				// the anchor point, so the anchor falls on the lower part of the bubble.
				pos.X -= Program.m_App.m_BubbleTextureLeft.Width / 3f;
				pos.Y -= Program.m_App.m_BubbleTextureLeft.Height / 1.25f;
				// Clamping happens before the draw, so the text layout uses the corrected corner.
				pos =BubbleBounds(pos);
				if ((Conversation[m_Conversation][m_Bubble].m_Style & SPEECH_LEFT) > 0)
						Program.m_App.m_SpriteBatch.Draw(Program.m_App.m_BubbleTextureLeft,pos,Color.White);
				else if ((Conversation[m_Conversation][m_Bubble].m_Style & SPEECH_RIGHT) > 0)
						Program.m_App.m_SpriteBatch.Draw(Program.m_App.m_BubbleTextureRight,pos,Color.White);
				else
						Program.m_App.m_SpriteBatch.Draw(Program.m_App.m_BubbleTextureCentre,pos,Color.White);
				return pos;
		}

		private Vector2 FindPosByType(int flags)
		{
				// Returned unchanged when no flag matches or a flagged speaker's object is not
				// found.
				Vector2 pos = new Vector2(60, 60);

				// The player is always looked up, and a later matching flag can still overwrite
				// this position.
				if ((SPEECH_BEANO & flags) > 0)
						pos = Program.m_PlayerManager.GetPrimaryPlayer().GetOffset3D(1.5f,0.5f,0);
				// Tries the TOWER object first and falls back to TOWER2. Finding either returns at
				// once, ignoring any later flags.
				if ((SPEECH_TOWER & flags) > 0)
				{
						Enemy e = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.TOWER);
						
						if (e != null)
						{
								pos = e.GetOffset3D(0,3.1f,0);
								return pos;
						}
						else
						{
							e = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.TOWER2);
							if (e != null)
							{
									pos = e.GetOffset3D(0,3.1f,0);
									return pos;

							}
						}

				}

				// Both Dr Weevil objects are checked. If both exist, the DRWEEVIL2 position wins
				// because it is assigned last.
				if ((SPEECH_DRWEEVIL & flags) > 0)
				{
						Enemy e = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.DRWEEVIL);
						
						if (e != null)
								pos = e.GetOffset3D(-3,0.5f,0);

						e = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.DRWEEVIL2);
						
						if (e != null)
								pos = e.GetOffset3D(-3,0.5f,0);
				}
				// The helicopter, jeep and heli-boss anchors below each keep the previous position
				// when their object is missing.
				if ((SPEECH_THELI & flags) > 0)
				{
						Enemy e = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.THELI);
						
						if (e != null)
								pos = e.GetOffset3D(-6,-2,0);
				}
				if ((SPEECH_THELI2 & flags) > 0)
				{
						Enemy e = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.THELI2);
						
						if (e != null)
								pos = e.GetOffset3D(-4,0,0);
				}
				if ((SPEECH_JEEPBOSS & flags) > 0)
				{
						Enemy e = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.JEEPBOSS);
						
						if (e != null)
								pos = e.GetOffset3D(-1,3,0);
				}
				if ((SPEECH_HELIBOSS & flags) > 0)
				{
						Enemy e = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.HELIBOSS);
						
						if (e != null)
								pos = e.GetOffset3D(-4,0.5f,0);
				}
				// Same lookup as the tower anchor, one unit further along x, with the same early
				// return.
				if ((SPEECH_LANDING & flags) > 0)
				{
						Enemy e = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.TOWER);
						
						if (e != null)
						{
								pos = e.GetOffset3D(1,3.1f,0);
								return pos;
						}
						else
						{
							e = Program.m_EnemyManager.FindObjectByType((int)Trigger.OBJ.TOWER2);
							if (e != null)
							{
									pos = e.GetOffset3D(1,3.1f,0);
									return pos;

							}
						}
				}

				return pos;
		}

		/// <summary>
		/// Clamps the bubble's top edge to the range -10 to 720 minus the left texture's height,
		/// and its left edge to the range 0 to 1280 minus the texture width. For example, a y of
		/// -30 becomes -10.
		/// </summary>
		private Vector2 BubbleBounds(Vector2 pos)
		{
				if (pos.Y < -10)
						pos.Y = -10;
				// The left texture's height is used for every style.
				if (pos.Y + Program.m_App.m_BubbleTextureLeft.Height > GC.mHEIGHT)
						pos.Y = GC.mHEIGHT - Program.m_App.m_BubbleTextureLeft.Height;

				// Any style without the LEFT bit, including centre, is measured with the right
				// texture's width.
				int w;
				if ((Conversation[m_Conversation][m_Bubble].m_Style & SPEECH_LEFT) > 0)
						w = Program.m_App.m_BubbleTextureLeft.Width;
				else
						w = Program.m_App.m_BubbleTextureRight.Width;


				if (pos.X < 0)
						pos.X = 0;
				if (pos.X + w > GC.mWIDTH)
						pos.X = GC.mWIDTH - w;
				return pos;
		}


		/// <summary>
		/// Called from Update only while idle. Each check sets its started flag, so every
		/// conversation here fires once until ResetAll. Enemy and boss conversations are not
		/// started by this method. Several checks can pass in one call, and the last
		/// StartConversation call then decides which script is active.
		/// </summary>
		public void CheckConversations()
		{
				if (!m_ConvStarted[(int)ConvName.Conv_L1_Tower])
				{
						StartConversation((int)ConvName.Conv_L1_Tower);
						m_ConvStarted[(int)ConvName.Conv_L1_Tower] = true;
				}

				// Intro conversations fire on the first idle update at their level.
				if (!m_ConvStarted[(int)ConvName.Conv_L2_Tower] && Program.m_App.m_Level == 2)
				{
						StartConversation((int)ConvName.Conv_L2_Tower);
						m_ConvStarted[(int)ConvName.Conv_L2_Tower] = true;
				}
				if (!m_ConvStarted[(int)ConvName.Conv_L3_Tower] && Program.m_App.m_Level == 3)
				{
						StartConversation((int)ConvName.Conv_L3_Tower);
						m_ConvStarted[(int)ConvName.Conv_L3_Tower] = true;
				}
				if (!m_ConvStarted[(int)ConvName.Conv_L4_Tower] && Program.m_App.m_Level == 4)
				{
						StartConversation((int)ConvName.Conv_L4_Tower);
						m_ConvStarted[(int)ConvName.Conv_L4_Tower] = true;
				}
				if (!m_ConvStarted[(int)ConvName.Conv_L5_Tower] && Program.m_App.m_Level == 5)
				{
						StartConversation((int)ConvName.Conv_L5_Tower);
						m_ConvStarted[(int)ConvName.Conv_L5_Tower] = true;
				}
				// Closing tower conversations also need AnyPlayerLanded to be true, and they call
				// AlignToLandingTower even when speech is off.
				if (!m_ConvStarted[(int)ConvName.Conv_L5_Tower_End] && Program.m_App.m_Level == 5 && Program.m_PlayerManager.AnyPlayerLanded() )
				{
						StartConversation((int)ConvName.Conv_L5_Tower_End);
						m_ConvStarted[(int)ConvName.Conv_L5_Tower_End] = true;
						Program.m_PlayerManager.AlignToLandingTower();

				}
				if (!m_ConvStarted[(int)ConvName.Conv_L6_Tower] && Program.m_App.m_Level == 6)
				{
						StartConversation((int)ConvName.Conv_L6_Tower);
						m_ConvStarted[(int)ConvName.Conv_L6_Tower] = true;
				}
				if (!m_ConvStarted[(int)ConvName.Conv_L6_Tower_End] && Program.m_App.m_Level == 6 && Program.m_PlayerManager.AnyPlayerLanded() )
				{
						StartConversation((int)ConvName.Conv_L6_Tower_End);
						m_ConvStarted[(int)ConvName.Conv_L6_Tower_End] = true;
						Program.m_PlayerManager.AlignToLandingTower();

				}
				if (!m_ConvStarted[(int)ConvName.Conv_L7_Tower] && Program.m_App.m_Level == 7)
				{
						StartConversation((int)ConvName.Conv_L7_Tower);
						m_ConvStarted[(int)ConvName.Conv_L7_Tower] = true;
				}
				if (!m_ConvStarted[(int)ConvName.Conv_L7_Tower_End] && Program.m_App.m_Level == 7 && Program.m_PlayerManager.AnyPlayerLanded() )
				{
						StartConversation((int)ConvName.Conv_L7_Tower_End);
						m_ConvStarted[(int)ConvName.Conv_L7_Tower_End] = true;
						Program.m_PlayerManager.AlignToLandingTower();

				}
				if (!m_ConvStarted[(int)ConvName.Conv_L8_Tower] && Program.m_App.m_Level == 8)
				{
						StartConversation((int)ConvName.Conv_L8_Tower);
						m_ConvStarted[(int)ConvName.Conv_L8_Tower] = true;
				}
				if (!m_ConvStarted[(int)ConvName.Conv_L9_Tower] && Program.m_App.m_Level == 9)
				{
						StartConversation((int)ConvName.Conv_L9_Tower);
						m_ConvStarted[(int)ConvName.Conv_L9_Tower] = true;
				}
				if (!m_ConvStarted[(int)ConvName.Conv_L9_Tower_End] && Program.m_App.m_Level == 9 && Program.m_PlayerManager.AnyPlayerLanded() )
				{
						StartConversation((int)ConvName.Conv_L9_Tower_End);
						m_ConvStarted[(int)ConvName.Conv_L9_Tower_End] = true;
						Program.m_PlayerManager.AlignToLandingTower();

				}
				if (!m_ConvStarted[(int)ConvName.Conv_L10_Tower] && Program.m_App.m_Level == 10)
				{
						StartConversation((int)ConvName.Conv_L10_Tower);
						m_ConvStarted[(int)ConvName.Conv_L10_Tower] = true;
				}
				if (!m_ConvStarted[(int)ConvName.Conv_L11_Tower] && Program.m_App.m_Level == 11)
				{
						StartConversation((int)ConvName.Conv_L11_Tower);
						m_ConvStarted[(int)ConvName.Conv_L11_Tower] = true;
				}
				if (!m_ConvStarted[(int)ConvName.Conv_L11_Tower_End] && Program.m_App.m_Level == 11 && Program.m_PlayerManager.AnyPlayerLanded() )
				{
						StartConversation((int)ConvName.Conv_L11_Tower_End);
						m_ConvStarted[(int)ConvName.Conv_L11_Tower_End] = true;
						Program.m_PlayerManager.AlignToLandingTower();

				}
				// Level 12 has only an intro conversation here, with no landing conversation.
				if (!m_ConvStarted[(int)ConvName.Conv_L12_Tower] && Program.m_App.m_Level == 12)
				{
						StartConversation((int)ConvName.Conv_L12_Tower);
						m_ConvStarted[(int)ConvName.Conv_L12_Tower] = true;
				}
		}

		/// <summary>
		/// Clears both flags on every slot so CheckConversations will replay the scripts. It does
		/// not stop a conversation that is currently active.
		/// </summary>
		public void ResetAll()
		{
				for(int i=0;i<MAX_CONVS;i++)
				{
						m_ConvStarted[i] = false;
						m_ConvEnded[i] = false;
				}
		}
    }
}
