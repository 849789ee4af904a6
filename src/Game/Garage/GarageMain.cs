/*
 * Runs the garage scene: browsing cars through the car point, the info panel, colour changes,
 * buying and selling against the profile score, and leaving for another scene. The info panel and
 * colour picker take turns on screen, and a popup asks for confirmations. While the picker is
 * shown and valid, Update copies its colour onto the car every frame, so the car previews the
 * colour and Cancel restores the saved one. Scene changes start a one-second fade, save the
 * profile and call the load methods by name through Invoke a second later. The canvas scale is
 * recomputed every frame from the screen width.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.User;
using Game.Core;
using Game.Menu;
using Game.Utils;
using Game.TrafficSimulator;

namespace Game.Garage {
    public class GarageMain : MonoBehaviour {
        public CarPoint carPoint;
        public CarPanel carPanel;
        public ColorPicker colorPicker;
        public PopupMessage popupMessage;
        public Canvas canvas;
        public Text accountText;
        /// <summary>
        /// Body colour saved when the picker opens, so CancelColor can put it back.
        /// </summary>
        private Color originalCarColor;
        private float canvasScaleMaxScreenWidth = 1400f;
        private float canvasScaleMinScreenWidth = 700f;
        private float canvasMaxScaleFactor = 0.8f;
        private float canvasMinScaleFactor = 0.4f;
        public void CarSelected(CarType carType, bool ownedByPlayer, bool hasPrev, bool hasNext) {
            carPanel.UpdateCar(carType, ownedByPlayer, hasPrev, hasNext);
        }
        public void GoToMainMenu() {
            AudioController.PlayClick();
            Fading fading = FindObjectOfType<Fading>();
            if (fading != null) {
                fading.FadeOut(1f);
            }
            UserManager.Instance.UpdateProfile();
            // Invoke finds the method by its string name, so renaming LoadMainMenu or the other
            // load methods breaks these calls silently.
            Invoke("LoadMainMenu", 1f);
        }
        public void PrevCar() {
            AudioController.PlayClick();
            carPoint.PrevCar();
        }
        public void NextCar() {
            AudioController.PlayClick();
            carPoint.NextCar();
        }
        public void ChangeColor() {
            AudioController.PlayClick();
            carPanel.Hide(true);
            originalCarColor = carPoint.BodyColor;
            // Colour and swatches are set before Show, so the picker never reports Valid while
            // still holding the previous car's colour.
            colorPicker.Color = carPoint.BodyColor;
            colorPicker.ColorSet = carPoint.BodyColorSet;
            colorPicker.Show(true);
        }
        /// <summary>
        /// Writes no colour itself, since Update has already copied the picked colour onto the car.
        /// </summary>
        public void ApplyColor() {
            AudioController.PlayClick();
            carPanel.Show(true);
            colorPicker.Hide(true);
        }
        public void CancelColor() {
            AudioController.PlayClick();
            carPanel.Show(true);
            colorPicker.Hide(true);
            // Hide has already cleared Valid, so Update no longer overwrites this restored colour
            // during the slide-out.
            carPoint.BodyColor = originalCarColor;
        }
        public void BuyCar() {
            AudioController.PlayClick();
            CarConfig carConfig = CarsConfig.GetCarConfig(carPoint.CurrentCarType);
            // An unknown car type aborts with no message.
            if (carConfig == null) {
                return;
            }
            if (UserManager.Instance.UserProfile.Score < carConfig.Price) {
                string title = Locale.GetString("Garage.BuyCar.NoMoneyTitle");
                string info = Locale.GetString("Garage.BuyCar.NoMoneyMessage");
                carPanel.Hide(true);
                popupMessage.ShowMessage(title, info, delegate {
                    carPanel.Show(true);
                });
                return;
            }
            string title1 = Locale.GetString("Garage.BuyCar.Title");
            string message1 = Locale.GetString("Garage.BuyCar.Message");
            // The price is shown with ",-" after it, for example 5000 becomes "5000,-".
            string info1 = string.Format(message1, carConfig.Name, carConfig.Price + ",-");
            carPanel.Hide(true);
            popupMessage.ShowYesNo(title1, info1, delegate (bool yes) {
                carPanel.Show(true);
                if (yes) {
                    // Adding the car also deducts the price and saves the profile; carPanel then
                    // shows the car as owned.
                    AddCurrentCarToUserProfile();
                    carPanel.UpdateCar(true);
                }
            });
        }
        public void SellCar() {
            AudioController.PlayClick();
            CarConfig carConfig = CarsConfig.GetCarConfig(carPoint.CurrentCarType);
            if (carConfig == null) {
                return;
            }
            string title = Locale.GetString("Garage.SellCar.Title");
            string message = Locale.GetString("Garage.SellCar.Message");
            string info = string.Format(message, carConfig.Name, carConfig.SellValue + ",-");
            carPanel.Hide(true);
            popupMessage.ShowYesNo(title, info, delegate (bool yes) {
                carPanel.Show(true);
                if (yes) {
                    RemoveCurrentCarFromUserProfile();
                    carPanel.UpdateCar(false);
                }
            });
        }
        public void ChooseCar() {
            AudioController.PlayClick();
            Fading fading = FindObjectOfType<Fading>();
            if (fading != null) {
                fading.FadeOut(1f);
            }
            // Computed before GameStarted is set to true below; reversing the order would make the
            // tutorial branch unreachable.
            bool tutorial = !UserManager.Instance.UserProfile.GameStarted && CoreControllerProxy.Preset == "gameplay";
            UserManager.Instance.UserProfile.SwitchCar(carPoint.CurrentCarType);
            UserManager.Instance.UserProfile.GameStarted = true;
            // Saved before the one-second delayed load, so the chosen car is stored even if the
            // scene changes.
            UserManager.Instance.UpdateProfile();
            carPanel.Hide(true);
            if (tutorial) {
                CoreControllerProxy.PresetAsTutorial();
                Invoke("LoadTutorial", 1f);
            } else {
                Invoke("LoadCity", 1f);
            }
        }
        private void Awake() {
            CursorController.Type = CursorType.Visible;
            carPanel.Show(false);
            // Non-animated hide deactivates the picker at once, so Update does not copy its colour
            // at startup.
            colorPicker.Hide(false);
            popupMessage.gameObject.SetActive(false);
            if (!Settings.Shadows) {
                var lights = FindObjectsOfType<Light>();
                for (int i = 0; i < lights.Length; i++) {
                    lights[i].shadows = LightShadows.None;
                }
            }
            UpdateAccountText();
        }
        private void Start() {
            Fading fading = FindObjectOfType<Fading>();
            if (fading != null) {
                fading.FadeIn(1f);
            }
        }
        private void Update() {
            ProcessKeyboardInput();
            RepositionCanvas();
            // The inequality check keeps the car colour from being reassigned every frame while
            // nothing changes.
            if (colorPicker.gameObject.activeSelf && colorPicker.Valid) {
                Color c = colorPicker.Color;
                if (carPoint.BodyColor != c) {
                    carPoint.BodyColor = c;
                }
            }
        }
        private void ProcessKeyboardInput() {
            // Keys are handled only while the car panel is shown, so they are ignored while the
            // picker or a popup holds the screen.
            if (carPanel.gameObject.activeSelf) { 
                if (Input.GetKeyDown(KeyCode.LeftArrow)) {
                    // Briefly selecting the button gives the keypress the same highlight as a
                    // click, and the selection is cleared 0.1 seconds later.
                    EventSystem.current.SetSelectedGameObject(carPanel.prevButton.gameObject);
                    Invoke("ResetEventSystemSelectedGameObject", 0.1f);
                    PrevCar();
                } else if (Input.GetKeyDown(KeyCode.RightArrow)) {
                    EventSystem.current.SetSelectedGameObject(carPanel.nextButton.gameObject);
                    Invoke("ResetEventSystemSelectedGameObject", 0.1f);
                    NextCar();
                } else if (Input.GetKeyDown(KeyCode.Return)) {
                    // Return only chooses a car the player owns; otherwise the key does nothing.
                    if (carPanel.OwnedByPlayer) {
                        EventSystem.current.SetSelectedGameObject(carPanel.chooseButton.gameObject);
                        Invoke("ResetEventSystemSelectedGameObject", 0.1f);
                        ChooseCar();
                    }
                } else if (Input.GetKeyDown(KeyCode.Escape)) {
                    GoToMainMenu();
                }
            }
        }
        private void ResetEventSystemSelectedGameObject() {
            EventSystem.current.SetSelectedGameObject(null);
        }
        private void UpdateAccountText() {
            accountText.text = UserManager.Instance.UserProfile.Score + ",-";
        }
        /// <summary>
        /// Scale falls linearly from 0.8 at 1400 pixels wide to 0.4 at 700 and stays there below;
        /// for 1050 pixels, 350 times 0.4/700 is 0.2, giving 0.6.
        /// </summary>
        private void RepositionCanvas() {
            float scaleFactor = canvasMaxScaleFactor;
            if (Screen.width < canvasScaleMaxScreenWidth) {
                float a = (canvasMaxScaleFactor - canvasMinScaleFactor) / (canvasScaleMaxScreenWidth - canvasScaleMinScreenWidth);
                float value = (canvasScaleMaxScreenWidth - Screen.width) * a;
                scaleFactor = canvasMaxScaleFactor - value;
                if (scaleFactor < canvasMinScaleFactor) { 
                    scaleFactor = canvasMinScaleFactor;
                }
            }
            canvas.scaleFactor = scaleFactor;
        }
        private void AddCurrentCarToUserProfile() {
            // The car is stored with the body colour showing at the time of purchase.
            CarSetup carSetup = new CarSetup(carPoint.CurrentCarType, carPoint.BodyColor);
            UserManager.Instance.UserProfile.Cars.Add(carSetup);
            CarConfig carConfig = CarsConfig.GetCarConfig(carSetup.CarType);
            // The config is looked up again by type; BuyCar has already returned when it was null.
            UserManager.Instance.UserProfile.Score -= carConfig.Price;
            UpdateAccountText();
            UserManager.Instance.UpdateProfile();
        }
        private void RemoveCurrentCarFromUserProfile() {
            var carSetups = UserManager.Instance.UserProfile.Cars;
            var newCarSetups = new System.Collections.Generic.List<CarSetup>();
            // Keeps every owned car except those of the current type, so all entries of that type
            // are removed.
            for (int i = 0; i < carSetups.Count; i++) {
                if (carSetups[i].CarType != carPoint.CurrentCarType) {
                    newCarSetups.Add(carSetups[i]);
                }
            }
            CarSetup selectedCar = UserManager.Instance.UserProfile.SelectedCar;
            UserManager.Instance.UserProfile.Cars = newCarSetups;
            // The selection follows its car; a sold selected car gives way to the first one.
            if (selectedCar == null || !UserManager.Instance.UserProfile.SwitchCar(selectedCar.CarType)) {
                UserManager.Instance.UserProfile.SelectedCarIndex = 0;
            }
            CarConfig carConfig = CarsConfig.GetCarConfig(carPoint.CurrentCarType);
            // The car on display goes back to its default colour once it is no longer owned.
            carPoint.BodyColor = carConfig.DefaultBodyColor;
            UserManager.Instance.UserProfile.Score += carConfig.SellValue;
            UpdateAccountText();
            UserManager.Instance.UpdateProfile();
        }
        private void LoadMainMenu() {
            Loader.LoadLevel("MainMenu", false);
        }
        private void LoadTutorial() {
            Loader.LoadLevel("Tutorial", true);
        }
        private void LoadCity() {
            Loader.LoadLevel("city-v-03", true);
        }
    }
}
