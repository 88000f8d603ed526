/*
 * Keeps one AudioManager across scene loads and plays one-shot sounds through it. Awake makes the
 * first instance the shared Instance and removes any later copy. Each sound method passes its own
 * fixed source and clip to PlaySFX at full volume and normal pitch. UISound falls back to the clip
 * list, matched by name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton that plays the game's sounds.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioSource SourceCharacters;
    [SerializeField] private AudioSource _sourceUI;
    [SerializeField] private AudioSource _sourceMaster;
    [SerializeField] private AudioSource _sourceWind;

    [SerializeField] private AudioClip _characterClip;
    [SerializeField] private AudioClip _masterClip;
    [SerializeField] private AudioClip _windClip;
    [Tooltip("Interface sounds, named after the tag of the buttons that play them")]
    [SerializeField] private List<AudioClip> _uiClips = new List<AudioClip>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // A second instance destroys its own object and returns, so only the first one is kept
            // across loads.
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void PlaySFX(AudioSource source, AudioClip clip, float volume, float pitch)
    {
        // Pitch stays set on the shared source, so it also applies to later sounds played there.
        source.pitch = pitch;
        source.PlayOneShot(clip, volume);
    }

    public void CharactersSounds()
    {
        PlaySFX(SourceCharacters, _characterClip, 1, 1);
    }

    public void MasterSounds()
    {
        PlaySFX(_sourceMaster, _masterClip, 1, 1);
    }

    public void WindSpeed()
    {
        PlaySFX(_sourceWind, _windClip, 1, 1);
    }

    /// <summary>
    /// Without a clip, plays the interface clip named after the tag; a tag with none plays nothing.
    /// </summary>
    public void UISound(string tag, AudioClip clip)
    {
        if (clip == null)
            clip = _uiClips.Find(c => c.name == tag);
        if (clip != null)
            PlaySFX(_sourceUI, clip, 1, 1);
    }
}
