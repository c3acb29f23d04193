/*
 * Animates one floating battle text label. Setup hands the message to a coroutine that writes the
 * text, then picks a size, two rise distances and a two-colour gradient from the status type. It
 * then tweens the label upward while fading it, either by popping in and then rising more slowly,
 * or by one linear rise. Either way the object destroys itself three seconds later. The object
 * needs a UILabel, which every step reads or writes.
 */
using UnityEngine;
using System.Collections;

public class BattleMessageShowControl : MonoBehaviour {

	// Use this for initialization
	void Start () {

    }

    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// additionScale multiplies the per-type scale after the switch, so every type grows or shrinks
    /// uniformly; Damage_Double with additionScale 2 ends at 1.5 × 2 = 3.
    /// </summary>
    public void Setup(BattleStatusMessage message, float additionScale)
    {
        // This runs as a coroutine because the pop-in path must wait 0.1 seconds between its two
        // tween phases.
        StartCoroutine(SetupAsyc(message, additionScale));
    }

    IEnumerator SetupAsyc(BattleStatusMessage message, float additionScale)
    {
        GetComponent<UILabel>().text = message._message;

        // The default case sets no colours, so it keeps these starting values; among the named
        // types only None reaches it.
        Color topColor = new Color(1, 0.83137256f, 0.83137256f);
        Color bottomColor = new Color(1, 0, 0);

        // numberPostion is the first rise for numeric messages, and bufferPostion is the larger
        // first rise for Buffer and Debuffer text; localPositionY2 is the second rise added after
        // it.
        float numberPostion = 80f;
        float bufferPostion = 110f;

        // Picks the single linear rise instead of the pop-in; only Add_Hudun, Heal, Add_mana and
        // Add_act set it.
        bool _linear = false;

        float scale = 1f;
        float localPositionY1 = numberPostion;
        float localPositionY2 = 100;

        switch (message._statusType)
        {
            case BattleStatusMessage.StatusType.Sub_Hudun:
                scale = 1f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(1, 0.9f, 0.3f);
                bottomColor = new Color(1f, 0.5f, 0f);
                break;
            case BattleStatusMessage.StatusType.Add_Hudun:
                scale = 1f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(1, 0.75f, 0);
                bottomColor = new Color(1f, 0.5f, 0);
                _linear = true;
                break;
            case BattleStatusMessage.StatusType.Damage_mana:
                scale = 1f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor =   new Color(0.10980392f, 0.4117647f, 0.77254903f);
                bottomColor =  new Color(0.10980392f, 1f, 0.77254903f);
                break;
            case BattleStatusMessage.StatusType.Damage:
                scale = 1f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(1, 0.83137256f, 0.83137256f);
                bottomColor = new Color(1, 0, 0);
                break;
            case BattleStatusMessage.StatusType.Heal:
                scale = 1f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(0.5882353f, 1, 0.5882353f);
                bottomColor = new Color(0, 1, 0);
                _linear = true;
                break;
            case BattleStatusMessage.StatusType.Add_mana:
                scale = 1f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(0.10980392f, 0.4117647f, 0.77254903f);
                bottomColor = new Color(0.10980392f, 0.4117647f, 0.77254903f);
                _linear = true;
                break;
            case BattleStatusMessage.StatusType.Add_act:
                scale = 0.8f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(0.98039216f, 1, 0.67058825f);
                bottomColor = new Color(1, 0.6f, 0);
                _linear = true;
                break;
            case BattleStatusMessage.StatusType.Sub_act:
                scale = 0.8f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(0.98039216f, 1, 0.67058825f);
                bottomColor = new Color(1, 0.6f, 0);
                break;
            case BattleStatusMessage.StatusType.Damage_Double:
                scale = 1.5f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(1, 0.23529412f, 0);
                bottomColor = new Color(1, 0.78039217f, 0.5803922f);
                break;
            case BattleStatusMessage.StatusType.Heal_Double:
                scale = 1.5f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(0.23529412f, 1, 0);
                bottomColor = new Color(0.8627451f, 1, 0.8627451f);
                break;
            case BattleStatusMessage.StatusType.Add_mana_Double:
                scale = 1.5f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(0.5882353f, 0.5882353f, 1);
                bottomColor = new Color(0, 0, 1);
                break;
            // Buffer and Debuffer use a zero second rise, so the later tween adds no height and
            // the text fades near where the first rise leaves it.
            case BattleStatusMessage.StatusType.Buffer:
                scale = 0.7f;
                localPositionY1 = bufferPostion; localPositionY2 = 0;
                topColor = new Color(0.10980392f, 0.4117647f, 0.77254903f);
                bottomColor = new Color(0.10980392f, 0.4117647f, 0.77254903f);
                break;
            case BattleStatusMessage.StatusType.Debuffer:
                scale = 0.7f;
                localPositionY1 = bufferPostion; localPositionY2 = 0;
                topColor = new Color(0.8627451f, 0.3137255f, 0.23529412f);
                bottomColor = new Color(0.8627451f, 0.3137255f, 0.23529412f);
                break;
            case BattleStatusMessage.StatusType.Debuffer_Double:
                scale = 1.5f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(0.8627451f, 0.3137255f, 0.23529412f);
                bottomColor = new Color(0.8627451f, 0.3137255f, 0.23529412f);
                break;
            case BattleStatusMessage.StatusType.Abs_damage:
                scale = 0.8f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                topColor = new Color(0.98039216f, 1, 0.67058825f);
                bottomColor = new Color(1, 0.6f, 0);
                break;
            default:
                scale = 1f;
                localPositionY1 = numberPostion; localPositionY2 = 100;
                break;
        }

        scale *= additionScale;

        GetComponent<UILabel>().gradientTop = topColor;
        GetComponent<UILabel>().gradientBottom = bottomColor;
        // Every message first jumps 50 units above its spawn position, and all later targets are
        // measured from there.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 50, transform.localPosition.z);
        if (_linear == false)
        {
            // Pop-in path: the label starts at zero size, then grows to scale and rises
            // localPositionY1 over 0.2 seconds. The second move starts after only 0.1 seconds and
            // reads y at that moment, so its target is localPositionY2 above the label's mid-rise
            // height, not above the first tween's end.
            transform.localScale = new Vector3(0f, 0f, 1f);
            iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y + localPositionY1, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutSine));
            iTween.ScaleTo(gameObject, iTween.Hash("x", scale, "y", scale, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutSine));
            yield return new WaitForSeconds(0.1f);
            iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y + localPositionY2, "islocal", true, "time", 1, "easetype", iTween.EaseType.easeInQuad));
            // The value tween calls OnAlphaUpdate by name on each update, so renaming that method
            // silently stops the fade.
            iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 1, "easetype", iTween.EaseType.easeInQuad, "onupdate", "OnAlphaUpdate"));
            // The 3-second delay outlasts the animations of both paths (1.1 and 1.5 seconds), so
            // the fade finishes before the object is removed.
            Destroy(gameObject, 3f);
        }
        else
        {
            // Linear path: the label takes full size at once and makes one linear rise of
            // localPositionY1 + localPositionY2 over 1.5 seconds, so Heal rises 80 + 100 = 180.
            // TweenAlpha reaches zero after 1 second, so the text is invisible for the last half
            // second of the rise.
            transform.localScale = new Vector3(scale, scale, 1f);
            iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y + localPositionY1 + localPositionY2, "islocal", true, "time", 1.5f, "easetype", iTween.EaseType.linear));
            TweenAlpha.Begin(gameObject, 1, 0);
            Destroy(gameObject, 3f);
            yield return null;
        }
    }

    /// <summary>
    /// Receives the interpolated value from 1 down to 0 and writes it straight into the label's
    /// alpha.
    /// </summary>
    void OnAlphaUpdate(float v)
    {
        GetComponent<UILabel>().alpha = v;
    }

}
