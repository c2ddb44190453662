/*
 * Singleton for audio with one looping music source and four effect sources, all created in Awake.
 * Music and effects are looked up by name in inspector lists; PlayMusic leaves the current track
 * playing if it is asked for again, and PlayEffect picks at random among clips that share a name
 * and rotates through the effect sources.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundHandler : MonoBehaviour {
    [System.Serializable]
    public class Sound {
        public string name;
        public AudioClip audio;
    }

    public static SoundHandler instance;
    private AudioSource backgroundSource;
    private AudioSource[] effectSources = new AudioSource[4];

    private int curMusic = -1;
    private int curEffectSource = 0;

    public Sound[] musics;
    public Sound[] soundEffects;

    private void Awake() {
        // A second instance destroys its own object, so instance keeps the first.
        if (instance != null) {
            Destroy(gameObject);
        }
        else {
            instance = this;

            backgroundSource = gameObject.AddComponent<AudioSource>();
            backgroundSource.loop = true;
            backgroundSource.bypassEffects = true;
            backgroundSource.volume = 0.3f;

            for (int i = 0; i < effectSources.Length; i++) {
                effectSources[i] = gameObject.AddComponent<AudioSource>();
                effectSources[i].bypassEffects = true;
            }
        }
    }

    public void Update() {
        // Resets the global volume to half every frame, overriding any other change to it.
        AudioListener.volume = 0.5f;
    }

    public void PlayMusic(string musicName) {
        for (int i = 0; i < musics.Length; i++) {
            if (musics[i].name == musicName) {
                // The track restarts only when it changes; with duplicate names the last match
                // wins.
                if (i != curMusic) {
                    curMusic = i;
                    backgroundSource.clip = musics[i].audio;
                    backgroundSource.Play();
                }
            }
        }
    }

    public void PlayEffect(string effectName) {
        List<AudioClip> audios = new List<AudioClip>();

        for (int i = 0; i < soundEffects.Length; i++) {
            if (soundEffects[i].name == effectName) {
                audios.Add(soundEffects[i].audio);
            }
        }

        if (audios.Count > 0) {
            // Several entries with the same name act as variants, and one is chosen at random.
            effectSources[curEffectSource].clip = audios[Random.Range(0, audios.Count)];
            effectSources[curEffectSource].Play();
            // The next effect takes the next source, so it doesn't cut this one off.
            curEffectSource = (curEffectSource + 1) % effectSources.Length;
        }
        else {
            print("No Sound of name " + effectName + " was found");
        }
    }
}
