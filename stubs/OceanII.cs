// Stand-in for the ocean renderer, whose shaders are missing: it keeps the cube map name and the
// time the game gives it and draws nothing.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
	public class OceanII
	{
		private App m_App;
		private string m_CubeMap;
		private GameTime m_Time;

		public OceanII(App app, string cubeMap)
		{
			m_App = app;
			m_CubeMap = cubeMap;
		}

		public void LoadContent(ContentManager content, GraphicsDevice device)
		{
		}

		public void Update(GameTime gameTime)
		{
			m_Time = gameTime;
		}

		public void Draw(GameTime gameTime)
		{
		}
	}
}
