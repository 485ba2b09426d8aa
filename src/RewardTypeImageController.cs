using UnityEngine;

public class RewardTypeImageController : MonoBehaviour
{

    public static RewardTypeImageController Instance;
    //Drag and drop images directly from Unity Inspector
    public Sprite[] GraphicTypes;

    void Awake()
    {
        Instance = this;
    }

}
