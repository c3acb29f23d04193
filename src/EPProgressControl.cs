/*
 * Drives a vertical fill bar from a 0 to 1 fraction. SetProgress shifts the front texture's UV
 * offset and its local position together, and shows the "full" object only at 1 or above. It also
 * moves and resizes a following particle effect.
 */
using UnityEngine;

public class EPProgressControl : MonoBehaviour
{
    public UITexture _tex_front;
    public GameObject _tex_full;
    public GameObject _follow_effect;

    public float _texture_height = 42;
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public void SetProgress(float percent)//0.0f --- 1.0f
    {
         
        UnityEngine.Rect rct =  _tex_front.uvRect;
        rct.y = percent - 1;
        _tex_front.uvRect = rct;
        // With the default height of 42, a percent of 0.5 places the texture 21 units below rest,
        // and a percent of 1 places it at 0.
        _tex_front.transform.localPosition = new Vector3(0, _texture_height * (percent - 1), 0);


        if(_tex_full != null)
        {

            if(percent >= 1.0f)
            {
                _tex_full.SetActive(true);
            }
            else
            {
                _tex_full.SetActive(false);
            }

        }

        if(_follow_effect != null)
        {
            // The effect's y runs from -30 at 0 to 63 at 1, while its x and z stay as they were.
            // Start size grows from 0.05 to 0.1.
            _follow_effect.transform.localPosition = new Vector3(_follow_effect.transform.localPosition.x, -30 + 93 * percent, _follow_effect.transform.localPosition.z);

            var _particle = _follow_effect.GetComponent<ParticleSystem>();

            _particle.startSize = 0.05f + 0.05f * percent;
        }



    }
}
