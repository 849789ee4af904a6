/*
 * Fades the attached Image's alpha linearly. FadeIn and FadeOut ease from the current alpha, so
 * reversing a fade midway continues from where it is. A time of zero or less sets the alpha at
 * once and cancels any running fade. Update applies the eased value each frame.
 */
using UnityEngine;
using Easing;
using UnityEngine.UI;

namespace Game.Menu
{
	/// <summary>
	/// Menu background.
	/// </summary>
	public class MenuBackground : MonoBehaviour
	{
		private Image background;
		private FloatEasing alphaEasing;

		/// <summary>
		/// A cached copy of the image color; only its alpha is changed before it is written back.
		/// </summary>
		private Color color;
	
		#region Interface
	
		public void FadeIn(float time)
		{
			if(time <= 0.0f)
			{
				alphaEasing = null;
				color.a = 1.0f;
				background.color = color;
			}
			else
			{
				alphaEasing = new FloatEasing(color.a, 1.0f, time, EasingType.Linear);
			}
		}
		
		public void FadeOut(float time)
		{
			if(time <= 0.0f)
			{
				alphaEasing = null;
				color.a = 0.0f;
				background.color = color;
			}
			else
			{
				alphaEasing = new FloatEasing(color.a, 0.0f, time, EasingType.Linear);
			}
		}
		
		#endregion
		
		#region MonoBehaviour functions
		
		private void Awake()
		{
			background = GetComponent<Image>();
			
			color = background.color;
			background.color = color;
		}
		
		private void Update()
		{
			if(alphaEasing != null)
			{
				if(alphaEasing.Update())
				{
					color.a = alphaEasing.Value;
					background.color = color;
				}
				else
				{
					alphaEasing = null;
				}
			}
		}
		
		#endregion
	}
}
