/*
 * Shows one popup, either as a message with a single close button or as a yes/no question, playing
 * a sound, setting both texts and focusing a button. The stored delegate is called when the user
 * closes or answers. CloseSelf clears both delegates and then deactivates or destroys the popup
 * object, depending on closeType.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.Core;

namespace Game.Menu
{
  public class PopupMessage : MonoBehaviour
  {
    public enum CloseType
    {
      Deactivate,
      Destroy
    } // enum CloseType

    public Text titleText = null;
    public Text messageText = null;
    public Button closeButton = null;
    public Button yesButton = null;
    public Button noButton = null;
    /// <summary>
    /// Deactivate keeps the object for reuse by later Show calls; Destroy removes it after the
    /// first close.
    /// </summary>
    public CloseType closeType = CloseType.Deactivate;

    private PopupCloseDelegate closeDelegate = null;
    private PopupCloseDelegateYesNo closeDelegateYesNo = null;

    public void ShowMessage(string title, string message, PopupCloseDelegate closeDelegate)
    {
      AudioController.PlayPopup();
      gameObject.SetActive(true);
      this.closeDelegate = closeDelegate;
      titleText.text = title;
      messageText.text = message;
      closeButton.gameObject.SetActive(true);
      yesButton.gameObject.SetActive(false);
      noButton.gameObject.SetActive(false);

      EventSystem.current.SetSelectedGameObject(null);
      // Focus goes to the only visible button, so a submit input closes the message.
      EventSystem.current.SetSelectedGameObject(closeButton.gameObject);
    }

    public void ShowYesNo(string title, string message, PopupCloseDelegateYesNo closeDelegateYesNo)
    {
      AudioController.PlayPopup();
      gameObject.SetActive(true);
      this.closeDelegateYesNo = closeDelegateYesNo;
      titleText.text = title;
      messageText.text = message;
      closeButton.gameObject.SetActive(false);
      yesButton.gameObject.SetActive(true);
      noButton.gameObject.SetActive(true);

      EventSystem.current.SetSelectedGameObject(null);
      // The question focuses No rather than Yes, so a submit without moving focus answers false.
      EventSystem.current.SetSelectedGameObject(noButton.gameObject);
    }


    public void Close()
    {
      AudioController.PlayClick();
      PopupCloseDelegate callback = closeDelegate;
      // The popup closes before its delegate runs, so a callback can open another popup on this
      // same object when closeType is Deactivate without CloseSelf clearing it.
      CloseSelf();
      if (callback != null)
      {
        callback();
      }
    }

    /// <summary>
    /// The answer reaches the delegate while the popup is still active, and CloseSelf runs after
    /// it.
    /// </summary>
    public void Yes()
    {
      AudioController.PlayClick();
      if (closeDelegateYesNo != null)
      {
        closeDelegateYesNo(true);
      }
      CloseSelf();
    }

    public void No()
    {
      AudioController.PlayClick();
      if (closeDelegateYesNo != null)
      {
        closeDelegateYesNo(false);
      }
      CloseSelf();
    }

    private void CloseSelf()
    {
      closeDelegate = null;
      closeDelegateYesNo = null;
      if (closeType == CloseType.Deactivate)
      {
        gameObject.SetActive(false);
      }
      else
      {
        Destroy(gameObject);
      }
    }

  } // class PopupMessage
}
