/*
 * A persistent singleton that survives scene loads. It plays one-shot interface and mission sounds
 * through fxSource when Settings.SoundFX is on, fades the main music in and out, and drives the
 * registered ambient sounds every frame. The static helpers do nothing while Instance is null.
 * PlayMusic and StopMusic only set musicState, and UpdateMusic advances the fade each frame until
 * the state returns to idle. InitAmbient collects the ambient sounds present at that moment, and
 * ReleaseAmbient drops them.
 */
using UnityEngine;
using System.Collections.Generic;

using Game.TrafficSimulator;

namespace Game.Core
{
	public class AudioController : MonoBehaviour {
	
	public static AudioController Instance;

	public AudioSource mainMusic;	
	public float mainMusicVolume = 1.0f;
	/// <summary>
	/// 0 is idle, 1 is fading in or playing up to mainMusicVolume, and 2 is fading out to a stop.
	/// </summary>
	public int musicState;
		
	public AudioSource fxSource;
	
	public AudioClip clickFX;
	public float clickVolume = 1.0f;
	
	public AudioClip popupFX;
	public float popupVolume = 1.0f;
	
	public AudioClip missionFX;
	public float missionVolume = 1.0f;
	
	public AudioClip successFX;
	public float successVolume = 1.0f;
	
	public AudioClip failFX;
	public float failVolume = 1.0f;
	
	public AudioClip infoFX;
	public float infoVolume = 1.0f;
	
	public AudioClip indicatorOn;
	public float indicatorOnVolume = 1.0f;
	
	public AudioClip indicatorOff;
	public float indicatorOffVolume = 1.0f;

	/// <summary>
	/// Read by AmbientSound to rank ambient sources by distance. While it is null, their priorities
	/// are left unchanged.
	/// </summary>
	public static Transform Listener {get;set;}

	public static void PlayIndicatorOn()
	{
		if (!Settings.SoundFX)
			return;
		
		if (Instance != null && Instance.indicatorOn != null)
			Instance.fxSource.PlayOneShot (Instance.indicatorOn, Instance.indicatorOnVolume);
	}
	
	public static void PlayIndicatorOff()
	{
		if (!Settings.SoundFX)
			return;
		
		if (Instance != null && Instance.indicatorOff != null)
			Instance.fxSource.PlayOneShot (Instance.indicatorOff, Instance.indicatorOffVolume);
	}

	public static void PlayClick()
	{
		if (!Settings.SoundFX)
			return;
		
		if (Instance != null && Instance.clickFX != null)
			Instance.fxSource.PlayOneShot(Instance.clickFX, Instance.clickVolume);
	}
	
	public static void PlayPopup()
	{
		if (!Settings.SoundFX)
			return;
		
		if (Instance != null && Instance.popupFX != null)
			Instance.fxSource.PlayOneShot(Instance.popupFX, Instance.popupVolume);
	}
	
	public static void PlayMissionWindow()
	{
		if (!Settings.SoundFX)
			return;
		
		if (Instance != null && Instance.missionFX != null)
			Instance.fxSource.PlayOneShot(Instance.missionFX, Instance.missionVolume);
	}
	
	public static void PlayMissionSuccessful()
	{
		if (!Settings.SoundFX)
			return;
		
		if (Instance != null && Instance.successFX != null)
			Instance.fxSource.PlayOneShot(Instance.successFX, Instance.successVolume);
	}
	
	public static void PlayMissionFailed()
	{
		if (!Settings.SoundFX)
			return;
		
		if (Instance != null && Instance.failFX != null)
			Instance.fxSource.PlayOneShot(Instance.failFX, Instance.failVolume);
	}
	
	public static void PlayMissionStep()
	{
		if (!Settings.SoundFX)
			return;
		
		if (Instance != null && Instance.infoFX != null)
			Instance.fxSource.PlayOneShot (Instance.infoFX, Instance.infoVolume);
	}
	
	public static void PlayMusic()
	{
		// Only starting music checks Settings.Music. StopMusic fades out regardless of the
		// setting.
		if (!Settings.Music)
			return;
		
		if (Instance != null)
			Instance.musicState = 1;
	}
	
	public static void StopMusic()
	{
		if (Instance != null)
			Instance.musicState = 2;
	}

	public static void InitAmbient()
	{
		if (Instance != null)
			Instance.InitAmbientSounds ();
	}

	public static void ReleaseAmbient()
	{
		if (Instance != null)
			Instance.ReleaseAmbientSounds ();
	}

	// Use this for initialization
	void Awake () {
		// Starting at zero volume makes the PlayMusic call in Start a fade-in.
		mainMusic.volume = 0.0f;
		Instance = this;
		
		DontDestroyOnLoad (gameObject);
	}
	
	void Start()
	{
		PlayMusic ();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateMusic ();

		UpdateAmbientSounds ();
	}

	private void UpdateMusic()
	{
		if (mainMusic != null)
		{				
			if (musicState == 1)
			{
				if (!mainMusic.isPlaying)
				{
					mainMusic.Play ();
					mainMusic.loop = true;
				}
				
				if (mainMusic.volume < mainMusicVolume)
				{
					// Rises by 0.05 per second, so a fade from 0 to a target of 1.0 takes 20
					// seconds. The volume is then clamped to the target and the state returns to
					// idle.
					mainMusic.volume += Time.deltaTime * 0.05f;
					if (mainMusic.volume >= mainMusicVolume)
					{
						mainMusic.volume = mainMusicVolume;
						musicState = 0;
					}
				}
				else
				{
					// If the volume already meets or exceeds the target, the state goes idle
					// without changing the volume.
					musicState = 0;
				}
			}
			else
				if (musicState == 2)
			{
				if (mainMusic.isPlaying)
				{
					if (mainMusic.volume > 0.0f)
					{
						// Falls at the same 0.05 per second and stops playback on reaching zero.
						mainMusic.volume -= Time.deltaTime * 0.05f;
						if (mainMusic.volume <= 0.0f)
						{
							mainMusic.volume = 0.0f;
							musicState = 0;
							mainMusic.Stop ();
						}
					}
					else
					{
						musicState = 0;
						mainMusic.Stop ();
					}
				}
				else
				{
					musicState = 0;
				}
			}
		}
	}
	
	List<AmbientSound> ambientSounds;

	private void InitAmbientSounds()
	{
		// Only the ambient sounds present at this call are collected. Ones created later are not
		// updated until InitAmbient runs again.
		AmbientSound[] foundAmbientSounds = FindObjectsOfType<AmbientSound>();
		ambientSounds = new List<AmbientSound> (foundAmbientSounds);
	}
	
	private void ReleaseAmbientSounds()
	{
		ambientSounds = null;
	}

	private void UpdateAmbientSounds()
	{
		if (ambientSounds != null)
		{
			for (int i=0; i<ambientSounds.Count; i++)
			{
				// Destroyed entries compare equal to null in Unity and are skipped.
				if (ambientSounds[i] != null)
					ambientSounds[i].UpdateAmbient();
			}
		}
	}
}
}
