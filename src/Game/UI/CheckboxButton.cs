/*
 * A selectable UI checkbox: a click flips the selected state, swaps the image sprite between the
 * on sprite and the sprite found in Awake, and raises OnCheckboxSelected with the new state.
 * Hovering tints the child Text with the highlight color, and leaving or disabling restores the
 * color read in Awake. Awake must run before Selected is set, because the setter writes to the
 * image that Awake finds.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Game.UI {

public class CheckboxButton : Selectable, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
	
	[System.Serializable]
    public class CheckboxSelectedEvent : UnityEvent<bool> {}

	[SerializeField]
    private CheckboxSelectedEvent m_OnCheckboxSelected = new CheckboxSelectedEvent();

	[SerializeField]
	private Color m_HighlightColor = Color.white;

	public CheckboxSelectedEvent OnCheckboxSelected {
		get { return m_OnCheckboxSelected; }
		set { m_OnCheckboxSelected = value; }
	}

	[SerializeField]
	private Sprite m_OnSprite;

	private Text checkboxText;
	private Image checkboxImage;
	private Color normalColor;
	private Sprite offSprite;
    private bool selected;

    public bool Selected {
        get { return selected; }
        set {
            selected = value;
            if (selected) {
                checkboxImage.sprite = m_OnSprite;
            } else {
                checkboxImage.sprite = offSprite;
            }
        }
    }

	public override void OnPointerEnter(PointerEventData pointerData) {
		base.OnPointerEnter(pointerData);
		if (checkboxText != null) {
			checkboxText.color = m_HighlightColor;
		}
	}

	public override void OnPointerExit(PointerEventData pointerData) {
		base.OnPointerExit(pointerData);
		if (checkboxText != null) {
			checkboxText.color = normalColor;
		}
	}

	public void OnPointerClick(PointerEventData pointerData) {
		Selected = !Selected;
		// Listeners receive the state after the toggle.
		m_OnCheckboxSelected.Invoke(Selected);
	}

	protected override void OnDisable() {
		base.OnDisable();
		if (checkboxText != null) {
			checkboxText.color = normalColor;
		}
	}

	protected override void Awake() {
		base.Awake();

		checkboxText = GetComponentInChildren<Text>();
		Image[] images = GetComponentsInChildren<Image>();
		// Picks the first image in the hierarchy that already has a sprite, and
		// GetComponentsInChildren includes this object itself; that starting sprite is kept as the
		// off sprite.
		for (int i = 0; i < images.Length; i++) {
			if (images[i].sprite != null) {
				checkboxImage = images[i];
				break;
			}
		}

		if (checkboxText != null) {
			normalColor = checkboxText.color;
		}
		offSprite = checkboxImage.sprite;
	}

}

}
