/*
 * Plays announcer lines through the object's one AudioSource. Each public reaction hands its own
 * clip array to Say, which picks one clip at random and passes it to SoundManager.Play3DSound with
 * that source. IsPlaying reports whether that source is still busy.
 */
using UnityEngine;

/// <summary>
/// The arena announcer: each reaction plays one of its clips, and only one plays at a time.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ArenaHost : MonoBehaviour
{
	public AudioClip[] gameStartClips;
	public AudioClip[] burstCompletedClips;
	public AudioClip[] zombieBurstClips;
	public AudioClip[] gameOverClips;
	public AudioClip[] laughClips;
	public AudioClip[] discouragedClips;
	public AudioClip[] encouragedClips;

	/// <summary>
	/// Cached in Awake; IsPlaying and Say both depend on it being set.
	/// </summary>
	private AudioSource voice;

	void Awake()
	{
		voice = GetComponent<AudioSource>();
	}

	public bool IsPlaying()
	{
		return voice.isPlaying;
	}

	public void GameStart() { Say(gameStartClips); }
	public void BurstCompleted() { Say(burstCompletedClips); }
	public void ZombieBurst() { Say(zombieBurstClips); }
	public void GameOver() { Say(gameOverClips); }
	public void Laught() { Say(laughClips); }
	public void Discouraged() { Say(discouragedClips); }
	public void Encouraged() { Say(encouragedClips); }

	private void Say(AudioClip[] _clips)
	{
		if (_clips != null && _clips.Length > 0)
		{
			// The integer overload of Random.Range leaves out the upper bound, so every index is
			// valid.
			SoundManager.Instance.Play3DSound(_clips[Random.Range(0, _clips.Length)], voice);
		}
	}
}
