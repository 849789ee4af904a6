/*
 * Polls the user profile every frame and shows the logged-in or logged-out panel. When logged in,
 * it also writes the email and the score followed by ",-", so a score of 1000 reads "1000,-".
 */
using UnityEngine;
using UnityEngine.UI;
using Game.User;

namespace Game.Menu
{
  public class UserProfilePanel : MonoBehaviour
  {
    public GameObject notLoggedPanel = null;
    public GameObject loggedPanel = null;
    public Text emailText = null;
    public Text accoutText = null;

    private void Update()
    {
      bool loggedIn = UserManager.Instance.UserProfile.LoggedIn;
      notLoggedPanel.SetActive(!loggedIn);
      loggedPanel.SetActive(loggedIn);
      if (loggedIn)
      {
        emailText.text = UserManager.Instance.UserProfile.Email;
        accoutText.text = UserManager.Instance.UserProfile.Score + ",-";
      }
    } // Update

  } // class UserProfilePanel
}
