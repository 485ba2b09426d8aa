/*
 * Starts loading the scene with the given build index in the background and does not wait for it.
 */
using UnityEngine;

public class ChangeLevel : MonoBehaviour

{          
    public void LoadLevel(int levelIndex)
    {
        Application.LoadLevelAsync(levelIndex);
    }
}
