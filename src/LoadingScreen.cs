/*
 * Draws loadingTexture over the whole screen while Application.isLoadingLevel is true, checked
 * once per Update. The object survives scene loads, and when Awake finds more than one instance it
 * destroys the last one FindObjectsOfType returns.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    public Texture loadingTexture;
    bool loading = true;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        if (FindObjectsOfType<LoadingScreen>().Length > 1)
        {
            Destroy(FindObjectsOfType<LoadingScreen>()[FindObjectsOfType<LoadingScreen>().Length - 1].gameObject);
        }
    }

    void Update()
    {
        if (Application.isLoadingLevel)
        {
            loading = true;
        }
        else
        {
            loading = false;
        }
    }

    void OnGUI()
    {
        if (loading)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadingTexture);
        }
    }

}
