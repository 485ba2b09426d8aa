/*
 * Moves an object each frame by speed units per second to the left or right, or straight down at
 * one tenth of speed.
 */
using UnityEngine;

public class ObjectMovement : MonoBehaviour {

	private Transform trans;

    #region enums

    /// <summary>
    /// down is 0, so only left and right carry a sign.
    /// </summary>
    public enum MovementDirection {left = -1, right=1, down = 0}

    #endregion

    #region vars

    public MovementDirection movementDirection;

	private Vector2 movementVector;

	public float speed = 1;

    #endregion
    
    #region methods

    void Awake () {
		trans = transform;
	}

	// Use this for initialization
	void Start () {
		// Any value other than right gives -1; the down case never reads this vector.
		movementVector = new Vector2(movementDirection == MovementDirection.right ? 1 : -1, 0);
	}
	
	// Update is called once per frame
	void Update () {
        if (movementDirection != MovementDirection.down)
        {
            trans.position = new Vector3(trans.position.x + Time.deltaTime * speed * movementVector.x, trans.position.y, trans.position.z);
        }
        else {
            trans.position = new Vector3(trans.position.x, trans.position.y - 0.1f * Time.deltaTime * speed, trans.position.z);     
        }

	}
    #endregion
}
