/*
 * Each frame sets the attached LineRenderer's first two points to partA and partB, but only while
 * both transforms are assigned.
 */
using UnityEngine;

public class Trace : MonoBehaviour {

	public Transform partA;
	public Transform partB;

	private LineRenderer lineRenderer;

	void Awake () {
		lineRenderer = GetComponent<LineRenderer>();
		
	}

	void Update () {
		if(partA!=null && partB!=null)
		{
			lineRenderer.SetPosition(0, partA.position);
			lineRenderer.SetPosition(1, partB.position);
		}
	}
}
