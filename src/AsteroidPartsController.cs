/*
 * Gives a spawned asteroid fragment a material made from the serialized shader, with the current
 * theme's part texture when a theme is set, then destroys the fragment after destroyDelay seconds.
 */
using UnityEngine;

public class AsteroidPartsController : MonoBehaviour
{
    // Set the destory delay.
    public float destroyDelay = 3f;
    
    [SerializeField]  private Shader s;

    void Awake()
    {
        Material mtl = new Material(s);

        if (AsteroidThemeManager.GetCurrentTheme)
        {
            mtl.mainTexture = AsteroidThemeManager.GetCurrentTheme.AsteroidPart.texture;
            GetComponent<Renderer>().material = mtl;
        }
        Destroy(this.gameObject, destroyDelay);
    }
}
