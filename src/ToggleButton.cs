using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on/off look of the sound, music and vibration buttons: full colour while on, greyed out while
/// off.
/// </summary>
public class ToggleButton : MonoBehaviour
{
    bool _isOn = true;

    public bool isOn
    {
        get { return _isOn; }
        set
        {
            _isOn = value;
            GetComponent<Image>().color = value ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f);
        }
    }

    /// <summary>
    /// Flips the state the button shows, with the click sound unless muteSound is set.
    /// </summary>
    public void Toggle(bool muteSound)
    {
        isOn = !isOn;
        if (!muteSound)
            GameExtensions.instance.ClickSound.Play();
    }
}
