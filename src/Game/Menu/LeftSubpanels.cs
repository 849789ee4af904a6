/*
 * Holds the subpanels of the side menu: a base class that activates a panel and focuses its
 * default control, plus one subclass per screen. Setup panels fill their controls from Settings
 * when opened and write back to Settings on each change. The login, register and reset-password
 * panels keep typed text in static fields, so it survives closing and reopening, and hand the text
 * to the MainMenu found among their parents.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.Core;
using Game.UI;

namespace Game.Menu {
    public class LeftSubpanel : MonoBehaviour {
        public GameObject defaultFocusedObject;
        public virtual void Open() {
            gameObject.SetActive(true);
            // Clearing the selection first makes selecting the same default object count as a new
            // selection each time the panel opens.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(defaultFocusedObject);
        }
        public virtual void Close() {
            gameObject.SetActive(false);
        }
    }
    public class LeftAudioSetupPanel : LeftSubpanel {
        public CheckboxButton musicCheckbox;
        public CheckboxButton soundsCheckbox;
        public override void Open() {
            base.Open();
            musicCheckbox.Selected = Settings.Music;
            soundsCheckbox.Selected = Settings.SoundFX;
        }
        public void SetMusic(bool enabled) {
            // The click plays before music is switched, so it sounds whether music is turned on or
            // off.
            AudioController.PlayClick();
            Settings.Music = enabled;
            if (enabled) {
                AudioController.PlayMusic();
            } else {
                AudioController.StopMusic();
            }
        }
        public void SetSounds(bool enabled) {
            // The one sounds toggle drives both effect sounds and ambient sounds.
            Settings.SoundFX = enabled;
            Settings.AmbientSoundFX = enabled;
            AudioController.PlayClick();
        }
        public override void Close() {
            base.Close();
        }
    }
    public class LeftForgotPasswordPanel : LeftSubpanel {
        public static string email = string.Empty;
        public InputField emailInput;
        public override void Open() {
            base.Open();
            // The login email is used only when this panel has no email of its own stored yet.
            if (string.IsNullOrEmpty(email)) {
                email = LeftLoginPanel.email;
            }
            emailInput.text = email;
        }
        public override void Close() {
            base.Close();
        }
        public void ResetPassword() {
            AudioController.PlayClick();
            email = emailInput.text;
            // MainMenu must exist somewhere above this panel in the hierarchy, or this call gets
            // null.
            MainMenu mainMenu = GetComponentInParent<MainMenu>();
            mainMenu.ResetPassword(email);
        }
    }
    public class LeftGameplaySetupPanel : LeftSubpanel {
        public override void Open() {
            base.Open();
        }

        public override void Close() {
            base.Close();
        }
    }
    public class LeftGraphicsSetupPanel : LeftSubpanel {
        public RectTransform selectorTransform;
        public CheckboxButton shadowsCheckbox;
        public Text farClippingText;
        public Slider farClippingSlider;
        public override void Open() {
            base.Open();
            int qualityLevel = QualitySettings.GetQualityLevel();
            // Each quality level moves the selector 70 units down from 139: level 0 gives 139,
            // level 2 gives -1, level 4 gives -141.
            selectorTransform.anchoredPosition = new Vector2(35f, 139 - (70 * qualityLevel));
            // Levels 0 and 1 hide the shadows option; the checkbox still shows the stored setting.
            if (qualityLevel == 0 || qualityLevel == 1) {
                shadowsCheckbox.gameObject.SetActive(false);
            } else {
                shadowsCheckbox.gameObject.SetActive(true);
            }
            shadowsCheckbox.Selected = Settings.Shadows;
            // The slider works with 50 subtracted from the far clip distance, and SetSlider adds
            // it back, so slider 0 means 50 m.
            farClippingSlider.value = Settings.FarClipPlane - 50f;
        }
        public override void Close() {
            base.Close();
        }
        public void SetShadows(bool enabled) {
            AudioController.PlayClick();
            Settings.Shadows = enabled;
        }
        public void SetSlider(float value) {
            Settings.FarClipPlane = value + 50f;
            farClippingText.text = "DOHLED KAMERY: "+ (value+50f) + " m";
        }
        public void SetLevel(int level) {
            AudioController.PlayClick();
            selectorTransform.anchoredPosition = new Vector2(35f, 139 - (70 * level));
            // The second argument asks Unity to apply the expensive quality changes as well.
            QualitySettings.SetQualityLevel(level, true);
            if (level == 0 || level == 1) {
                shadowsCheckbox.gameObject.SetActive(false);
            } else {
                shadowsCheckbox.gameObject.SetActive(true);
            }
            // Skidmarks are on at level 4 and above and off otherwise.
            if (level >= 4) {
                Settings.Skidmarks = true;
            } else {
                Settings.Skidmarks = false;
            }
        }
    }
    public class LeftLoginPanel : LeftSubpanel {
        public static string email = string.Empty;
        public static string password = string.Empty;
        public InputField emailInput;
        public InputField passwordInput;
        public override void Open() {
            base.Open();
            emailInput.text = email;
            passwordInput.text = password;
        }
        public override void Close() {
            base.Close();
        }
        public void Login() {
            AudioController.PlayClick();
            // The typed values are stored before the call, so the panel shows them again if it is
            // reopened after a failed login.
            email = emailInput.text;
            password = passwordInput.text;
            MainMenu mainMenu = GetComponentInParent<MainMenu>();
            mainMenu.LoginUser(email, password);
        }
    }
    public class LeftRegisterPanel : LeftSubpanel {
        public static string email = string.Empty;
        public static string password = string.Empty;
        public InputField emailInput;
        public InputField passwordInput;
        public Button registerButton;
        public CheckboxButton gdprCheckbox;
        public override void Open() {
            base.Open();
            emailInput.text = email;
            passwordInput.text = password;
            // Consent is cleared on every open, so the register button stays disabled until the
            // checkbox is ticked again.
            registerButton.interactable = false;
            gdprCheckbox.Selected = false;
        }
        public override void Close() {
            base.Close();
        }
        public void GDPRCheckBoxChangeHandler(bool value) {
            // The checkbox alone decides whether Register can be pressed.
            registerButton.interactable = value;
        }
        public void GDPRMoreInfoButtonClickHandler() {
            // Opens the privacy policy page in the system's browser.
            Application.OpenURL("https://www.publisher.example/privacy-policy");
        }
        public void Register() {
            AudioController.PlayClick();
            email = emailInput.text;
            password = passwordInput.text;
            MainMenu mainMenu = GetComponentInParent<MainMenu>();
            mainMenu.RegisterUser(email, password);
        }
    }
}
