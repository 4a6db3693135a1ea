using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
	/// <summary>
	/// A line of text in a SpriteFont, drawn at Position in mColor. Draw is called inside an open
	/// SpriteBatch.
	/// </summary>
	public class Text
	{
		public enum Alignment
		{
			Horizontal,
		}

		public string mText;
		public Color mColor;
		public SpriteFont mFont;
		public Vector2 Position;

		public Text(ContentManager content, string text, string font, Vector2 pos, Color colour)
		{
			mFont = content.Load<SpriteFont>(font);
			mText = text;
			Position = pos;
			mColor = colour;
		}

		public void Draw(SpriteBatch sb)
		{
			sb.DrawString(mFont, mText, Position, mColor);
		}

		/// <summary>
		/// Horizontal puts the text in the middle of rect across, keeping its height.
		/// </summary>
		public void Center(Rectangle rect, Alignment align)
		{
			if (align == Alignment.Horizontal)
			{
				Position.X = rect.X + (rect.Width - mFont.MeasureString(mText).X) * 0.5f;
			}
		}
	}
}
