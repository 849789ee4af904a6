// Stand-in for the Unity engine: Sprite (a rectangle of a texture with a pivot, in pixels).
using System;

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Rect spriteRect;
		Vector2 spritePivot;
		float ppu = 100f;

		Sprite()
		{
		}

		// pivot is relative to the rect (0..1), as in Unity's Create.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			if (texture == null)
				throw new ArgumentNullException(nameof(texture));
			Sprite s = new Sprite();
			s.spriteRect = rect;
			s.spritePivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.ppu = pixelsPerUnit;
			s.name = texture.name;
			return s;
		}

		public Bounds bounds
		{
			get
			{
				Vector2 size = new Vector2(spriteRect.width / ppu, spriteRect.height / ppu);
				Vector2 centre = new Vector2((spriteRect.width / 2f - spritePivot.x) / ppu, (spriteRect.height / 2f - spritePivot.y) / ppu);
				return new Bounds(new Vector3(centre.x, centre.y, 0f), new Vector3(size.x, size.y, 0f));
			}
		}
	}
}
