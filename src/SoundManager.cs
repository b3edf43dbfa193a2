using UnityEngine;

/// <summary>
/// Plays sound effects on pooled sources; silent while sound is off.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private const int MAX_SOUNDS = 8;

	private static SoundManager instance;
	private AudioSourcePool pool;

	public static SoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("SoundManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SoundManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		pool = new AudioSourcePool(MAX_SOUNDS, gameObject, true);
	}

	public void Play2DSound(AudioClip _clip)
	{
		if (!Blackboard.Instance.IsSoundOn())
			return;
		AudioSource source = pool.getAudioSource();
		source.clip = _clip;
		source.loop = false;
		source.Play();
	}

	/// <summary>
	/// Plays on the given source, which places the sound in the scene.
	/// </summary>
	public void Play3DSound(AudioClip _clip, AudioSource _source)
	{
		if (!Blackboard.Instance.IsSoundOn())
			return;
		_source.clip = _clip;
		_source.Play();
	}
}
