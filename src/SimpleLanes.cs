/*
 * Divides the camera's half width into eight lane widths and creates 15 lanes at indices -7 to 7,
 * spanning -7/8 to 7/8 of the half width. Odd indices also go into bigLaneList, which gives it 8
 * lanes. A second Initialize call would append duplicate lanes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SimpleLane
{

	public float Load { get; set; }

	public int Index { get; set; }

	public float XPosition { get; set; }

	public List<UnityEngine.Object> Queue { get; set; }

	public GameObject LastSpawnedObject { get; set; }

}

public class SimpleLanes
{

	float laneWidth;

	public int lanesCount = 8;
	public List<SimpleLane> lineList = new List<SimpleLane>();
	public List<SimpleLane> bigLaneList = new List<SimpleLane>();
	public float Width
	{ get { return laneWidth; } }

	public void Initialize(Camera camera)
	{
		float width = camera.orthographicSize * camera.aspect;
		laneWidth = width / lanesCount;

		int lineCount = lanesCount - 1;
		for (int i = -lineCount; i <= lineCount; i++)
		{
			float position = laneWidth * i;
			SimpleLane simpleLane = new SimpleLane()
			{
				Index = i,
				XPosition = position,
				Load = 0
			};

			lineList.Add(simpleLane);
			if (i % 2 != 0)
				bigLaneList.Add(simpleLane);
		}
	}
}
