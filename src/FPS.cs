/*
 * Smooths frame time, easing 10% toward each frame's delta, and OnGUI inverts it for Get.
 */
using UnityEngine;

public class FPS : MonoBehaviour {

	public static FPS Instance;
	float deltaTime ;
	float fps ;

	void Awake()
	{
		Instance = this;
	}
	
	public float Get()
	{
		return fps;
	}

	void Update() 
	{
		deltaTime += ((Time.deltaTime) - deltaTime)*0.1f ;
	}
	
	void OnGUI()
	{
		fps = 1.0f / deltaTime;
	}
}
