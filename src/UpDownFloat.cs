/*
 * Makes its object bob 10 units up and down forever in local space using an iTween ping-pong loop.
 */
#pragma warning disable C0168

using UnityEngine;

public class UpDownFloat : MonoBehaviour
{
	void Start ()
	{
		iTween.MoveTo(gameObject, iTween.Hash(
			"y", transform.localPosition.y + 10.0f,
			"islocal", true,
			"loopType", "pingPong",
			"easetype", iTween.EaseType.easeInOutSine));
	}

	// Update is called once per frame
	void Update()
	{
	}
}
