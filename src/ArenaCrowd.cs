using UnityEngine;

/// <summary>
/// The crowd around the arena: it cheers with one of its clips.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ArenaCrowd : MonoBehaviour
{
	public AudioClip[] happyClips;

	public void HappyReaction()
	{
		if (happyClips != null && happyClips.Length > 0)
		{
			SoundManager.Instance.Play3DSound(happyClips[Random.Range(0, happyClips.Length)], GetComponent<AudioSource>());
		}
	}
}
