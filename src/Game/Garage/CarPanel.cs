/*
 * Garage panel that shows a car's name and price and enables its buttons according to ownership.
 * It slides between anchored y = -250 and y = 0 with a 0.7 s OutCubic easing. UpdateCar caches the
 * car type and navigation flags, so the one-argument overload can redraw after ownership changes.
 * Show and Hide set state, and Update reads it when the easing ends to decide whether to
 * deactivate the panel.
 */
using UnityEngine;
using UnityEngine.UI;

using Easing;
using Game.Core;
using Game.TrafficSimulator;

namespace Game.Garage
{
    public class CarPanel : MonoBehaviour
    {
        public Text carNameText;

        public Text carPriceText;

        public Button prevButton;

        public Button nextButton;

        public Button changeColorButton;

        public Button buyButton;

        public Button sellButton;

        public Button chooseButton;

        private CarType carType;

        private bool hasPrev;

        private bool hasNext;

        Vector2Easing positionEasing;

        /// <summary>
        /// 0 after Show and 1 after Hide. It is read only when an easing finishes, to deactivate
        /// the panel after a hide.
        /// </summary>
        private int state;

        private bool ownedByPlayer;

        private Color ownedColor = Color.white;
        private Color notOwnedColor = new Color(1, 0, 0.4392f, 1); // RGB 255, 0, 112

        public void UpdateCar(CarType carType, bool ownedByPlayer, bool hasPrev, bool hasNext)
        {
            this.ownedByPlayer = ownedByPlayer;

            this.carType = carType;
            this.hasPrev = hasPrev;
            this.hasNext = hasNext;

            CarConfig config = CarsConfig.GetCarConfig(carType);
            // Without a config the fields are still stored, but the UI is left as it was.
            if (config == null)
            {
                return;
            }
            
            prevButton.interactable = hasPrev;
            nextButton.interactable = hasNext;

            changeColorButton.interactable = ownedByPlayer;
            chooseButton.interactable = ownedByPlayer;


            // Only one of buy and sell is visible at a time, depending on ownership.
            buyButton.gameObject.SetActive(!ownedByPlayer);
            sellButton.gameObject.SetActive(ownedByPlayer);
            
            
            buyButton.interactable = !ownedByPlayer;
            sellButton.interactable = ownedByPlayer;

            bool sellable = true;
            // An owned car whose price is 0 cannot be sold. The price text shows a localized
            // message instead, and sellable keeps the later branch from overwriting it.
            if (ownedByPlayer && config.Price == 0)
            {
                sellButton.interactable = false;
                carPriceText.text = Locale.GetString("Garage.CarPanel.CanNotSell");
                sellable = false;
            }

            if (ownedByPlayer)
            {
                carNameText.color = ownedColor;
                carPriceText.color = ownedColor;
            }
            else
            {
                carNameText.color = notOwnedColor;
                carPriceText.color = notOwnedColor;
            }

            carNameText.text = config.Name;

            if (ownedByPlayer)
            {
                if (sellable)
                {
                    // Shows the sell value followed by ",-", for example 1500 becomes "1500,-".
                    carPriceText.text = config.SellValue + ",-";
                }
            }
            else
            {
                carPriceText.text = config.Price + ",-";
            }
        }

        public void UpdateCar(bool ownedByPlayer)
        {
            this.ownedByPlayer = ownedByPlayer;
            // Reuses the car type and navigation flags cached by the full overload, so that
            // overload must have run first.
            UpdateCar(carType, ownedByPlayer, hasPrev, hasNext);
        }

        public void Show(bool animated)
        {
            // Dropping any running easing stops an unfinished hide from deactivating the panel
            // later.
            positionEasing = null;
            gameObject.SetActive(true);
            state = 0;
            if (animated)
            {
                // An animated show starts 250 units below the rest position and slides up.
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -250);
                positionEasing = new Vector2Easing(GetComponent<RectTransform>().anchoredPosition, new Vector2(0, 0), 0.7f, EasingType.OutCubic);
                
            }
            else
            {
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            }
        }

        public void Hide(bool animated)
        {
            positionEasing = null;
            state = 1;
            if (animated)
            {            
                // An animated hide first snaps to the rest position, so it always covers the full
                // 250 units.
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                positionEasing = new Vector2Easing(GetComponent<RectTransform>().anchoredPosition, new Vector2(0, -250), 0.7f, EasingType.OutCubic);
              
            }
            else
            {          
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -250);
                gameObject.SetActive(false);
            }
        }

        public bool OwnedByPlayer
        {
            get
            {
                return ownedByPlayer;
            }
        }

        void Update()
        {
            if (positionEasing != null)
            {
                // Update returns true on every moving step, including the last, so the position
                // reaches the target before the easing is cleared on the following frame.
                if (positionEasing.Update())
                {
                    GetComponent<RectTransform>().anchoredPosition = positionEasing.Value;
                }
                else
                {
                    positionEasing = null;
                    // Only a finished hide deactivates the panel. A finished show leaves it
                    // active.
                    if (state == 1)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
