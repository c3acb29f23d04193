using UnityEngine;

/// <summary>
/// Radio-style button: selecting one highlights it and deselects every other
/// HeroInfoSingleSelectBtn found under the same parent.
/// </summary>
public class HeroInfoSingleSelectBtn : MonoBehaviour {
    public UIButton _btn = null;
    public GameObject _sel_frame = null;
    public UILabel _text = null;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClicked()
    {
        SetSelected(true);
    }

    public void SetSelected(bool sel)
    {
        if (sel)
        {
            _btn.defaultColor = Color.white;
            _sel_frame.SetActive(true);
            _text.color = new Color(200f / 255f, 200f / 255f, 200f / 255f);

            // deactive all others
            HeroInfoSingleSelectBtn[] btns = transform.parent.GetComponentsInChildren<HeroInfoSingleSelectBtn>();
            // The parent's search includes this button, hence the skip. Deselecting does not
            // recurse, because SetSelected(false) never touches siblings.
            foreach (HeroInfoSingleSelectBtn b in btns)
            {
                if (b != this)
                {
                    b.SetSelected(false);
                }
            }
        }
        else
        {
            _btn.defaultColor = Color.gray;
            _sel_frame.SetActive(false);
            _text.color = new Color(100f / 255f, 100f / 255f, 100f / 255f);
        }
    }
}
