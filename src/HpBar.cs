/*
 * Places a screen-space health bar over a world target by rewriting its viewport anchors every
 * frame, and destroys the bar once the target is gone. setVisualHP resizes the first child to the
 * hp ratio and recolors the serialized image. SetOffset shifts the anchors once and stores the
 * offset, which every later frame adds back. Start reads target, so target must be assigned before
 * it runs.
 */
using UnityEngine;
using UnityEngine.UI;


public class HpBar : MonoBehaviour {

    private RectTransform rectTrans;
    public Transform target;

    public int gui_playerHP { get; private set; }
    public int gui_playerBaseHP { get; private set; }


    private Vector2 offset;
    private GameObject hpBit;

    [SerializeField]
    private Image bitImage;

    Color barColor
    {
        get { return bitImage.color; }
        set { bitImage.color = value; }
    }

    void Awake() {
        rectTrans = GetComponent<RectTransform>();
    }

    // Use this for initialization
    void Start() {
        transform.SetAsFirstSibling();
        name = target.gameObject.name + "'s HP Bar";
    }

    public void SetOffset(Vector2 value)
    {
        var v_min = rectTrans.anchorMin;
        var v_max = rectTrans.anchorMax;

        rectTrans.anchorMin = new Vector2(v_min.x + value.x, v_min.y + value.y);
        rectTrans.anchorMax = new Vector2(v_max.x + value.x, v_max.y + value.y);

        offset = value;
    }

    // Update is called once per frame
    void Update() {
        UpdateHpBarPosition(target);
    }

    public float hpPercentage(float targetCurrentHP, float targetMaxHP)
    {
        // This is plain float division: hp 30 of 120 gives 0.25, and a maxHp of zero gives
        // infinity or NaN.
        return targetCurrentHP / targetMaxHP;
    }

    public void setVisualHP(float hp, float maxHp)
    {
        hpBit = transform.GetChild(0).gameObject;
        hpBit.GetComponent<RectTransform>().anchorMax = new Vector2(hpPercentage(hp, maxHp), 1);
        gui_playerHP = (int)hpPercentage(hp, maxHp);

        var caclulatedHP = hpPercentage(hp, maxHp);
        // A ratio above 0.5 is green, above 0.25 up to 0.5 is yellow, and anything else is red, so
        // exactly 0.25 shows red.
        barColor = caclulatedHP > .5f ? Color.green : (caclulatedHP > .25f && caclulatedHP <= .5f ? Color.yellow : Color.red);
    }

    void UpdateHpBarPosition(Transform target) {
        if (target != null)
        {
            var screenPos = Camera.main.WorldToViewportPoint(target.position);
            // The bar spans 0.16 of the viewport width centred on the target and sits 0.075 below
            // it; the next line puts its top 0.011 above its bottom.
            rectTrans.anchorMin = new Vector2(screenPos.x - .08f + offset.x, screenPos.y - .075f + offset.y);
            rectTrans.anchorMax = new Vector2(screenPos.x + .08f + offset.x, rectTrans.anchorMin.y + .011f);
            rectTrans.rotation = new Quaternion(rectTrans.rotation.x, rectTrans.rotation.y, target.rotation.z / 2.5f, rectTrans.rotation.w);
        }
        else
            Destroy(gameObject);

    }
}
