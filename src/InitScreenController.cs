/*
 * Starts asynchronous loading of the scene at build index 1 on Start.
 */
using UnityEngine;

public class InitScreenController : MonoBehaviour {

    void Start() {
        Application.LoadLevelAsync(1);
    }
}
