/*
 * Plays music, one-shot sounds and a walking clip through AudioSources set in the inspector.
 * Nothing starts unless DataControl's music or sound switch is on. Clips are loaded by name from
 * Resources under sounds/ or sounds/background/, and a clip that fails to load is skipped.
 * One-shot sounds rotate through _audio_sources so several can overlap.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioSource[] _audio_sources;
    public AudioSource _backSource;
    public AudioSource _walk;
    /// <summary>
    /// Rotation starts at 1 and wraps back to 1, so PlaySound never uses element 0 of
    /// _audio_sources.
    /// </summary>
    private int _use_index = 1;

    /// <summary>
    /// Instance is assigned when the object is constructed, not in Awake.
    /// </summary>
    public SoundManager(){
        Instance = this;
    }

    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public void PlayBackGround(string sound_name)
    {
        if (DataControl.Instance.IsMusicOn())
        {
            AudioClip clip = Resources.Load("sounds/background/" + sound_name) as AudioClip;
            if (clip != null)
            {
                _backSource.clip = clip;
                _backSource.Play();
            }
        }
    }

    public void StopBackGround()
    {
        if (_backSource != null)
        {
            if (_backSource.isPlaying)
            {
                _backSource.Stop();
            }
        }
    }

    public void ResumeBackGround()
    {
        if (_backSource != null)
        {
            _backSource.Play();
        }
    }

    public void StopWalk()
    {


        if (_walk != null)
        {
            _walk.Stop();
        }

    }

    public void PlaySound(string sound_name)
    {
        PlaySound(sound_name, 0);
    }

    public void PlaySound(string sound_name, float delay)
    {
        if (DataControl.Instance.IsSoundOn())
        {
            AudioClip clip = Resources.Load("sounds/" + sound_name) as AudioClip;

            if (clip != null)
            {
                _audio_sources[_use_index].clip = clip;
                // A zero delay plays at once; any other value is passed to PlayDelayed in seconds.
                if (delay == 0)
                {
                    _audio_sources[_use_index].Play();
                }
                else
                {
                    _audio_sources[_use_index].PlayDelayed(delay);
                }

                // The index advances only after a clip loads, so a failed load does not use up a
                // source.
                ++_use_index;
                if (_use_index >= _audio_sources.Length)
                {
                    _use_index = 1;
                }
            }
        }
        
    }

    public void PlayWalk(float pitch = 1)
    {
        if (DataControl.Instance.IsSoundOn())
        {
            // Stopping first makes every call restart the walk clip from its beginning.
            if (_walk.isPlaying)
            {
                _walk.Stop();
            }

            _walk.Play();



        }
    }
}
