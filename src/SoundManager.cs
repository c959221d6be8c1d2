/*
 * Keeps one persistent audio object that plays effect and music clips looked up by name. Awake
 * keeps the first instance as the shared one and destroys the game object of any later copy. It
 * then indexes both clip arrays by clip name and takes the first two AudioSource components as the
 * music and effect players. Play calls use those names as dictionary keys, so an unknown name
 * throws, and the volume setters clamp to 0..1 before applying the value to the matching player.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;

    private float _MaxVolume = 1.0f;

    #region 오디오클립 관련
    public AudioClip[] efxSources;
    private Dictionary<string, AudioClip> efxClips;
    public AudioClip[] musicSources;
    private Dictionary<string, AudioClip> musicClips;

    private AudioSource efxPlayer;
    private AudioSource musicPlayer;
    #endregion

    #region Getter / Setter
    private bool _soundOnOff = true;
    public bool SoundOnOff
    {
        get { return _soundOnOff; }
        set { _soundOnOff = value; }
    }

    private float _SoundVolume = 1.0f;
    public float SoundVolume
    {
        get { return _SoundVolume; }
        set
        {
            // Clamps to [0, _MaxVolume]: 1.5 stores 1.0, -0.2 stores 0.0 and 0.4 stores 0.4. Awake
            // must have run first, because efxPlayer is assigned there.
            if (_MaxVolume < value)
            {
                _SoundVolume = _MaxVolume;
            }
            else if (value < 0.0f)
            {
                _SoundVolume = 0.0f;
            }
            else
            {
                _SoundVolume = value;
            }
            efxPlayer.volume = _SoundVolume;
        }
    }

    private float _BGMVolume = 1.0f;
    public float BGMVolume
    {
        get { return _BGMVolume; }
        set
        {
            if (_MaxVolume < value)
            {
                _BGMVolume = _MaxVolume;
            }
            else if (value < 0.0f)
            {
                _BGMVolume = 0.0f;
            }
            else
            {
                _BGMVolume = value;
            }

            musicPlayer.volume = _BGMVolume;
        }
    }
    #endregion

    #region Unity Message Method
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }

        efxClips = new Dictionary<string, AudioClip>();
        foreach (var clip in efxSources)
        {
            // Dictionary.Add throws on a repeated key, so every clip in each array needs a unique
            // name.
            efxClips.Add(clip.name, clip);
        }

        musicClips = new Dictionary<string, AudioClip>();
        foreach (var clip in musicSources)
        {
            musicClips.Add(clip.name, clip);
        }

        // Component order decides the roles: the first AudioSource plays music and the second
        // plays effects. With fewer than two sources, the index throws.
        musicPlayer = GetComponents<AudioSource>()[0];
        efxPlayer = GetComponents<AudioSource>()[1];

        DontDestroyOnLoad(gameObject);
    }
    #endregion

    #region Public Method
    public void Initialization()
    {

    }

    /// <summary>
    /// Plays on the caller's source and leaves efxPlayer alone; the other overload reassigns
    /// efxPlayer's clip, which cuts off whatever it was playing.
    /// </summary>
    public void PlaySoundOnce(string efxSoundStr, AudioSource audioSource)
    {
        audioSource.clip = efxClips[efxSoundStr];
        audioSource.Play();
    }

    public void PlaySoundOnce(string efxSoundStr)
    {
        efxPlayer.clip = efxClips[efxSoundStr];
        efxPlayer.Play();
    }

    public void PlayMusic(string musicSoundStr)
    {
        musicPlayer.clip = musicClips[musicSoundStr];
        musicPlayer.Play();
    }

    public void StopMusic()
    {
        musicPlayer.Stop();
    }

    public void SetMusicPitch(float pitch)
    {
        musicPlayer.pitch = pitch;
    }
    #endregion
}
