/*
 * Shows a floating score label. updateGUIScore sets the text, moves positions near the screen
 * edges inward, converts the world position to screen space and resets the color to opaque white.
 * Update treats full alpha as the start signal, then fades the label over about 25 frames while it
 * drifts upward, tinted red for negative values and green otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class bonusScoreController : MonoBehaviour
{

    public static bonusScoreController Instance;

    bool isNegative = false;

    Transform trans;
    RectTransform rectTrans;
    Text UIText;

    bool hideBonusTitle = false;
    float colorA = 1;


    void Awake()
    {
        Instance = this;
        trans = transform;
        rectTrans = GetComponent<RectTransform>();
        UIText = GetComponent<Text>();
    }

    public void updateGUIScore(string newValue, Vector3 positionToBeDrawn, bool isNegative = true)
    {
        UIText.color = new Color(1, 1, 1, 1);
        colorA = 1;
        UIText.text = newValue;

        if (positionToBeDrawn.x >= GameExtensions.cameraWidth)
        {
            // Pulls a point at or past the edge a quarter of the way toward the centre; for
            // example, x=8 becomes 6.
            positionToBeDrawn = new Vector3(positionToBeDrawn.x - positionToBeDrawn.x / 4f, positionToBeDrawn.y, positionToBeDrawn.z);
        }
        else if (positionToBeDrawn.x <= -GameExtensions.cameraWidth)
        {
            positionToBeDrawn = new Vector3(positionToBeDrawn.x - positionToBeDrawn.x / 4f, positionToBeDrawn.y, positionToBeDrawn.z);
        }
        else if (positionToBeDrawn.y < -GameExtensions.cameraWidth * 2)
        {
            // Points far below the view are drawn at the world origin instead.
            positionToBeDrawn = Vector3.zero;
        }

        rectTrans.transform.position = Camera.main.WorldToScreenPoint(positionToBeDrawn);

        this.isNegative = isNegative;
    }

	void Update () {
        if (UIText.color.a == 1)
            hideBonusTitle = true;

        if (hideBonusTitle)
        {
            // Drops alpha by 0.04 per frame, so the fade takes 25 frames regardless of frame rate.
            colorA -= 4f / 100;
            trans.position = new Vector3(trans.position.x, trans.position.y + colorA * 5, trans.position.z);
            UIText.color = isNegative ?
                new Color(1, colorA, colorA, colorA) :
                new Color(colorA, 1, colorA, colorA);
            if (UIText.color.a <= 0)
            {
                // Text alpha stays near zero after this, so the fade restarts only when
                // updateGUIScore sets the color back to opaque.
                colorA = 1;
                hideBonusTitle = false;
            }
        }
	}
}
