/*
 * Plays background music and one-shot sound effects for a bingo game through a single
 * SoundController that stays alive across scene loads. It reuses AudioSource components on its own
 * GameObject and adds new ones, up to 16, when none is free. Music and effects are told apart by
 * ignoreListenerVolume. Music sources set it to true and take m_MusicVolume times
 * CORRECTOR_MUSIC_VOLUME. Effect sources leave it false, so the global AudioListener.volume, set
 * from m_SoundVolume, scales them. Both volumes are restored from PlayerPrefs in Awake and saved
 * on every Set call, and localized bingo clips come from a per-locale asset bundle loaded in
 * CheckLocalization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour {
    
    public int			m_MaxAudioSource		= 8;
	
	/// <summary>
	/// Backing field shared by Instance, Awake and the destroy paths; the first SoundController to
	/// run Awake claims it.
	/// </summary>
	static SoundController instance;

	public AudioClip				m_MusicLobby;
	public AudioClip				m_MusicGame;

	public AudioClip				m_ButtonBack;
	public AudioClip				m_ButtonClick;
	public AudioClip				m_ButtonSwitch;
	public AudioClip				m_ButtonMarkCell;


	public AudioClip				m_BadCall;
	public AudioClip				m_BoosterFull;
	public AudioClip				m_Coins;
	public AudioClip				m_Zap;

	public SoundLocalization m_bingoSounds;

	public float m_SoundVolume					= 1.0f;
	public float m_MusicVolume					= 0.4f;
	/// <summary>
	/// The music level a source actually gets is halved, so the default m_MusicVolume of 0.4 gives
	/// a source volume of 0.2.
	/// </summary>
	public const float CORRECTOR_MUSIC_VOLUME	= 0.5f;

    /// <summary>
    /// Covers access before any Awake has run: it finds a SoundController already in the scene,
    /// stores it, and marks it to survive scene loads.
    /// </summary>
    public static SoundController Instance {
        get {
			if (instance == null) { 
				instance = UnityEngine.Object.FindObjectOfType<SoundController> (); 
				UnityEngine.Object.DontDestroyOnLoad(instance.gameObject);
			}
            return instance;
        }
    }

    void Awake()
    {
		// The first controller keeps itself across scene loads. A later copy, such as one in a
		// reloaded scene, cleans up the listeners and then destroys its own GameObject, so only
		// the first one plays sound.
		if (instance == null) {
			instance = this;	
			DontDestroyOnLoad (this.gameObject);
		} else if (this != instance) {
			InitAudioListener ();
			Destroy (this.gameObject);
		}
		Debug.Log ("m_MusicVolume " + PlayerPrefs.GetFloat ("m_MusicVolume").ToString());
		// Saved values replace the inspector defaults only when the key exists, so a first run
		// keeps 1.0 for sound and 0.4 for music.
		if (PlayerPrefs.HasKey ("m_SoundVolume")) {			
			m_SoundVolume = PlayerPrefs.GetFloat ("m_SoundVolume");	
		}
		if (PlayerPrefs.HasKey ("m_MusicVolume")) {			
			m_MusicVolume = PlayerPrefs.GetFloat ("m_MusicVolume");	
		}
    }

    /// <summary>
    /// Runs after Awake has loaded the saved volumes and applies them to the listener and to
    /// existing music sources. It then loads localized clips with false, so a missing bundle never
    /// forces a scene change.
    /// </summary>
    void Start()
    {
        InitAudioListener();
        SetMusicVolume(m_MusicVolume);
        SetSoundVolume(m_SoundVolume);

        CheckLocalization (false);
    }


	/// <summary>
	/// Removes every AudioListener whose GameObject has no SoundController and then makes sure this
	/// object has one. Sound is then heard through the persistent controller, which PlayMusic and
	/// PlaySoundOneShot look up with FindObjectOfType.
	/// </summary>
	void InitAudioListener () {
		AudioListener[] als = GameObject.FindObjectsOfType<AudioListener> ();
		foreach (AudioListener al in als) {
			if (al.gameObject.GetComponent<SoundController> () == null) {
				Destroy (al);
			}
		}
		if (this.gameObject.GetComponent<AudioListener> () == null) {
			this.gameObject.AddComponent<AudioListener> ();
		}
	}

    /// <summary>
    /// Does nothing without a clip or an AudioListener. It first restarts every playing music
    /// source with the new clip, so a new track replaces the old one. If none is playing, it reuses
    /// the first idle source, and as a last resort it adds a source while there are fewer than 16.
    /// </summary>
    void PlayMusic(AudioClip pAudioClip, bool loop)
    {
		if (pAudioClip == null)
        {
            return;
        }
        AudioListener lAudioListener = GameObject.FindObjectOfType<AudioListener>();
        if (lAudioListener != null)
        {
            bool lFound = false;
            AudioSource[] lAudioSource = this.gameObject.GetComponents<AudioSource>();
            if (lAudioSource.Length > 0)
            {
				for (int i = 0; i < lAudioSource.Length; i++)
                {
					// ignoreListenerVolume marks a source as music, so a playing sound effect is
					// never stolen for music.
					if (lAudioSource[i].isPlaying && lAudioSource[i].ignoreListenerVolume) {
						lAudioSource [i].Stop ();
						lAudioSource [i].loop = loop;
						lAudioSource [i].clip = pAudioClip;
						lAudioSource [i].ignoreListenerVolume = true;
						lAudioSource [i].playOnAwake = false;
						lAudioSource [i].volume = m_MusicVolume * CORRECTOR_MUSIC_VOLUME;
						lAudioSource [i].Play ();	
						lFound = true;
					}
                }
				if(!lFound){
					for (int i = 0; i < lAudioSource.Length; i++)
					{
						if (!lAudioSource[i].isPlaying)
						{
							lAudioSource [i].loop = loop;
							lAudioSource [i].clip = pAudioClip;
							lAudioSource[i].ignoreListenerVolume = true;
							lAudioSource[i].playOnAwake = false;							
							lAudioSource[i].volume = m_MusicVolume * CORRECTOR_MUSIC_VOLUME;
							lAudioSource[i].Play();
							lFound = true;
							break;
						}
					}
				}
            }
			// The new source is not given a music volume here; Play_Music calls SetMusicVolume
			// afterwards to apply the corrected level.
			if (!lFound && lAudioSource.Length < 16)
            {
                AudioSource lNewAudioSource = lAudioListener.gameObject.AddComponent<AudioSource>();
                lNewAudioSource.rolloffMode = AudioRolloffMode.Linear;
                lNewAudioSource.loop = loop;
                lNewAudioSource.clip = pAudioClip;
				lNewAudioSource.ignoreListenerVolume = true;
				lNewAudioSource.playOnAwake = false;
                lNewAudioSource.Play();
            }
        }
    }

    /// <summary>
    /// Calls made in the first 1.5 seconds after a level loads are dropped, so a click at 1.2 s
    /// plays nothing. Otherwise the first idle source is switched to effect mode, with listener
    /// volume on and volume 1, so m_SoundVolume scales it through AudioListener.volume.
    /// </summary>
    void PlaySoundOneShot(AudioClip pAudioClip)
    {
        if (pAudioClip == null)
        {
            return;
        }
		if (Time.timeSinceLevelLoad < 1.5f) {
			return;
		}
        AudioListener lAudioListener = GameObject.FindObjectOfType<AudioListener>();
        if (lAudioListener != null)
        {
            bool lFound = false;
            AudioSource[] lAudioSource = this.gameObject.GetComponents<AudioSource>();

            if (lAudioSource.Length > 0)
            {
				for (int i = 0; i < lAudioSource.Length; i++)
                {
					if (!lAudioSource[i].isPlaying)
					{
						lAudioSource[i].ignoreListenerVolume = false;
						lAudioSource[i].volume = 1f;
						lAudioSource[i].PlayOneShot(pAudioClip);
						lFound = true;
						break;
					}
                }
            }
			// Uses the same cap of 16 sources as PlayMusic; once all 16 are busy the sound is
			// skipped.
			if (!lFound && lAudioSource.Length < 16)
            {
                AudioSource lNewAudioSource = lAudioListener.gameObject.AddComponent<AudioSource>();
                lNewAudioSource.rolloffMode = AudioRolloffMode.Linear;
				lNewAudioSource.playOnAwake = false;
				lNewAudioSource.volume = 1f;
				lNewAudioSource.PlayOneShot(pAudioClip);
            }
        }
    }

	/// <summary>
	/// Updates every music source on the listener's GameObject, leaves effect sources alone, and
	/// saves the value straight away so it survives a restart.
	/// </summary>
	public void SetMusicVolume (float volume) {
			if(m_MusicVolume != volume){
				m_MusicVolume = volume;
			}
			AudioListener lAudioListener = GameObject.FindObjectOfType<AudioListener>();
			if (lAudioListener != null) {
				AudioSource[] lAudioSource = lAudioListener.gameObject.GetComponents<AudioSource>();
				if (lAudioSource.Length > 0) {
					for (int i = 0; i < lAudioSource.Length; i++) {
						if (lAudioSource [i].ignoreListenerVolume)
							lAudioSource [i].volume = m_MusicVolume * CORRECTOR_MUSIC_VOLUME;
					}
				}
			}
			PlayerPrefs.SetFloat ("m_MusicVolume", m_MusicVolume);
			PlayerPrefs.Save ();
			Debug.Log ("m_MusicVolume " + PlayerPrefs.GetFloat ("m_MusicVolume").ToString());
	}

	/// <summary>
	/// Returns true only when a playing music source holds this exact clip; idle sources and effect
	/// sources do not count.
	/// </summary>
	public bool IsMusicPlaying(AudioClip pAudioClip){
		AudioListener lAudioListener = GameObject.FindObjectOfType<AudioListener>();
		if (lAudioListener != null)
		{
			AudioSource[] lAudioSource = this.gameObject.GetComponents<AudioSource>();
			if (lAudioSource.Length > 0)
			{
				for (int i = 0; i < lAudioSource.Length; i++)
				{
					if (lAudioSource[i].ignoreListenerVolume && lAudioSource[i].isPlaying && lAudioSource [i].clip.Equals (pAudioClip) && lAudioSource [i].isPlaying) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Only AudioListener.volume changes, and music sources ignore it, so this setting affects
	/// sound effects but not music.
	/// </summary>
	public void SetSoundVolume (float volume) {
			m_SoundVolume = volume;
			AudioListener.volume = volume;
		PlayerPrefs.SetFloat ("m_SoundVolume", m_SoundVolume);
		PlayerPrefs.Save ();
	}

    /* SOUND */

    public void	Play_Music(int room)
	{
		Debug.Log ("Play music " + room.ToString ());
		// A positive room plays game music once. Otherwise lobby music loops and is left running
		// if it is already playing, so returning to the lobby does not restart it.
		if (room > 0) {
			Debug.Log ("Play music game");
			PlayMusic (m_MusicGame, false);		
		} else {	
			Debug.Log ("Play music lobby");
			if (!IsMusicPlaying (m_MusicLobby)) {
				PlayMusic (m_MusicLobby, true);	
			}
		}
		SetMusicVolume (m_MusicVolume);
	}

	public void	Play_SoundBack()
	{
		PlaySoundOneShot(m_ButtonBack);
	}

	public void	Play_SoundClick()
	{
		Debug.Log ("Play Sound Click");
		PlaySoundOneShot(m_ButtonClick);
	}

	public void	Play_SoundSwitch()
	{
		PlaySoundOneShot(m_ButtonSwitch);
	}

	public void	Play_Daub()
	{
		PlaySoundOneShot(m_ButtonMarkCell);
	}

	public void	Play_BadCall()
	{
		PlaySoundOneShot(m_BadCall);
	}

	public void	Play_BoosterFull()
	{
		PlaySoundOneShot(m_BoosterFull);
	}

	public void	Play_Coins()
	{
		PlaySoundOneShot(m_Coins);
	}

	public void	Play_Zap()
	{
		PlaySoundOneShot(m_Zap);
	}


	/* BINGO */
	public void Play_Ready()
	{
		if (m_bingoSounds != null) {
			PlaySoundOneShot (m_bingoSounds.m_Ready);
		}
	}

	public void Play_GameStarts()
	{
		if (m_bingoSounds != null) {
			PlaySoundOneShot (m_bingoSounds.m_GameStarts);
		}
	}

	public void Play_Line()
	{
		if (m_bingoSounds != null) {
			PlaySoundOneShot (m_bingoSounds.m_Line);
		}
	}

	public void Play_DoubleLine()
	{
		if (m_bingoSounds != null) {
			PlaySoundOneShot (m_bingoSounds.m_DoubleLine);
		}
	}

	public void Play_Bingo()
	{
		if (m_bingoSounds != null) {
			PlaySoundOneShot (m_bingoSounds.m_Bingo);
		}
	}

	public void Play_LineCalled()
	{
		if (m_bingoSounds != null) {
			PlaySoundOneShot (m_bingoSounds.m_LineCalled);
		}
	}

	public void Play_DoubleLineCalled()
	{
		if (m_bingoSounds != null) {
			PlaySoundOneShot (m_bingoSounds.m_DoubleLineCalled);
		}
	}

	public void Play_LetsContinue2DoubleLine()
	{
		if (m_bingoSounds != null) {
			PlaySoundOneShot (m_bingoSounds.m_LetsContinue2DoubleLine);
		}
	}

	public void Play_LetsContinue2Bingo()
	{
		if (m_bingoSounds != null) {
			PlaySoundOneShot (m_bingoSounds.m_LetsContinue2Bingo);
		}
	}

	public void Play_BingoCalled()
	{
		if (m_bingoSounds != null) {
			PlaySoundOneShot (m_bingoSounds.m_BingoCalled);
		}
	}

	public void Play_GameEnds()
	{
		if (m_bingoSounds != null) {
			PlaySoundOneShot (m_bingoSounds.m_GameEnds);
		}
	}

	public void Play_MusicToBingo()
	{
		PlayMusic (m_MusicGame, true);		
	}

	/// <summary>
	/// With a full table of 75 clips, number 42 plays index 41 directly. With any other table size,
	/// the column letter (number-1)/15 plays first (42 gives 41/15 = 2, which is N) and the number
	/// follows 0.4 s later. Other bingo types index the general table modulo its length, so with 90
	/// clips number 95 plays index 4.
	/// </summary>
	public void Play_CallOut(int number, BingoType bingoType)
	{
		if (m_bingoSounds == null) {
			return;
		}
		if (bingoType == BingoType.Bingo75 || bingoType == BingoType.BingoFast60) {
			if (m_bingoSounds.m_Bingo75NumbersCallOuts.Length == 75) {
				// Accepts only 1 to 75 so that number-1 stays inside the 75-entry array.
				if (number - 1 < 0 || number > m_bingoSounds.m_Bingo75NumbersCallOuts.Length) {
					return;	
				}
				PlaySoundOneShot (m_bingoSounds.m_Bingo75NumbersCallOuts [number - 1]);	
			} else {
				int column = ((number-1)/15);
				switch (column) {
				case 0:
					PlaySoundOneShot (m_bingoSounds.m_BingoLettersB);
					break;
				case 1:
					PlaySoundOneShot (m_bingoSounds.m_BingoLettersI);
					break;
				case 2:
					PlaySoundOneShot (m_bingoSounds.m_BingoLettersN);
					break;
				case 3:
					PlaySoundOneShot (m_bingoSounds.m_BingoLettersG);
					break;
				case 4:
					PlaySoundOneShot (m_bingoSounds.m_BingoLettersO);
					break;
				}
				StartCoroutine (Play_DelayedNumber (number, 0.4f));	
			}
		} else {
			if (number - 1 < 0 || m_bingoSounds.m_BingoNumbersCallOuts.Length == 0) {
				return;
			}
			PlaySoundOneShot (m_bingoSounds.m_BingoNumbersCallOuts [(number-1) % m_bingoSounds.m_BingoNumbersCallOuts.Length]);
		}
	}

	/// <summary>
	/// Runs as a coroutine on this component, so the number clip plays 0.4 s after the letter. It
	/// does not check m_bingoSounds again and relies on Play_CallOut having checked it.
	/// </summary>
	IEnumerator Play_DelayedNumber(int number, float delayTime){
		yield return new WaitForSeconds(delayTime);
		PlaySoundOneShot (m_bingoSounds.m_BingoNumbersCallOuts [(number-1) % m_bingoSounds.m_BingoNumbersCallOuts.Length]);	
	}

	/// <summary>
	/// Picks the bundle for the current locale from GameInfo.AudioLocalizations using its url and
	/// version. If the bundle is missing while online, a locale change destroys this controller and
	/// loads the Loading scene; at startup the game goes on without localized clips. If the bundle
	/// is found, the named prefab is created and its SoundLocalization replaces m_bingoSounds.
	/// </summary>
	public void CheckLocalization(bool isLocaleChange)
	{
		int gameLocale = UtilsBingo.GetLocaleInt ();
		AssetBundle assetBundle = AssetBundleManager.getAssetBundle("https://www.assets-host.example/AssetBundles/" + Singleton<InfoController>.Instance.GameInfo.AudioLocalizations[gameLocale].url, Singleton<InfoController>.Instance.GameInfo.AudioLocalizations[gameLocale].version);

		if (assetBundle == null) {
			if (PlayerController.online) {
				if (isLocaleChange) {
					Debug.Log ("Go to Loading scene to download audio");
					Destroy(instance.gameObject);
					Application.LoadLevel ("Loading");	
				} else {
					Debug.Log ("Something wrong happends. Continue without localized audio.");
				}
			} else {
				Debug.Log ("No internet connectoin to download audio");
			}
		} 
		else {
			var lGO = Instantiate (assetBundle.LoadAsset (Singleton<InfoController>.Instance.GameInfo.AudioLocalizations [gameLocale].assetName), Vector3.zero, Quaternion.identity) as GameObject;
			// Making it a child of the persistent controller keeps the localized clips alive
			// across scene loads.
			lGO.transform.parent = this.transform;
			m_bingoSounds = lGO.GetComponent<SoundLocalization> ();
		}
	}

	/// <summary>
	/// After this, Unity treats instance as null, so the next Instance access finds another
	/// SoundController in the scene through FindObjectOfType.
	/// </summary>
	public void DestroyInstanceOnLocaleChange () {
		Destroy(instance.gameObject);
	}
}

/// <summary>
/// Holds the clips from a localized prefab. m_Bingo75NumbersCallOuts is indexed directly only when
/// it has exactly 75 entries, while m_BingoNumbersCallOuts is always indexed modulo its length.
/// </summary>
public class SoundLocalization : MonoBehaviour {
	public AudioClip m_Ready;
	public AudioClip m_GameStarts;
	public AudioClip m_Line;
	public AudioClip m_DoubleLine;
	public AudioClip m_Bingo;
	public AudioClip m_LineCalled;
	public AudioClip m_DoubleLineCalled;
	public AudioClip m_BingoCalled;
	public AudioClip m_LetsContinue2DoubleLine;
	public AudioClip m_LetsContinue2Bingo;
	public AudioClip m_GameEnds;
	public AudioClip m_BingoLettersB;
	public AudioClip m_BingoLettersI;
	public AudioClip m_BingoLettersN;
	public AudioClip m_BingoLettersG;
	public AudioClip m_BingoLettersO;
	public AudioClip[] m_BingoNumbersCallOuts;
	public AudioClip[] m_Bingo75NumbersCallOuts;
}
