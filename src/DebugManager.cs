using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
	/// <summary>
	/// The editor's overlay: while any edit mode is on (m_bEditor, m_bEditTriggers, m_bEditPaths)
	/// it outlines the title-safe frame and shows the level and mouse positions. In play it draws
	/// nothing.
	/// </summary>
	public class DebugManager
	{
		/// <summary>
		/// Share of the screen, each way, inside which text and HUD stay readable on every TV.
		/// </summary>
		public const float SAFE_FRAME = 0.8f;

		private BasicEffect m_Effect;
		private VertexPositionColor[] m_Frame = new VertexPositionColor[5];

		private bool Editing()
		{
			App app = Program.m_App;
			return app.m_bEditor || app.m_bEditTriggers || app.m_bEditPaths;
		}

		/// <summary>
		/// Drawn as lines straight to the device, so it works both inside an open SpriteBatch and
		/// with none open.
		/// </summary>
		public void DrawSafeFrame()
		{
			if (!Editing())
			{
				return;
			}

			GraphicsDevice device = Program.m_App.GraphicsDevice;
			if (m_Effect == null)
			{
				m_Effect = new BasicEffect(device);
				m_Effect.VertexColorEnabled = true;
			}
			Viewport vp = device.Viewport;
			float x = vp.Width * (1.0f - SAFE_FRAME) * 0.5f;
			float y = vp.Height * (1.0f - SAFE_FRAME) * 0.5f;
			m_Frame[0] = new VertexPositionColor(new Vector3(x, y, 0), Color.Red);
			m_Frame[1] = new VertexPositionColor(new Vector3(vp.Width - x, y, 0), Color.Red);
			m_Frame[2] = new VertexPositionColor(new Vector3(vp.Width - x, vp.Height - y, 0), Color.Red);
			m_Frame[3] = new VertexPositionColor(new Vector3(x, vp.Height - y, 0), Color.Red);
			m_Frame[4] = m_Frame[0];
			m_Effect.Projection = Matrix.CreateOrthographicOffCenter(0, vp.Width, vp.Height, 0, 0, 1);
			m_Effect.CurrentTechnique.Passes[0].Apply();
			device.DrawUserPrimitives(PrimitiveType.LineStrip, m_Frame, 0, 4);
		}

		/// <summary>
		/// Called with no SpriteBatch open.
		/// </summary>
		public void Render()
		{
			if (!Editing())
			{
				return;
			}

			App app = Program.m_App;
			Vector2 mouse = app.MousePosition();
			app.m_SpriteBatch.Begin();
			app.m_SpriteBatch.DrawString(app.m_GameText.mFont, "level " + (int)app.m_LevelPos + "  mouse " + (int)mouse.X + "," + (int)mouse.Y, new Vector2(150, 40), Color.Yellow);
			app.m_SpriteBatch.End();
		}
	}
}
