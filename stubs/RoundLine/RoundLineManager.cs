// Stand-in for the RoundLine library (an outside line-drawing library that cannot be had here):
// draws each line as a quad of the given radius, its ends carried out by the radius as well,
// through MonoGame's BasicEffect. It has one plain look, so the technique name, the time and
// BlurThreshold (which drove the library's glow shader) change nothing.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RoundLineCode
{
	public class RoundLineManager
	{
		public float BlurThreshold;

		private GraphicsDevice m_Device;
		private BasicEffect m_Effect;
		private VertexPositionColor[] m_Vertices = new VertexPositionColor[6 * 256];

		public void Init(GraphicsDevice device, ContentManager content)
		{
			m_Device = device;
			m_Effect = new BasicEffect(device);
			m_Effect.VertexColorEnabled = true;
		}

		public void Draw(List<RoundLine> lines, float radius, Color color, Matrix viewProj, float time, string techniqueName)
		{
			if (lines.Count == 0)
			{
				return;
			}
			if (m_Vertices.Length < lines.Count * 6)
			{
				m_Vertices = new VertexPositionColor[lines.Count * 6];
			}

			int n = 0;
			foreach (RoundLine line in lines)
			{
				Vector2 along = line.m_P1 - line.m_P0;
				if (along != Vector2.Zero)
				{
					along.Normalize();
				}
				else
				{
					along = Vector2.UnitX;
				}
				along *= radius;
				Vector2 across = new Vector2(-along.Y, along.X);
				Color c = color * line.alpha;

				Vector3 a = new Vector3(line.m_P0 - along - across, 0);
				Vector3 b = new Vector3(line.m_P0 - along + across, 0);
				Vector3 d = new Vector3(line.m_P1 + along - across, 0);
				Vector3 e = new Vector3(line.m_P1 + along + across, 0);
				m_Vertices[n++] = new VertexPositionColor(a, c);
				m_Vertices[n++] = new VertexPositionColor(b, c);
				m_Vertices[n++] = new VertexPositionColor(d, c);
				m_Vertices[n++] = new VertexPositionColor(d, c);
				m_Vertices[n++] = new VertexPositionColor(b, c);
				m_Vertices[n++] = new VertexPositionColor(e, c);
			}

			m_Device.BlendState = BlendState.AlphaBlend;
			m_Device.DepthStencilState = DepthStencilState.None;
			m_Device.RasterizerState = RasterizerState.CullNone;
			m_Effect.World = Matrix.Identity;
			m_Effect.View = Matrix.Identity;
			m_Effect.Projection = viewProj;
			m_Effect.CurrentTechnique.Passes[0].Apply();
			m_Device.DrawUserPrimitives(PrimitiveType.TriangleList, m_Vertices, 0, n / 3);
		}
	}
}
