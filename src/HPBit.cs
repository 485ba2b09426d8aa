/*
 * Keeps a health-bar segment's rotation equal to its parent rect's rotation every frame and lets
 * callers tint it with setColor. Once it has no parent, it destroys its own game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBit : MonoBehaviour {

    private RectTransform rectTrans;
    private RectTransform parentRectTrans;
    private Transform trans;
    private Image image;


    void Awake() {
        rectTrans = GetComponent<RectTransform>();
        parentRectTrans = transform.parent.GetComponent<RectTransform>();
        trans = transform;
        image = GetComponent<Image>();
    }

    public void setColor(Color newColor)
    {
        image.color = newColor;
    }

    void Update() {

        if (trans.parent != null)
        {
            rectTrans.rotation = parentRectTrans.rotation;
        }
        else
            Destroy(gameObject);
    }
}
