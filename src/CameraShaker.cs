using UnityEngine;

public class CameraShaker : MonoBehaviour
{   
    public static CameraShaker instance;
    public Transform camTransform;

    /// <summary>
    /// At decreaseFactor 1, shake is seconds of shaking: 0.5 gives half a second.
    /// </summary>
    public float shake = 0;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    void OnEnable()
    {
        // OnEnable runs after this object's Awake, so the fallback transform is already assigned.
        originalPos = camTransform.localPosition;
    }

    void Awake()
    {
        instance = this;

        if (camTransform == null)
        {
           camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void Update()
    {
        // Is the shake value above zero?  If so, shake the camera.
        if (shake > 0)
        {
            // While paused or while a gui_menu object exists, shake neither moves the camera nor
            // runs down.
            if (Time.timeScale > 0.1f && GameObject.FindGameObjectWithTag("gui_menu") == null)
            {
                camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
                shake -= Time.deltaTime * decreaseFactor;
            }
        } 
        // If the shake value is below zero, reset the camera to its origial position.
        else
        {
            shake = 0f;
            camTransform.localPosition = originalPos;
        }
    }

    public void ResetShakerSettings()
    {
        shake = 0.0f;
        shakeAmount = 0.1f;
        // With decreaseFactor 0, any later positive shake never runs down until the factor is
        // raised.
        decreaseFactor = 0.0f;
    }
}
