/*
 * Slides a side panel between a closed and an opened position and shows one subpanel inside it,
 * chosen by menu type. A non-null positionEasing means a slide is running, and Open and Close
 * ignore calls until Update finishes it. Asking for a different menu while the panel is open
 * closes it first and reopens it with the new subpanel after closeTime, through an Invoke by name.
 * The old subpanel stays visible while the panel slides shut and is deactivated only when that
 * slide ends.
 */
using UnityEngine;
using Game.Core;
using Game.UI;

namespace Game.Menu {
    public class LeftPanel : MonoBehaviour {
        public Vector2 openedPosition;
        public Vector2 closedPosition;
        public float openTime;
        public Easing.EasingType openEasingType;
        public float closeTime;
        public Easing.EasingType closeEasingType;
        public LeftSubpanel aboutPanel;
        public LeftSubpanel howToPlayPanel;
        public LeftSubpanel loginPanel;
        public LeftSubpanel registerPanel;
        public LeftSubpanel forgotPasswordPanel;
        public LeftSubpanel dangerousSituationsPanel;
        public LeftSubpanel graphicsSetupPanel;
        public LeftSubpanel audioSetupPanel;
        public LeftSubpanel gameplaySetupPanel;
        private RectTransform rectTransform;
        private Easing.Vector2Easing positionEasing;
        private bool opened;
        private LeftSubpanel currentOpenedSubpanel;
        /// <summary>
        /// Menu type held for the delayed Invoke callback, which cannot take arguments.
        /// </summary>
        private MenuType requestedMenuType;
        public bool Opened { get { return opened; } }
        public void OpenDelayed(MenuType menuType, float delay) {
            requestedMenuType = menuType;
            Invoke("OpenDelayedCallback", delay);
        }
        public void Open(MenuType menuType) {
            if (positionEasing != null) {
                return;
            }
            if (opened) {
                Close();
                requestedMenuType = menuType;
                // The reopen is scheduled for when the closing slide should end, and
                // OpenDelayedCallback then opens the new menu.
                Invoke("OpenDelayedCallback", closeTime);
                return;
            }
            switch (menuType) {
            case MenuType.About:
                currentOpenedSubpanel = aboutPanel;
                break;
            case MenuType.HowToPlay:
                currentOpenedSubpanel = howToPlayPanel;
                break;
            case MenuType.Login:
                currentOpenedSubpanel = loginPanel;
                break;
            case MenuType.Register:
                currentOpenedSubpanel = registerPanel;
                break;
            case MenuType.ForgotPassword:
                currentOpenedSubpanel = forgotPasswordPanel;
                break;
            case MenuType.DangerousSituations:
                currentOpenedSubpanel = dangerousSituationsPanel;
                break;
            case MenuType.GraphicsSetup:
                currentOpenedSubpanel = graphicsSetupPanel;
                break;
            case MenuType.AudioSetup:
                currentOpenedSubpanel = audioSetupPanel;
                break;
            case MenuType.GameplaySetup:
                currentOpenedSubpanel = gameplaySetupPanel;
                break;
            }
            if (currentOpenedSubpanel != null) {
                currentOpenedSubpanel.Open();
            }
            opened = true;
            // The slide starts from the current position, not from closedPosition.
            positionEasing = new Easing.Vector2Easing(rectTransform.anchoredPosition, openedPosition, openTime, openEasingType);
        }
        public void Close() {
            if (positionEasing != null) {
                return;
            }
            if (!opened) {
                return;
            }
            opened = false;
            positionEasing = new Easing.Vector2Easing(rectTransform.anchoredPosition, closedPosition, closeTime, closeEasingType);
        }
        private void Awake() {
            rectTransform = GetComponent<RectTransform>();
            // Starts shut with every subpanel inactive, so the first Open shows only the one it
            // picks.
            rectTransform.anchoredPosition = closedPosition;
            opened = false;
            aboutPanel.Close();
            howToPlayPanel.Close();
            loginPanel.Close();
            registerPanel.Close();
            forgotPasswordPanel.Close();
            dangerousSituationsPanel.Close();
            graphicsSetupPanel.Close();
            audioSetupPanel.Close();
            gameplaySetupPanel.Close();
        }
        private void Update() {
            if (positionEasing != null) {
                if (positionEasing.Update()) {
                    rectTransform.anchoredPosition = positionEasing.Value;
                } else {
                    // Only a finished closing slide deactivates the subpanel, keeping it visible
                    // while the panel moves out.
                    if (!opened && currentOpenedSubpanel != null) {
                        currentOpenedSubpanel.Close();
                        currentOpenedSubpanel = null;
                    }
                    positionEasing = null;
                }
            }
        }
        private void OpenDelayedCallback() {
            // Clearing the easing first keeps Open from ignoring the call if a slide is still
            // running when the callback fires; if the panel is still open, Open closes it and
            // schedules itself again.
            positionEasing = null;
            if (currentOpenedSubpanel != null) {
                currentOpenedSubpanel.Close();
                currentOpenedSubpanel = null;
            }
            Open(requestedMenuType);
        }
    }
}
