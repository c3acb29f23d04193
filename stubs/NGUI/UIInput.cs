// Stand-in for NGUI's UIInput: a text field whose typed text lives in its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;

    public bool isSelected { get; set; }

    public string value
    {
        get { return label != null ? label.text : string.Empty; }
        set
        {
            if (label != null)
                label.text = value;
        }
    }
}
