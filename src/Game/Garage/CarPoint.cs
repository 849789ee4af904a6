/*
 * Garage stand that instantiates one child for each player car in CarsConfig whose prefab name
 * equals its CarType, then shows only the one at currentIndex. Car types are recovered by parsing
 * each instance's GameObject name, so these names must match CarType enum members. Every display
 * change refreshes the body colour and reports the car, its ownership and its navigation limits to
 * GarageMain. BodyColor reads and writes the visible car's CarVisualModel and copies written
 * colours into the user profile.
 */
using System.Collections.Generic;
using Game.Core;
using Game.TrafficSimulator;
using Game.User;
using UnityEngine;

namespace Game.Garage
{
    public class CarPoint : MonoBehaviour
    {
        public PlayerCarPrefabs playerCarPrefabs;

        /// <summary>
        /// Ordered as the player cars appear in CarsConfig.Cars, skipping types that have no
        /// prefab.
        /// </summary>
        private List<PlayerCar> playerCars;

        private int currentIndex;

        private CarType currentCarType;

        public void PrevCar()
        {
            // PrevCar and NextCar stop at the ends of the list and do not wrap around.
            if (currentIndex > 0)
            {
                currentIndex--;
                DisplayCurrentCar();
            }
        }

        public void NextCar()
        {
            if (currentIndex < playerCars.Count - 1)
            {
                currentIndex++;
                DisplayCurrentCar();
            }
        }

        public Color BodyColor
        {
            get
            {
                // Reads from the currently shown car, so the list must not be empty.
                CarVisualModel carVisualModel = (playerCars[currentIndex]).GetComponentInChildren<CarVisualModel>();
                return carVisualModel.bodyColor;
            }
            set
            {
                CarVisualModel carVisualModel = (playerCars[currentIndex]).GetComponentInChildren<CarVisualModel>();
                carVisualModel.bodyColor = value;

                // The setter also writes the colour into every CarSetup of this type in the
                // profile. If the profile has no such entry, nothing changes there.
                UpdateUserProfileCarColor(value);
            }
        }

        public List<Color> BodyColorSet
        {
            get
            {
                List<Color> bodyColorSet = new List<Color>();
                CarConfig carConfig = CarsConfig.GetCarConfig(currentCarType);

                // Only make up to 8 colors selectable!
                for (int i = 0; i < 8; i++)
                {
                    // Returns at most 8 colours. A null colour list gives an empty set, and a
                    // shorter list gives only as many colours as it has.
                    if (carConfig.BodyColors != null && i < carConfig.BodyColors.Count)
                    {
                        bodyColorSet.Add(carConfig.BodyColors[i]);
                    }
                }

                return bodyColorSet;
            }
        }

        public bool OwnedByPlayer
        {
            get
            {
                return UserManager.Instance.UserProfile.OwnsCar(currentCarType);
            }
        }

        public CarType CurrentCarType
        {
            get
            {
                return currentCarType;
            }
        }

        void Awake()
        {
            InitPlayerCars();

            // This local variable shadows the field. The field is only set later, by
            // DisplayCurrentCar.
            CarType currentCarType = UserManager.Instance.UserProfile.SelectedCar.CarType;

            currentIndex = 0;
            // Starts on the profile's selected car if one of the instances has that name, and
            // otherwise stays at index 0.
            for (int i = 0; i < playerCars.Count; i++)
            {
                // Enum.Parse throws if the instance name is not a CarType member.
                CarType carType = (CarType)System.Enum.Parse(typeof(CarType), playerCars[i].gameObject.name);
                if (carType == currentCarType)
                {
                    currentIndex = i;
                    break;
                }
            }

            DisplayCurrentCar();
        }

        void InitPlayerCars()
        {
            playerCars = new List<PlayerCar>();
            for (int i = 0; i < CarsConfig.Cars.Count; i++)
            {
                if (CarsConfig.Cars[i].IsPlayerCar)
                {
                    PlayerCar playerCarPrefab = GetPrefabByType(CarsConfig.Cars[i].CarType);
                    // Player cars without a matching prefab are skipped, so they cannot be shown
                    // or selected.
                    if (playerCarPrefab != null)
                    {
                        playerCars.Add(InitPlayerCar(playerCarPrefab));
                    }
                }
            }
        }

        PlayerCar GetPrefabByType(CarType carType)
        {
            string name = carType.ToString();
            for (int i = 0; i < playerCarPrefabs.playerCarPrefabs.Length; i++)
            {
                // Matches by exact, case-sensitive name.
                if (playerCarPrefabs.playerCarPrefabs[i].name == name)
                {
                    return playerCarPrefabs.playerCarPrefabs[i];
                }
            }
            return null;
        }

        void DisplayCurrentCar()
        {
            for (int i = 0; i < playerCars.Count; i++)
            {
                if (currentIndex == i)
                {
                    playerCars[i].gameObject.SetActive(true);
                }
                else
                {
                    playerCars[i].gameObject.SetActive(false);
                }
            }

            string name = (playerCars[currentIndex]).gameObject.name;
            currentCarType = (CarType)System.Enum.Parse(typeof(CarType), name);

            // The colour is applied before GarageMain is notified, so the car is already coloured
            // when the panel updates.
            UpdateCarColor();

            GarageMain garageMain = FindObjectOfType<GarageMain>();
            // With 3 cars and index 0, this reports no previous car and a next car, which the
            // panel uses to enable the arrow buttons.
            garageMain.CarSelected(currentCarType, OwnedByPlayer, currentIndex > 0, currentIndex < playerCars.Count - 1);
        }

        PlayerCar InitPlayerCar(PlayerCar playerCarPrefab)
        {
            PlayerCar playerCar = Instantiate(playerCarPrefab);
            playerCar.transform.position = Vector3.zero;
            playerCar.transform.rotation = Quaternion.identity;
            // Passing false keeps the zero position and identity rotation as local values under
            // this stand.
            playerCar.transform.SetParent(transform, false);
            // Instantiate adds "(Clone)" to the name. Restoring the prefab name keeps the
            // Enum.Parse calls working.
            playerCar.name = playerCarPrefab.name;
            playerCar.carLights.LightsQuality = CarLightsQuality.High;
            playerCar.carLights.LightsState = CarLightsState.Daytime;
            return playerCar;
        }

        public void UpdateCarColor()
        {
            // An owned car takes its colour from the profile. Setting it through BodyColor writes
            // that same value back to the profile.
            if (OwnedByPlayer)
            {
                List<CarSetup> cars = UserManager.Instance.UserProfile.Cars;
                for (int i = 0; i < cars.Count; i++)
                {
                    if (cars[i].CarType == currentCarType)
                    {
                        BodyColor = cars[i].BodyColor;
                    }
                }
            }
            else
            {
                // A car that is not owned shows its config's default colour.
                CarConfig carConfig = CarsConfig.GetCarConfig(currentCarType);
                if (carConfig != null)
                {
                    BodyColor = carConfig.DefaultBodyColor;
                }
            }
        }

        private void UpdateUserProfileCarColor(Color color)
        {
            List<CarSetup> cars = UserManager.Instance.UserProfile.Cars;
            for (int i = 0; i < cars.Count; i++)
            {
                if (cars[i].CarType == currentCarType)
                {
                    cars[i].BodyColor = color;
                }
            }
        }
    }
}
