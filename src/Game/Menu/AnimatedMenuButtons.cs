/*
 * Drives a set of menu buttons together: it either snaps each one to its open position or its
 * shifted closed position, or it starts staggered animations so the first button opens first and
 * the last button closes first.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.User;

namespace Game.Menu
{
  public class AnimatedMenuButtons : MonoBehaviour
  {
    public AnimatedMenuButton[] buttons = null;
    /// <summary>
    /// This offset goes to every button for its closed position, both when snapping and when
    /// animating closed.
    /// </summary>
    public float shift = 0f;
    public float openTime = 0f;
    public float openDelay = 0f;
    public Easing.EasingType openEasingType = Easing.EasingType.Linear;
    public float closeTime = 0f;
    public float closeDelay = 0f;
    public Easing.EasingType closeEasingType = Easing.EasingType.Linear;
    
    public void SetOpenedPosition()
    {
      if (buttons != null)
      {
        for (int i = 0; i < buttons.Length; i++)
        {
          buttons[i].SetOpenedPosition();
        }
      }
    }

    public void SetClosedPosition()
    {
      if (buttons != null)
      {
        for (int i = 0; i < buttons.Length; i++)
        {
          buttons[i].SetClosedPosition(shift);
        }
      }
    }

    public void AnimateOpen()
    {
      if (buttons != null)
      {
        for (int i = 0; i < buttons.Length; i++)
        {
          // The open delay grows with the index: with openDelay 0.1 the buttons start at 0, 0.1,
          // 0.2 and so on.
          buttons[i].AnimateOpen(i * openDelay, openTime, openEasingType);
        }
      }
    }

    public void AnimateClose()
    {
      if (buttons != null)
      {
        for (int i = 0; i < buttons.Length; i++)
        {
          // The close delay runs in reverse. With three buttons and closeDelay 0.1 the delays are
          // 0.2, 0.1 and 0, so the last button leaves first.
          buttons[i].AnimateClose(shift, (buttons.Length - i - 1) * closeDelay, closeTime, closeEasingType);
        }
      }
    }
  }
}
