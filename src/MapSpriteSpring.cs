/*
 * Switches the spring between active and spent looks: core and particles shown or hidden, drawing
 * white or gray.
 */
using UnityEngine;

public class MapSpriteSpring : MonoBehaviour {

    public UITexture _draw;
    public GameObject _core;
    public GameObject _particle;

	void Start ()
    {
	
    }
	
	void Update ()
    {
	
	}

    public void SetEffect(bool active)
    {
        _core.SetActive(active);
        _particle.SetActive(active);
        _draw.color = active ? Color.white : Color.gray;
    }

}
