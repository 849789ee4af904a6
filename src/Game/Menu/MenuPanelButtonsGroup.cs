/*
 * Opens or closes one group of animated menu buttons, found on the same object in Awake, and moves
 * UI focus to the group's default button when it opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.Menu
{
  public class MenuPanelButtonsGroup : MonoBehaviour
  {
    public Button defaultFocusedButton = null;

    private AnimatedMenuButtons animatedMenuButtons = null;

    public void Open()
    {
      // Selection is cleared first, so with no defaultFocusedButton nothing stays selected.
      EventSystem.current.SetSelectedGameObject(null);
      if (defaultFocusedButton != null)
      {
        EventSystem.current.SetSelectedGameObject(defaultFocusedButton.gameObject);
      }
      // Each animation starts from a snapped end point rather than wherever the buttons currently
      // are.
      animatedMenuButtons.SetClosedPosition();
      animatedMenuButtons.AnimateOpen();
    }

    public void Close()
    {
      animatedMenuButtons.SetOpenedPosition();
      animatedMenuButtons.AnimateClose();
    }

    private void Awake()
    {
      animatedMenuButtons = GetComponent<AnimatedMenuButtons>();
    }
  }
}
