// Stand-in for the Unity engine: the uGUI graphics (Graphic, Text, Image, RawImage), plain data: nothing is
// drawn. Put them on objects created with typeof(RectTransform), as Unity's RectTransform requirement would.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		protected Graphic()
		{
		}

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = string.Empty;

		protected Text()
		{
		}

		// Null reads back as "", as in Unity.
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;

		protected Image()
		{
		}

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}
	}

	public class RawImage : Graphic
	{
		[SerializeField] Texture m_Texture;

		protected RawImage()
		{
		}

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}
	}
}
