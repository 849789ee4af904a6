/*
 * Moves a menu panel between closed and opened anchored positions with an easing, and shows one
 * button group at a time, chosen by menu type or by index. Only one easing runs at a time, and
 * Open and Close return at once while it is active. Switching from one open group to another first
 * runs an easing with the close settings. When that easing ends, Update calls Open again with the
 * stored index so the new group appears. OpenDelayed stores the menu type and reaches Open through
 * a named Invoke callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.User;
using Game.Core;

namespace Game.Menu
{
  public class MenuPanel : MonoBehaviour
  {
    public Text versionText = null;
    public Vector2 openedPosition; 
    public Vector2 closedPosition;
    public MenuPanelButtonsGroup[] buttonGoups = null;
    public float openTime = 0f;
    public Easing.EasingType openEasingType = Easing.EasingType.Linear;
    public float closeTime = 0f;
    public Easing.EasingType closeEasingType = Easing.EasingType.Linear;

    private RectTransform rectTransform = null;
    private Easing.Vector2Easing positionEasing = null;
    private bool opened = false;
    private MenuPanelButtonsGroup openedButtonsGroup = null;
    /// <summary>
    /// This is the index to open once the current easing ends; -1 means nothing is pending.
    /// </summary>
    private int requestedOpenIndex = 0;
    /// <summary>
    /// OpenDelayedCallback reads this value. A second OpenDelayed before the first fires overwrites
    /// it, so both invokes open the latest type.
    /// </summary>
    private MenuType requestedMenuType = 0;


    public bool Opened 
    {
      get
      {
        return opened;
      }
    }


    public void OpenDelayed(MenuType menuType, float delay)
    {
      requestedMenuType = menuType;
      Invoke("OpenDelayedCallback", delay);
    }
    
    /// <summary>
    /// Maps a menu type to a button group index. PlayGame picks 1 when not logged in, 2 when logged
    /// in without a started game, and 3 otherwise. A type not in the switch falls back to group 0.
    /// </summary>
    public void Open(MenuType menuType)
    {
      int menuGroupIndex = 0;
      switch (menuType)
      {
        case MenuType.TopLevel:
        {
          menuGroupIndex = 0;
          break;
        }
        case MenuType.PlayGame:
        {
          if (!UserManager.Instance.UserProfile.LoggedIn)
          {
            menuGroupIndex = 1;
          }
          else
          {
            if (!UserManager.Instance.UserProfile.GameStarted)
            {
              menuGroupIndex = 2;
            }
            else
            {
              menuGroupIndex = 3;
            }
          }
          break;
        }
        case MenuType.YesNo:
        {
          menuGroupIndex = 4;
          break;
        }
        case MenuType.Devel:
        {
          menuGroupIndex = 5;
          break;
        }
        case MenuType.Setup:
        {
          menuGroupIndex = 6;
          break;
        }
      }
      Open(menuGroupIndex);
    }
    
    /// <summary>
    /// When already open, this closes the current group, remembers the index and starts an easing
    /// with the close time and easing. Update calls back here once that easing ends, now with
    /// opened false. An index outside the array leaves every group inactive and no group recorded.
    /// </summary>
    public void Open(int buttonGroupIndex)
    {
      if (positionEasing != null)
      {
        return;
      }
      if (opened == true)
      {
        opened = false;
        if (openedButtonsGroup != null)
        {
          openedButtonsGroup.Close();
          openedButtonsGroup = null;
        }
        requestedOpenIndex = buttonGroupIndex;
        positionEasing = new Easing.Vector2Easing(rectTransform.anchoredPosition, openedPosition, closeTime, closeEasingType);
      }
      else
      {
        opened = true;
        if (buttonGoups != null)
        {
          for (int i = 0; i < buttonGoups.Length; i++)
          {
            buttonGoups[i].gameObject.SetActive((i == buttonGroupIndex));
            if (i == buttonGroupIndex)
            {
              openedButtonsGroup = buttonGoups[i];
              buttonGoups[i].Open();
            }
          }
        }
        requestedOpenIndex = -1;
        positionEasing = new Easing.Vector2Easing(rectTransform.anchoredPosition, openedPosition, openTime, openEasingType);
      }
    }
    
    public void Close()
    {
      if (positionEasing != null)
      {
        return;
      }
      if (opened == false)
      {
        return;
      }

      opened = false;
      if (openedButtonsGroup != null)
      {
        openedButtonsGroup.Close();
        openedButtonsGroup = null;
      }
      requestedOpenIndex = -1;
      positionEasing = new Easing.Vector2Easing(rectTransform.anchoredPosition, closedPosition, closeTime, closeEasingType);
    }

    /// <summary>
    /// Dropping the easing stops movement where it is and lets the next Open or Close start at
    /// once. A pending requestedOpenIndex is not acted on, because only Update's finish branch
    /// reads it.
    /// </summary>
    public void ForceResetEasing()
    {
      positionEasing = null;
    }
    
    private void Awake()
    {
      rectTransform = GetComponent<RectTransform>();
      rectTransform.anchoredPosition = closedPosition;
      opened = false;
      if (buttonGoups != null)
      {
        for (int i = 0; i < buttonGoups.Length; i++)
        {
          buttonGoups[i].gameObject.SetActive(false);
        }
      }
      string copyright = "© 2015-2018 Lorriro, s.r.o";
      versionText.text = copyright + "     " + Version.AsString;
    }

    private void Update()
    {
      if (positionEasing != null)
      {
        // While the easing's Update returns true the position follows its Value. The first false
        // ends the easing and then runs any pending open.
        if (positionEasing.Update())
        {
          rectTransform.anchoredPosition = positionEasing.Value;
        }
        else
        {
          positionEasing = null;
          if (requestedOpenIndex != -1)
          {
            Open(requestedOpenIndex);
          }
        }
      }
    }

    private void OpenDelayedCallback()
    {
      Open(requestedMenuType);
    }
  }
}
