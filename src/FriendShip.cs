/*
 * Moves a friend marker straight down from a random x position and destroys it once its y falls
 * below minus twice cameraWidth. Its first text child holds the name on the first line and the
 * score after a newline.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using FentaTia;

public class FriendShip : MonoBehaviour {
	public float Speed = 2.5f;
	void Start(){
		GameStaticExtensions.RandomXPos(transform);
		StartCoroutine(CR_Movement(Speed));
	}
	public string Username{
		get{ return GetComponentInChildren<Text>().text.Substring(0,GetComponentInChildren<Text>().text.IndexOf("\n")).Trim(); }
		set{ GetComponentsInChildren<Text>()[0].text = value; }
	}
	public string Score{
		get{ return GetComponentInChildren<Text>().text.Substring(GetComponentInChildren<Text>().text.IndexOf("\n")).Trim(); }
		// Appends after a newline, so Username must be set first: setting Username to Ann and then
		// Score to 120 gives Ann, a newline, and 120.
		set{ var text = GetComponentInChildren<Text>(); text.text += "\n" + value; }
	}
	public Sprite Avatar{
		// Uses the second Image found among the children, skipping the first.
		get{ return GetComponentsInChildren<Image>()[1].sprite; }
		set{ GetComponentsInChildren<Image>()[1].sprite = value; }
	}
	IEnumerator CR_Movement(float speed){
		while(true){
			if(transform.position.y < - GameExtensions.cameraWidth*2){
				Destroy(gameObject);
			}
			transform.position = new Vector3(transform.position.x, transform.position.y - speed*Time.deltaTime, transform.position.z);
			yield return null;
		}
	}
}
