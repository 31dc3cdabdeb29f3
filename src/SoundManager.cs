using UnityEngine;

/// <summary>
/// Plays the sound effects and the music at the volumes the sliders set; one instance lives through
/// every scene.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager myInstance = null;

	public static SoundManager Instance
	{
		get
		{
			if (myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			}
			if (myInstance == null)
			{
				GameObject obj = new GameObject("SoundManager");
				myInstance = obj.AddComponent(typeof(SoundManager)) as SoundManager;
			}
			return myInstance;
		}
	}

	/// <summary>
	/// One clip for each Sound, in the enum's order.
	/// </summary>
	public AudioClip[] clips;
	public AudioClip music;

	private AudioSource soundSource;
	private AudioSource musicSource;

	void Awake()
	{
		if (myInstance != null && myInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		myInstance = this;
		DontDestroyOnLoad(gameObject);

		soundSource = gameObject.AddComponent<AudioSource>();
		soundSource.volume = PlayerPrefs.GetFloat("Sound", 1f);
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.volume = PlayerPrefs.GetFloat("Music", 1f);
		musicSource.clip = music;
		musicSource.loop = true;
		musicSource.Play();
	}

	public void PlaySound(Sound sound)
	{
		if (clips != null && (int)sound < clips.Length)
		{
			soundSource.PlayOneShot(clips[(int)sound]);
		}
	}

	public void SetSoundVolume(float volume)
	{
		soundSource.volume = volume;
	}

	public void SetMusicVolume(float volume)
	{
		musicSource.volume = volume;
	}
}
