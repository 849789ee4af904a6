/*
 * Each frame copies the SpriteRenderer's sprite onto the UI Image on the same object, skipping
 * null sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Utils {
public class AnimatedImage : MonoBehaviour {

	private SpriteRenderer spriteRenderer;
	private Image image;

	private void Awake() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		image = GetComponent<Image>();
	}

	private void Update() {
		if (spriteRenderer.sprite != null) {
			image.sprite = spriteRenderer.sprite;
		}
	}
}

}
