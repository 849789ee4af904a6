/*
 * Holds one player's login identity, score counters, completed missions, and owned cars with a
 * selected index. Both constructors start from defaults, which already run UpdateProfileCars, so a
 * new profile owns every free configured car and selects the first one. UpdateProfileCars
 * reconciles the car list with CarsConfig: it adds missing free cars, drops car types that are no
 * longer configured, and keeps the previous selection by car type when that car survives.
 */
using System.Collections.Generic;
using Game.Core;
using Game.TrafficSimulator;
using Game.Utils;

namespace Game.User {

public class UserProfile {

	public UserProfile() {
		InitDefaults();
	}

	public UserProfile(string email, string serverToken) {
		InitDefaults();
		LoggedIn = true;
		Email = email;
		ServerToken = serverToken;
	}

	//LOGIN
	public bool LoggedIn { get; private set; }
	public string Email { get; private set; }
	public string ServerToken { get; private set; }

	//GAME
	public int Score {	get; set; }
	public int AdditiveScore { get; set;	}
	public bool GameStarted { get; set; }
	public int SimpleMissionsPlayed {
		get; set;
	}
	public int ComplexMissionsPlayed {
		get; set;
	}

	public List<int> CompletedMissions {
		get; set;
	}

	public List<CarSetup> Cars { get; set; }
	public int SelectedCarIndex { get; set; }

	public CarSetup SelectedCar {
		get {
			// Returns null for the default index of -1 or for an index left out of range after
			// loading.
			if (SelectedCarIndex < 0 || SelectedCarIndex >= Cars.Count) {
				return null;
			}
			return Cars[SelectedCarIndex];
		}
	}

	public bool OwnsCar(CarType carType) {
		for (int i = 0; i < Cars.Count; i++) {
			if (Cars[i].CarType == carType) {
				return true;
			}
		}
		return false;
	}

	public bool SwitchCar(CarType carType) {
		for (int i = 0; i < Cars.Count; i++) {
			if (Cars[i].CarType == carType) {
				SelectedCarIndex = i;
				return true;
			}
		}
		return false;
	}

	public bool MissionPlayed(int missionId) {
		return CompletedMissions.Contains(missionId);
	}

	public void SetMissionAsPlayed(int missionId) {
		// Duplicate mission ids are ignored, so the list behaves as a set.
		if (!CompletedMissions.Contains(missionId)) {
			CompletedMissions.Add(missionId);
		}
	}

	// Update profile cars when CarsConfig changed, keeping the same setups for existing.
	public void UpdateProfileCars() {
		// Captured before the list changes, because removals shift the indices.
		CarSetup selectedCar = SelectedCar;

		// Add new free PlayerCars
		List<CarType> cfgCarTypes = new List<CarType>();
		for (int i = 0; i < CarsConfig.PlayerCars.Count; i++) {
			var cfgCar = CarsConfig.PlayerCars[i];
			cfgCarTypes.Add(cfgCar.CarType);
			if ((cfgCar.Price == 0) && !OwnsCar(cfgCar.CarType)) {
				CarSetup carSetup = new CarSetup(cfgCar.CarType, cfgCar.DefaultBodyColor);
				Cars.Add(carSetup);
			}
		}

		// Remove invalid PlayerCars
		for (int i = Cars.Count - 1; i >= 0; i--) {
			if (!cfgCarTypes.Contains(Cars[i].CarType)) {
				Cars.RemoveAt(i);
			}
		}

		// Set selected car to the same setup, if available in new list
		bool switchOk = false;
		if (selectedCar != null) {
			switchOk = SwitchCar(selectedCar.CarType);
		}
		// Falls back to the first car when the old selection was removed or absent; with no cars
		// the index stays as it was.
		if (!switchOk && Cars.Count > 0) {
			SelectedCarIndex = 0;
		}
	}

	private void InitDefaults() {
		LoggedIn = false;
		Email = string.Empty;
		ServerToken = string.Empty;

		Score = 0;
		AdditiveScore = 0;
		GameStarted = false;
		SimpleMissionsPlayed = 0;
		ComplexMissionsPlayed = 0;

		Cars = new List<CarSetup>();
		CompletedMissions = new List<int>();

		SelectedCarIndex = -1;
		UpdateProfileCars();
	}

}

}
