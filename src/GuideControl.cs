/*
 * Shows a step-by-step tutorial overlay only when Zhoumu is 0. ShowGuide hides every step, fades
 * the dialog in over 0.5 seconds and shows step 0. Each OnClickNextStep hides the current step and
 * shows the next one. After the last step the dialog fades out, the top UI is hidden and the
 * dialog closes.
 */
using UnityEngine;
using System.Collections;

public class GuideControl : MonoBehaviour {
    public static GuideControl Instance = null;
    public GameObject _guide_dlg = null;
    public GameObject[] _guide_steps = null;

    private int _cur_show_step = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public GuideControl()
    { 
        Instance = this;
    }

    public void ShowGuide()
    {
        if (DataControl.Instance.GetZhoumu() > 0)
        {
            return;
        }

        PlayerControl.Instance.ShowTopUI(true);

        foreach (GameObject step in _guide_steps)
        {            
            step.SetActive(false);
        }
        _guide_dlg.SetActive(true);

        TweenAlpha.Begin(_guide_dlg, 0.5f, 1f);

        StartCoroutine(ShowStep(0));
    }

    /// <summary>
    /// Any index at or past the step count takes the end path; the range check keeps the hide call
    /// from indexing past the array.
    /// </summary>
    IEnumerator ShowStep(int step)
    {
        if (_cur_show_step < _guide_steps.Length)
        {
            _guide_steps[_cur_show_step].SetActive(false);
        }
        _cur_show_step = step;
        if (_cur_show_step >= _guide_steps.Length)
        {
            // end
            TweenAlpha.Begin(_guide_dlg, 0.5f, 0);

            yield return new WaitForSeconds(0.5f);            
            PlayerControl.Instance.ShowTopUI(false);
            _guide_dlg.SetActive(false);
        }
        else
        {
            _guide_steps[_cur_show_step].SetActive(true);
        }
    }

    public void OnClickNextStep()
    {
        StartCoroutine(ShowStep(_cur_show_step + 1));
    }
}
