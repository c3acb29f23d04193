// Stand-in for the Unity Ads helper script: an ad service that is supported and initialised. ShowAd "shows"
// an ad for one frame (isShowing meanwhile) on a hidden helper object, then calls handleFinished.
using System;
using System.Collections;
using UnityEngine;

public class UnityAdsHelper : MonoBehaviour
{
    static UnityAdsHelper _showing;

    Action _on_finished;

    public static bool isSupported { get { return true; } }
    public static bool isInitialized { get { return true; } }
    public static bool isShowing { get { return _showing != null; } }

    public static void ShowAd(string zoneID = null, Action handleFinished = null, Action handleSkipped = null,
        Action handleFailed = null, Action onContinue = null)
    {
        if (isShowing)
        {
            if (handleFailed != null)
                handleFailed();
            return;
        }
        _showing = new GameObject("UnityAdsHelper").AddComponent<UnityAdsHelper>();
        _showing._on_finished = handleFinished;
        _showing.StartCoroutine(_showing.Show());
    }

    IEnumerator Show()
    {
        yield return null;
        _showing = null;
        Destroy(gameObject);
        if (_on_finished != null)
            _on_finished();
    }

    // A scene change removes the helper: the ad is cut off without finishing.
    void OnDestroy()
    {
        if (_showing == this)
            _showing = null;
    }
}
