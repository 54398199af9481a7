/*
 * Exposes its object's AudioSource through the static Singleton, which is set only when Start
 * runs.
 */
using UnityEngine;

public class ShotgunSound : MonoBehaviour {
    public static ShotgunSound Singleton;

    AudioSource m_AudioSource;

    void Start () {
        Singleton = this;
        m_AudioSource = GetComponent<AudioSource>();
    }

    public void Play() {
        m_AudioSource.Play();
    }
}
