/*
 * Shows one awaken attribute row: Setup writes the description and, when the attribute is
 * unavailable, dims icon and text to quarter opacity; the next-tip object is hidden in both cases.
 */
using UnityEngine;

public class AwakenAttrControl : MonoBehaviour
{
    public UILabel _desc;
    public UITexture _icon;
    public GameObject _next_tip;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Setup( string desc, bool available )
    {
        _desc.text = desc;
        if(available)
        {
            _icon.alpha = 1;
            _desc.alpha = 1;
            _next_tip.SetActive( false );
        }
        else
        {
            _icon.alpha = 0.25f;
            _desc.alpha = 0.25f;
            _next_tip.SetActive( false );
        }
    }
}
