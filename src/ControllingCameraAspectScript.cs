/*
 * On non-desktop devices, letterboxes or pillarboxes the camera: it compares the exact screen
 * ratio with the rounded ratio from AspectRatioGenerator and shrinks the viewport, centered, by
 * their quotient.
 */
using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour
{
    void Start()
    {
        if (SystemInfo.deviceType != DeviceType.Desktop)
        {
            Vector2 deviceRatio = AspectRatioGenerator.GetAspectRatio(Screen.width, Screen.height);
            float roundedRatio = deviceRatio.x / deviceRatio.y;
            float screenRatio = (float)Screen.width / Screen.height;
            // Below 1 the screen is narrower than the rounded ratio, so the height is reduced and
            // centered vertically. Otherwise the width becomes 1/magicRatio and is centered
            // horizontally.
            float magicRatio = screenRatio / roundedRatio;

            Camera cam = GetComponent<Camera>();

            if (magicRatio < 1)
            {
                Rect rect = cam.rect;
                rect.width = 1;
                rect.height = magicRatio;
                rect.x = 0;
                rect.y = (1 - magicRatio) / 2;
                cam.rect = rect;
            }
            else
            {
                float magicWidthFixer = 1 / magicRatio;
                Rect rect = cam.rect;
                rect.width = magicWidthFixer;
                rect.height = 1;
                rect.x = (1 - magicWidthFixer) / 2;
                rect.y = 0;
                cam.rect = rect;
            }
        }
    }
}
