/*
 * Acts as one item in a tutorial menu where one item is selected at a time. Clicking selects this
 * item and deselects the others; selection also shows or hides the related content.
 */
using UnityEngine;

public class TutorialMenuItemControl : MonoBehaviour {
	public UILabel _title;
	public GameObject _sel;
	public GameObject _related_obj;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClicked()
	{
		SetSelected(true);
		// Searches from the parent, so it finds this item's siblings and any deeper items. Items
		// on inactive objects are not returned, so they keep their current state.
		TutorialMenuItemControl[] items = transform.parent.GetComponentsInChildren<TutorialMenuItemControl>();
		foreach(TutorialMenuItemControl it in items)
		{
			if(it != this){
				it.SetSelected(false);
			}
		}
	}

	/// <summary>
	/// Shows or hides both the highlight and the related content object, and tints the title
	/// lighter when selected.
	/// </summary>
	public void SetSelected(bool sel)
	{
		_sel.SetActive(sel);
		_related_obj.SetActive(sel);
		if(sel)
		{
			_title.color = new Color(0.8f,0.8f,0.8f);
		}
		else
		{
			_title.color = Color.gray;
		}
	}
}
