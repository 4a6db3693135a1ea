// The Xbox avatar renderer this class wraps does not exist here: an Avatar keeps the description,
// placement and animation it is given and advances the animation's time, but draws nothing.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using CustomAvatarAnimation;

namespace AvatarWrapper
{
	/// <summary>
	/// A player's avatar, sat in the plane: placed by Position, Rotation, View and Projection
	/// before each Draw, and animated by StartAnimation and Update.
	/// </summary>
	public class Avatar
	{
		public Vector3 Position;
		public Vector3 Rotation;
		public Matrix View;
		public Matrix Projection;

		private AvatarDescription m_Description;
		private CustomAvatarAnimationData m_Animation;
		private bool m_bLoop;
		private double m_AnimTime;

		/// <summary>
		/// Loads what every avatar shares; the renderer is missing, so there is nothing to load.
		/// </summary>
		public static void Initialize(GraphicsDevice device, ContentManager content)
		{
		}

		public Avatar(AvatarDescription description)
		{
			m_Description = description;
		}

		public void StartAnimation(CustomAvatarAnimationData anim, bool loop)
		{
			m_Animation = anim;
			m_bLoop = loop;
			m_AnimTime = 0;
		}

		public void Update(GameTime gameTime)
		{
			if (m_Animation != null)
			{
				m_AnimTime += gameTime.ElapsedGameTime.TotalSeconds;
			}
		}

		public void Draw()
		{
		}
	}
}
