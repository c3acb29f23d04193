using UnityEngine;

public class QuitGame : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//Click quit
	public void OnClickQuit(){
		Application.Quit();
	}

	//Click cancel
	public void OnClickCancel(){
		// Hides the dialog so the back key handler can show it again.
		gameObject.SetActive(false);
	}
}
