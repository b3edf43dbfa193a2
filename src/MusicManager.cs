/*
 * Plays background music through one AudioSource on a child object that survives scene loads,
 * reached through a lazily created singleton. Songs are taken from playList at random or given
 * directly, and Update picks the next one when a clip ends. Changes with a fade run as a
 * coroutine: iTween lowers the volume, the clip is swapped, then the volume is tweened back up,
 * each step calling updateVolume by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {

    AudioSource audioSource;
    AudioClip actualSong;    
    public List<AudioClip> playList;

    static MusicManager instance;
    public static MusicManager Instance {
        get {
            // Creating the component runs its Awake, which sets instance again to the same object.
            if(instance == null) {
                instance = new GameObject("MusicManager").AddComponent<MusicManager>();
            }
            return instance;
        }
    }

    float volume = 1.0f;

    #region Instance

    public void OnApplicationQuit() {
        instance = null;
    }

    public void Awake() {
        // Songs assigned in the editor are kept.
        if (playList == null)
            playList = new List<AudioClip>();
        instance = GetComponent<MusicManager>();
        GameObject tmpGameObject = new GameObject("MusicAudioSource");
        tmpGameObject.transform.parent = transform;

        audioSource = (AudioSource)tmpGameObject.AddComponent(typeof(AudioSource));
        // The music ignores AudioListener volume, so only this class's volume settings affect it.
        audioSource.ignoreListenerVolume = true;

        // Keeps the manager and its child audio object across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    #endregion

    /// <summary>
    /// When the clip reaches its end, another song is chosen. While the list holds a different
    /// song the current clip is never picked again straight away. Otherwise the first song is
    /// replayed, and with none nothing happens.
    /// </summary>
    private void Update() {
        if (audioSource.clip != null && audioSource.time >= audioSource.clip.length) {
            AudioClip tmpAudioClip = null;
            // For example, with playList [A, B] and A just ended, Exists is true and the loop
            // redraws until it gets B.
            if (playList.Exists(song => song != audioSource.clip)) {
                do {
                    tmpAudioClip = playList[Random.Range(0, playList.Count)];
                }
                while (tmpAudioClip == audioSource.clip);
            }
            else if(playList.Count >= 1) {
                // Reached when every entry is the current clip, so that clip is replayed.
                tmpAudioClip = playList[0];
            }
            if (tmpAudioClip != null)
                playMusic(tmpAudioClip, true);
        }   
    }

    public void setVolume(float newVolume) {
        // Values outside 0..1 are ignored.
        if (Validators.validRange(0, 1, newVolume)) {
            audioSource.volume = newVolume;
            volume = newVolume;
        }
    }

    public AudioClip getCurrentMusic() {
        return audioSource.clip;
    }

    /// <summary>
    /// Returns true if any given clip is already in playList; an empty array gives false.
    /// </summary>
    public bool containsPlaylist(AudioClip[] _playlist) {
        foreach (AudioClip music in _playlist) {
            if (playList.Contains(music)) {
                return true;
            }
        }
        return false;
    }

    public void playMusic(bool stopCurrent) {
        if (playList.Count > 0) {
            // Random.Range with int arguments excludes the upper bound, so id is always a valid
            // index.
            int id = Random.Range(0, playList.Count);
            playMusic(playList[id], stopCurrent);
        }
        else {
            Debug.LogWarning("You are triying yo play a random song, but no songs are added to scene Play List");
        }
    }

    /// <summary>
    /// Play a song
    /// </summary>
    public void playMusic(AudioClip music, bool stopCurrent) {
        playMusic(music, stopCurrent, 0, false);
    }

    public void playMusic(AudioClip music, bool stopCurrent, float fadeTime, bool loop) {
        // Requests made while the object is inactive are dropped.
        if (gameObject.active)
            StartCoroutine(playSongCoroutine(music, stopCurrent, fadeTime, loop));
    }

    private IEnumerator playSongCoroutine(AudioClip music, bool stopCurrent, float fadeTime, bool loop) {
        // With no clip yet, the song starts at once with no fade, whatever stopCurrent is. With a
        // clip set and stopCurrent false, nothing changes.
        if (audioSource.clip == null) {
            audioSource.clip = music;
            audioSource.loop = loop;
            audioSource.Play();
        }
        else if (stopCurrent) {
            // Stops any running volume tween first so two fades don't drive the volume at once.
            iTween.Stop(gameObject);
            // Captured so the fade-in returns to it. For example, fadeTime 2 at volume 0.8 fades
            // to 0 over 1 s, swaps the clip, then rises from 0 to 0.8 over 2 s.
            float currentVolume = audioSource.volume;
            if (fadeTime > 0) {
                stopMusic(fadeTime / 2);
                yield return new WaitForSeconds(fadeTime / 2);
            }
            audioSource.clip = music;
            audioSource.loop = loop;
            audioSource.Play();
            if (fadeTime > 0) {
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", currentVolume, "time", fadeTime, "onupdatetarget", gameObject, "onupdate", "updateVolume"));
            }
        }
        yield return new WaitForSeconds(0);
    }

    public void stopMusic(float fadeTime) {
        // Only lowers the volume to 0; the clip itself keeps playing.
        iTween.ValueTo(gameObject, iTween.Hash("from", audioSource.volume, "to", 0.0f, "time", fadeTime, "onupdatetarget", gameObject, "onupdate", "updateVolume"));
    }

    /// <summary>
    /// Tween values are the volume itself: the fades run from and to actual volumes.
    /// </summary>
    public void updateVolume(float volume) {
        audioSource.volume = volume;
    }

    public void FreeResources() {
        // Empties playList but leaves the current clip on the source.
        playList.Clear();
    }
}
