// Stand-in for the Xbox 360 controller, a device these machines lack. It attaches four SDL virtual
// game controllers (one for each of pads One..Four) to the SDL library MonoGame already uses, so
// MonoGame's GamePad sees them connected, and presses pad One's buttons from the keyboard each
// frame: A, B, X, Y -> A, B, X, Y; Enter -> Start; Tab -> Back; arrow keys -> D-pad;
// Q / E -> left / right shoulder; Z / C -> left / right trigger. Tests press buttons with Press.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AppNamespace
{
	public class VirtualGamePad : GameComponent
	{
		private const string SDL = "libSDL2-2.0.so.0";
		private const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;
		private const int AXES = 6;
		private const int AXIS_TRIGGERLEFT = 4;
		private const int AXIS_TRIGGERRIGHT = 5;

		[DllImport(SDL)]
		private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
		[DllImport(SDL)]
		private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
		[DllImport(SDL)]
		private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
		[DllImport(SDL)]
		private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
		[DllImport(SDL)]
		private static extern void SDL_JoystickUpdate();

		/// <summary>
		/// The buttons in SDL's game controller order, which a virtual controller's buttons take
		/// one for one, and the key that presses each on pad One.
		/// </summary>
		private static readonly Buttons[] m_Buttons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start, Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };
		private static readonly Keys[] m_Keys = { Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Tab, Keys.None, Keys.Enter, Keys.None, Keys.None, Keys.Q, Keys.E, Keys.Up, Keys.Down, Keys.Left, Keys.Right };

		private static IntPtr[] m_Pad = new IntPtr[4];
		private static Buttons[] m_Held = new Buttons[4];
		private static Buttons m_Keyed;

		private object m_Platform;
		private MethodInfo m_PumpEvents;

		public VirtualGamePad(Game game)
			: base(game)
		{
			for (int i = 0; i < m_Pad.Length; i++)
			{
				m_Pad[i] = SDL_JoystickOpen(SDL_JoystickAttachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, AXES, m_Buttons.Length, 0));
				Apply(i);
			}

			// Game.Run pumps SDL's events each frame, RunOneFrame does not; without them MonoGame
			// neither opens the pads nor hears the keyboard. Update pumps them the platform's own way.
			m_Platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
			m_PumpEvents = m_Platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
		}

		/// <summary>
		/// Holds a button of a pad down, or lets it go; it stays so until the next call.
		/// </summary>
		public static void Press(PlayerIndex pad, Buttons button, bool down)
		{
			if (down)
			{
				m_Held[(int)pad] |= button;
			}
			else
			{
				m_Held[(int)pad] &= ~button;
			}
			Apply((int)pad);
		}

		public override void Update(GameTime gameTime)
		{
			m_PumpEvents.Invoke(m_Platform, null);

			KeyboardState keyboard = Keyboard.GetState();
			m_Keyed = 0;
			for (int b = 0; b < m_Keys.Length; b++)
			{
				if (m_Keys[b] != Keys.None && keyboard.IsKeyDown(m_Keys[b]))
				{
					m_Keyed |= m_Buttons[b];
				}
			}
			if (keyboard.IsKeyDown(Keys.Z))
			{
				m_Keyed |= Buttons.LeftTrigger;
			}
			if (keyboard.IsKeyDown(Keys.C))
			{
				m_Keyed |= Buttons.RightTrigger;
			}
			Apply(0);
		}

		/// <summary>
		/// Sets a pad's buttons and triggers and has SDL take them at once. A trigger axis runs
		/// from its minimum (let go) to its maximum (fully pressed).
		/// </summary>
		private static void Apply(int pad)
		{
			if (m_Pad[pad] == IntPtr.Zero)
			{
				return;
			}
			Buttons down = m_Held[pad];
			if (pad == 0)
			{
				down |= m_Keyed;
			}
			for (int b = 0; b < m_Buttons.Length; b++)
			{
				SDL_JoystickSetVirtualButton(m_Pad[pad], b, (byte)((down & m_Buttons[b]) != 0 ? 1 : 0));
			}
			SDL_JoystickSetVirtualAxis(m_Pad[pad], AXIS_TRIGGERLEFT, (down & Buttons.LeftTrigger) != 0 ? short.MaxValue : short.MinValue);
			SDL_JoystickSetVirtualAxis(m_Pad[pad], AXIS_TRIGGERRIGHT, (down & Buttons.RightTrigger) != 0 ? short.MaxValue : short.MinValue);
			SDL_JoystickUpdate();
		}
	}
}
