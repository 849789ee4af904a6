/*
 * Drives one car model's visible lights by switching light GameObjects on and off and swapping
 * renderer materials, in response to state changes that the CarLights base class reports through
 * the overridden Apply hooks and FlashIndicators. Light objects are switched on only at Medium or
 * High quality, but renderer materials are swapped at every quality, so lamp surfaces still change
 * when no light object is active. Most hooks end in UpdateLights, which recomputes head and tail
 * lamp materials from the base-class properties LightsState, IndicatorsState, IndicatorsNowOn and
 * StopLightsOn rather than from the arguments passed in. ApplyLightsQuality switches the light
 * objects off and then replays every hook with the current state.
 */
namespace Game.TrafficSimulator {
using UnityEngine;

public class SkodaOctaviaCombiCarLights : CarLights {

	#region Fields

	/// <summary>
	/// These four materials cover each pairing of lamp unlit or lit with signal unlit or lit;
	/// GetHeadlightMaterial and GetTaillightMaterial choose one for each side.
	/// </summary>
	public Material matLightsOffSignalOff;
	public Material matLightsOnSignalOff;
	public Material matLightsOffSignalOn;
	public Material matLightsOnSignalOn;

	/// <summary>
	/// Light objects that are switched as a whole; the quality levels at which each one may be
	/// switched on are decided in the methods below.
	/// </summary>
	public GameObject leftIndicatorLights;
	public GameObject rightIndicatorLights;
	public GameObject stopLights;
	public GameObject reversingLights;
	public GameObject headlights;
	public GameObject taillights;
	public GameObject fogLights;
	public GameObject spotHeadlights;
	
	public Renderer rendererFogLights;
	public Renderer rendererReversingLights;
	public Renderer rendererAdditionalStopLights;
	public Renderer rendererLeftTaillight;
	public Renderer rendererRightTaillight;
	public Renderer rendererLeftSideIndicator;
	public Renderer rendererRightSideIndicator;
	public Renderer rendererLeftHeadlight;
	public Renderer rendererRightHeadlight;

	/// <summary>
	/// These are static, so a change here affects the taillight colour of every instance;
	/// GetTaillightColor writes them into _Color.
	/// </summary>
	public static Color HighIntensityColor = new Color(1, 1, 1);
	public static Color LowIntensityColor = new Color(0.5f, 0.5f, 0.5f);

	#endregion

	#region Stop lights

	/// <summary>
	/// UpdateLights reads StopLightsOn rather than newValue, so the taillight intensity follows the
	/// base-class property.
	/// </summary>
	protected override void ApplyStopLights(bool newValue, bool oldValue) {
		if (stopLights != null) {
			if (LightsQuality == CarLightsQuality.Medium ||
				LightsQuality == CarLightsQuality.High) {

				stopLights.SetActive(newValue);
			}
		}
		
		if (newValue) {
			if (rendererAdditionalStopLights != null) {
				rendererAdditionalStopLights.material = matLightsOnSignalOff;
			}
		}
		else {
			if (rendererAdditionalStopLights != null) {
				rendererAdditionalStopLights.material = matLightsOffSignalOff;
			}
		}
		
		UpdateLights();
	}
	
	#endregion

	#region Reversing lights

	/// <summary>
	/// Unlike the stop lights, this makes no UpdateLights call, because no head or tail material
	/// depends on reversing.
	/// </summary>
	protected override void ApplyReversingLights(bool newValue, bool oldValue) {
		if (reversingLights != null) {
			if (LightsQuality == CarLightsQuality.Medium ||
				LightsQuality == CarLightsQuality.High) {

				reversingLights.SetActive(newValue);
			}
		}
		
		if (newValue) {
			if (rendererReversingLights != null) {
				rendererReversingLights.material = matLightsOnSignalOff;
			}
		}
		else {
			if (rendererReversingLights != null) {
				rendererReversingLights.material = matLightsOffSignalOff;
			}
		}
	}

	#endregion

	#region Lights

	/// <summary>
	/// MainBeamHeadlights is handled the same as On. There is no default branch, so any other state
	/// changes no object but still refreshes the materials.
	/// </summary>
	protected override void ApplyLightsState(CarLightsState newValue, CarLightsState oldValue) {
		switch (newValue) {
			case CarLightsState.Off:
				SetLightsOff();
				break;
			case CarLightsState.On:
			case CarLightsState.MainBeamHeadlights:
				SetLightsOn();
				break;
			case CarLightsState.Daytime:
				SetLightsDaytime();
				break;
		}

		UpdateLights();
	}

	/// <summary>
	/// Switches off the indicator, stop, reversing, head, tail and fog light objects, then replays
	/// each hook with the current state as both arguments, so an object comes back only if the new
	/// quality allows it.
	/// </summary>
	protected override void ApplyLightsQuality(CarLightsQuality newValue, CarLightsQuality oldValue) {
		// turn off lights
		if (leftIndicatorLights != null) {
			leftIndicatorLights.SetActive(false);
		}

		// turn off lights
		if (rightIndicatorLights != null) {
			rightIndicatorLights.SetActive(false);
		}

		// turn off lights
		if (stopLights != null) {
			stopLights.SetActive(false);
		}

		// turn off lights
		if (reversingLights != null) {
			reversingLights.SetActive(false);
		}

		// turn off lights
		if (headlights != null) {
			headlights.SetActive(false);
		}

		// turn off lights
		if (taillights != null) {
			taillights.SetActive(false);
		}

		// turn off lights
		if (fogLights != null) {
			fogLights.SetActive(false);
		}
		
		ApplyStopLights(StopLightsOn, StopLightsOn);
		ApplyReversingLights(ReversingLightsOn, ReversingLightsOn);
		ApplyLightsState(LightsState, LightsState);
		// Passing IndicatorsNowOn restores the current blink phase instead of starting a new one.
		FlashIndicators(IndicatorsNowOn, IndicatorsState);
	}

	#endregion

	#region Indicators

	/// <summary>
	/// on is the blink phase. For Left, Right or Both, each named side follows on and its
	/// side-indicator renderer gets matLightsOnSignalOn while lit. Off clears both sides.
	/// </summary>
	protected override void FlashIndicators(bool on, CarIndicatorsState indicatorsState) {
		if (indicatorsState == CarIndicatorsState.Off) {
			SetLeftIndicators(false);
			SetRightIndicators(false);

			if (rendererLeftSideIndicator != null) {
				rendererLeftSideIndicator.material = matLightsOffSignalOff;
			}

			if (rendererRightSideIndicator != null) {
				rendererRightSideIndicator.material = matLightsOffSignalOff;
			}
		}
		else {
			// left
			if (indicatorsState == CarIndicatorsState.Left ||
				indicatorsState == CarIndicatorsState.Both) {

				SetLeftIndicators(on);

				if (on) {
					if (rendererLeftSideIndicator != null) {
						rendererLeftSideIndicator.material = matLightsOnSignalOn;
					}
				}
				else {
					if (rendererLeftSideIndicator != null) {
						rendererLeftSideIndicator.material = matLightsOffSignalOff;
					}
				}
			}

			// right
			if (indicatorsState == CarIndicatorsState.Right ||
				indicatorsState == CarIndicatorsState.Both) {

				SetRightIndicators(on);
								
				if (on) {
					if (rendererRightSideIndicator != null) {
						rendererRightSideIndicator.material = matLightsOnSignalOn;
					}
				}
				else {
					if (rendererRightSideIndicator != null) {
						rendererRightSideIndicator.material = matLightsOffSignalOff;
					}
				}
			}
		}
		
		UpdateLights();
	}

	/// <summary>
	/// Below Medium quality the object is left as it is; after ApplyLightsQuality it is already
	/// switched off.
	/// </summary>
	private void SetLeftIndicators(bool on) {
		if (leftIndicatorLights != null) {
			if (LightsQuality == CarLightsQuality.Medium ||
				LightsQuality == CarLightsQuality.High) {

				leftIndicatorLights.SetActive(on);
			}
		}
	}

	private void SetRightIndicators(bool on) {
		if (rightIndicatorLights != null) {
			if (LightsQuality == CarLightsQuality.Medium ||
				LightsQuality == CarLightsQuality.High) {

				rightIndicatorLights.SetActive(on);
			}
		}
	}

	#endregion

	#region Set lights

	private void SetLightsOff() {
		// turn off lights
		if (fogLights != null) {
			fogLights.SetActive(false);
		}

		// turn off lights
		if (headlights != null) {
			headlights.SetActive(false);
		}

		// turn off lights
		if (spotHeadlights != null) {
			spotHeadlights.SetActive(false);
		}

		// turn off lights
		if (taillights != null) {
			taillights.SetActive(false);
		}

		if (rendererFogLights != null) {
			rendererFogLights.material = matLightsOffSignalOff;
		}
	}

	/// <summary>
	/// Fog lights are always off here. High quality switches on the head, tail and spot lights,
	/// Medium only the spot headlights, and any other quality switches on none of them.
	/// </summary>
	private void SetLightsOn() {
		// fog lights
		if (fogLights != null) {
			fogLights.SetActive(false);
		}

		if (LightsQuality == CarLightsQuality.High) {
			// turn on
			if (headlights != null) {
				headlights.SetActive(true);
			}
			
			// turn on
			if (taillights != null) {
				taillights.SetActive(true);
			}
		
			// turn on
			if (spotHeadlights != null) {
				spotHeadlights.SetActive(true);
			}
		}
			
		if (LightsQuality == CarLightsQuality.Medium) {
			// turn on
			if (spotHeadlights != null) {
				spotHeadlights.SetActive(true);
			}
		}

		if (rendererFogLights != null) {
			rendererFogLights.material = matLightsOffSignalOff;
		}
	}
	
	/// <summary>
	/// The fog-lamp renderer gets the lit material at every quality, while the fog and tail light
	/// objects come on only at High.
	/// </summary>
	private void SetLightsDaytime() {
		// turn off lights
		if (headlights != null) {
			headlights.SetActive(false);
		}

		// turn off lights
		if (spotHeadlights != null) {
			spotHeadlights.SetActive(false);
		}
		
		if (LightsQuality == CarLightsQuality.High) {
			if (fogLights != null) {
				fogLights.SetActive(true);
			}
		
			if (taillights != null) {
				taillights.SetActive(true);
			}
		}

		if (rendererFogLights != null) {
			rendererFogLights.material = matLightsOnSignalOff;
		}
	}

	/// <summary>
	/// Both head and tail materials depend on lights, indicators and stop state, so every change
	/// that affects any of these refreshes both.
	/// </summary>
	private void UpdateLights() {
		UpdateHeadlights();
		UpdateTaillights();
	}

	#endregion

	#region Headlights

	private void UpdateHeadlights() {
		UpdateLeftHeadlight();
		UpdateRightHeadlight();
	}

	private void UpdateLeftHeadlight() {
		if (rendererLeftHeadlight != null) {
			// The indicator enum value serves only as a side selector, to be compared against
			// IndicatorsState.
			rendererLeftHeadlight.material = GetHeadlightMaterial(CarIndicatorsState.Left);
		}
	}

	private void UpdateRightHeadlight() {
		if (rendererRightHeadlight!= null) {
			rendererRightHeadlight.material = GetHeadlightMaterial(CarIndicatorsState.Right);
		}
	}

	#endregion

	#region Taillights

	private void UpdateTaillights() {
		UpdateLeftTaillight();
		UpdateRightTaillight();
	}

	private void UpdateLeftTaillight() {
		if (rendererLeftTaillight != null) {
			rendererLeftTaillight.material = GetTaillightMaterial(CarIndicatorsState.Left);
			// The colour is applied through a property block after the material swap
			// so it lands on the material just assigned.
			ApplyTaillightColor(rendererLeftTaillight);
		}
	}

	private void UpdateRightTaillight() {
		if (rendererRightTaillight != null) {
			rendererRightTaillight.material = GetTaillightMaterial(CarIndicatorsState.Right);
			ApplyTaillightColor(rendererRightTaillight);
		}
	}

	/// <summary>
	/// Reads the renderer's existing block first so that other properties in it are kept, then
	/// overrides only _Color.
	/// </summary>
	private void ApplyTaillightColor(Renderer taillightRenderer) {
		MaterialPropertyBlock block = new MaterialPropertyBlock();
		taillightRenderer.GetPropertyBlock(block);
		block.SetColor("_Color", GetTaillightColor());
		taillightRenderer.SetPropertyBlock(block);
	}

	/// <summary>
	/// For taillights only Off counts as unlit, so Daytime shows lit lamps. For example, with
	/// Daytime, IndicatorsState Left and IndicatorsNowOn true, Left gives matLightsOnSignalOn and
	/// Right gives matLightsOnSignalOff.
	/// </summary>
	private Material GetTaillightMaterial(CarIndicatorsState indicatorsState) {
		if (LightsState == CarLightsState.Off) {
			if (IndicatorsState == indicatorsState || IndicatorsState == CarIndicatorsState.Both) {
				if (IndicatorsNowOn) {
					return matLightsOffSignalOn;
				}
				else {
					return matLightsOffSignalOff;
				}
			}
			else {
				return matLightsOffSignalOff;
			}
		}
		else {
			if (IndicatorsState == indicatorsState || IndicatorsState == CarIndicatorsState.Both) {
				if (IndicatorsNowOn) {
					return matLightsOnSignalOn;
				}
				else {
					return matLightsOnSignalOff;
				}
			}
			else {
				return matLightsOnSignalOff;
			}
		}
	}

	/// <summary>
	/// Braking always wins: lights On with the brake pressed gives 1,1,1, and On without the brake
	/// gives 0.5 grey. With all lights off, the colour is full intensity again.
	/// </summary>
	private Color GetTaillightColor() {
		if (StopLightsOn) {
			return HighIntensityColor;
		}

		if (LightsState != CarLightsState.Off) {
			return LowIntensityColor;
		}

		return HighIntensityColor;
	}

	#endregion

	#region Light materials

	/// <summary>
	/// Unlike the taillights, headlights treat Daytime as unlit. For example, with Daytime, Both
	/// and IndicatorsNowOn true, each side gets matLightsOffSignalOn; with IndicatorsNowOn false,
	/// each side gets matLightsOffSignalOff.
	/// </summary>
	private Material GetHeadlightMaterial(CarIndicatorsState indicatorsState) {
		if (LightsState == CarLightsState.Off || LightsState == CarLightsState.Daytime) {
			if (IndicatorsState == indicatorsState || IndicatorsState == CarIndicatorsState.Both) {
				if (IndicatorsNowOn) {
					return matLightsOffSignalOn;
				}
				else {
					return matLightsOffSignalOff;
				}
			}
			else {
				return matLightsOffSignalOff;
			}
		}
		else {
			if (IndicatorsState == indicatorsState || IndicatorsState == CarIndicatorsState.Both) {
				if (IndicatorsNowOn) {
					return matLightsOnSignalOn;
				}
				else {
					return matLightsOnSignalOff;
				}
			}
			else {
				return matLightsOnSignalOff;
			}
		}
	}

	#endregion

}
}
