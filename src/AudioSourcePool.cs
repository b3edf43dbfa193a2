/*
 * Keeps a fixed set of AudioSource components created up front, either all on one shared object or
 * one per child object, and hands them out for reuse. Each handout moves the chosen source to the
 * back of the list. The front therefore holds the sources used longest ago, and both searches
 * favour those.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioSourcePool {

    LinkedList<AudioSource> audioSources;

    public AudioSourcePool(int _maxsounds, GameObject _parent, bool createAsSeparateGameObjects) {
        audioSources = new LinkedList<AudioSource>();
        for (int i = 0; i < _maxsounds; i++) {
            GameObject tmpObj;
            // When false, every source is added to _parent itself, so that object ends up with
            // _maxsounds AudioSource components.
            if (createAsSeparateGameObjects) {
                tmpObj = new GameObject("AudioSource"+i);
                tmpObj.transform.parent = _parent.transform;
            }
            else {
                tmpObj = _parent;
            }
            AudioSource tmpSource = (AudioSource)tmpObj.AddComponent(typeof(AudioSource));
            audioSources.AddLast(tmpSource);
        }
    }

    public AudioSource getAudioSource() {
        AudioSource result = null;
        // Picks in order: the first source not playing, else the first non-looping one (which gets
        // cut off), else the front one even if it loops.
        foreach (AudioSource audioSource in audioSources) {
            if (!audioSource.isPlaying) {
                result = audioSource;
                break;
            }
        }

        if (result == null) {
            foreach (AudioSource audioSource in audioSources) {
                if (!audioSource.loop) {
                    result = audioSource;
                    break;
                }
            }
        }

        if(result == null) {
            result = audioSources.First.Value;
        }

        audioSources.Remove(result);
        audioSources.AddLast(result);

        return result;
    }

    public void setVolume(float newVolume) {
        // Volumes outside 0..1 are ignored and every source keeps its current volume.
        if (Validators.validRange(0,1, newVolume)) {
            foreach (AudioSource audioSource in audioSources) {
                audioSource.volume = newVolume;
            }
        }
    }

    public void FreeResources() {
        foreach (AudioSource audioSource in audioSources) {
            audioSource.clip = null;
        }
    }
}
