/*
 * Plays a flipbook on a UITexture. At Start it loads numbered textures from Resources at
 * _prefix_path + _path + "/0", "/1" and so on, stopping at the first missing index or after 99
 * frames. Update shows the next frame each time 1/_fps seconds, divided by _play_speed, have
 * passed. At the end it shows _playover_tex if one is set, otherwise restarts when _loop_play is
 * set, otherwise hides the texture; it may then destroy the object. Calling Play during playback
 * queues one extra pass instead of restarting.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UITexture))]
public class UITextureAnim : MonoBehaviour
{
    public int _fps = 10;
    private bool _loop;

    public Texture2D _playover_tex;

    public string _path = string.Empty;
    public string _prefix_path = "SkillEffects/";
    public bool _open_play = true;
    private float _change_time = 1;
    private float _cur_time;
    private List<Texture2D> _pngs = new List<Texture2D>();
    private UITexture _texture;
    private bool _playing;
    private int _cur_frame;
    public bool _loop_play;
    public bool _playover_destroy = true;

    public float _play_speed = 1;
    void Start()
    {
        _texture = GetComponent<UITexture>();

        // The texture stays hidden until Play runs, or until _playover_tex is shown when auto-play
        // is off.
        _texture.enabled = false;
        for (int i = 0; i < 99; i++)
        {
            Texture2D png = Resources.Load(_prefix_path + _path + "/" + i) as Texture2D;

            if (png == null)
            {
                break;
            }

            _pngs.Add(png);
        }

        // At the default 10 fps each frame lasts 0.1 seconds; a _play_speed of 2 halves that wait
        // in Update.
        _change_time = 1.0f / _fps;


        if (_open_play)
        {
            Play();
        }
        else
        {
            if (_playover_tex != null)
            {
                _texture.enabled = true;
                _texture.mainTexture = _playover_tex;
            }
        }
    }

    public event System.Action seekFirstFrameEvent;

    void Update()
    {
        if (_playing)
        {
            _cur_time += Time.deltaTime;

            if (_cur_time >= _change_time / _play_speed)
            {
                // Subtracting instead of zeroing keeps the leftover time, so the average frame
                // rate holds when a frame runs long.
                _cur_time = _cur_time - (_change_time / _play_speed);
                ++_cur_frame;

                if (_cur_frame >= _pngs.Count)
                {
                    if (!_loop)
                    {
                        _playing = false;

                        // _loop_play is checked only when no _playover_tex is set. Destroy still
                        // runs afterward whenever _playover_destroy is true, even after a restart.
                        if (_playover_tex != null)
                        {
                            _texture.mainTexture = _playover_tex;
                        }
                        else if (_loop_play)
                        {
                            Play();
                        }
                        else
                        {
                            _texture.enabled = false;
                        }

                        if (_playover_destroy)
                        {
                            Destroy(gameObject);
                        }

                    }
                    else
                    {
                        // This consumes the extra pass queued by Play: playback returns to frame
                        // 0, and the flag is cleared so the next end stops. The frame-0 texture is
                        // not assigned here; frame 1 follows on the next step.
                        _cur_frame = 0;
                        _loop = false;
                        if (seekFirstFrameEvent != null)
                        {
                            seekFirstFrameEvent();
                        }
                    }
                }
                else
                {
                    _texture.mainTexture = _pngs[_cur_frame];
                }
            }
        }


    }

    public void Play()
    {
        // A call while playing only sets _loop, which Update consumes when the current pass ends.
        if (_playing)
        {
            _loop = true;
        }
        else
        {
            _texture.enabled = true;

            _cur_time = 0;
            _cur_frame = 0;
            _texture.mainTexture = _pngs[_cur_frame];
            _playing = true;

            if (seekFirstFrameEvent != null)
            {
                seekFirstFrameEvent();
            }
        }

    }

    public void Stop()
    {
        // Stop leaves _cur_frame unchanged, which is harmless because Play always starts again at
        // frame 0.
        if (_playing)
        {
            _playing = false;

            if (_playover_tex != null)
            {
                _texture.mainTexture = _playover_tex;
            }
            else
            {
                _texture.enabled = false;
            }
        }
    }

}
