/*
 * Sets the tutorial's control-type image once at Start from the shared control type. Rotate and
 * tap get their own sprites, and every other type, drag included, falls back to the drag sprite.
 */
using UnityEngine;
using UnityEngine.UI;

using GameAnalyticsSDK;

public class UITutorial : MonoBehaviour {

    //displays an appropriate image of a control type in the tutorial window
    [SerializeField] Image ControlTypeImage;
    public Sprite tapSprite, rotateSprite, dragSprite;

    void Start () {
	    if(GameExtensions.instance.controlType == GameExtensions.ControlTypes.rotate)
        {
            ControlTypeImage.sprite = rotateSprite;
        }
        else if(GameExtensions.instance.controlType == GameExtensions.ControlTypes.tap)
        {
            ControlTypeImage.sprite = tapSprite;
        }
        else
        {
            ControlTypeImage.sprite = dragSprite;
        }
    }
}
