/*
 * Extension helpers for game objects. FillScreen scales a sprite to the main orthographic camera's
 * view, and the Spawn overloads instantiate a prefab, optionally under the Canvas-tagged object or
 * a given parent. RandomXPos places a transform above the view at a random x, Color32 rescales
 * 0–255 channels to 0–1, and Play fires a one-shot clip at the origin.
 */
using System;
using UnityEngine;

public static class GameStaticExtensions
{
    public static void FillScreen(this GameObject obj)
    {
        var objSprite = obj.GetComponent<SpriteRenderer>();
        // Example: orthographicSize 5 gives height 10; on a 1920×1080 screen width is about 17.78,
        // so a 4×2 unit sprite gets scale (4.44, 5, 1).
        if (objSprite && objSprite.sprite && obj)
        {
            float height = Camera.main.orthographicSize * 2f;
            float width = height / Screen.height * Screen.width;
            obj.transform.localScale = new Vector3(width / objSprite.sprite.bounds.size.x, height / objSprite.sprite.bounds.size.y, 1);
        }
    }

    public static void FillScreen(this GameObject obj, Vector2 correctionValue)
    {
        var objSprite = obj.GetComponent<SpriteRenderer>();
        if (objSprite && objSprite.sprite && obj)
        {
            float height = Camera.main.orthographicSize * 2f;
            float width = height / Screen.height * Screen.width;
            // The correction is added to the scale ratio, so 0.4 turns the example above into
            // (4.84, 5.4).
            obj.transform.localScale = new Vector3(width / objSprite.sprite.bounds.size.x + correctionValue.x, height / objSprite.sprite.bounds.size.y + correctionValue.y, 1);
        }
    }

    public static GameObject Spawn(this GameObject g, bool isCanvasObject = false)
    {
        var obj = UnityEngine.Object.Instantiate(g);
        if (isCanvasObject)
        {
            // With worldPositionStays false the prefab's local values are kept, so its layout is
            // relative to the Canvas.
            obj.transform.SetParent(GameObject.FindWithTag("Canvas").transform, false);
        }
        return obj;
    }

    public static GameObject Spawn(this GameObject g, Vector3 position, Quaternion rotation, bool isCanvasObject = false)
    {
        var obj = UnityEngine.Object.Instantiate(g);

        obj.transform.position = position;
        obj.transform.rotation = rotation;
        if (isCanvasObject)
        {
            obj.transform.SetParent(GameObject.FindWithTag("Canvas").transform, false);
        }
        return obj;
    }

    public static GameObject Spawn(this GameObject g, Transform parentTransform)
    {
        var obj = UnityEngine.Object.Instantiate(g);
        // The prefab's world pose is set while unparented, so it becomes the local offset under
        // parentTransform.
        obj.transform.position = g.transform.position;
        obj.transform.rotation = g.transform.rotation;
        obj.transform.SetParent(parentTransform, false);
        return obj;
    }

    public static void RandomXPos(this Transform t)
    {
        float halfCamWidth = Camera.main.orthographicSize * Camera.main.aspect;

        // x stays within 90% of the half width on either side; y is the full view width, not a
        // value from the view height.
        t.position = new Vector3(UnityEngine.Random.Range(-halfCamWidth + (halfCamWidth / 10f), halfCamWidth - (halfCamWidth / 10f)), halfCamWidth * 2, t.position.z);
    }

    public static Color Color32(this Color c)
    {
        // Example: (255, 128, 0, 255) becomes (1, about 0.502, 0, 1).
        c = new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        return c;
    }

    public static void Play(this AudioClip clip, bool ignoreTimeScale = true)
    {
        // Forces timeScale to 1 around PlayClipAtPoint, then restores the saved value.
        float lastTimeScale = 0f;
        if (ignoreTimeScale)
        {
            lastTimeScale = Time.timeScale;
            Time.timeScale = 1f;
        }
        AudioSource.PlayClipAtPoint(clip, Vector3.zero); 
        if (ignoreTimeScale)
        {
            Time.timeScale = lastTimeScale;
        }
    }
}
