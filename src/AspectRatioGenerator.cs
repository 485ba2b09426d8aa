using UnityEngine;

public static class AspectRatioGenerator 
{
	/// <summary>
	/// Returns (width, height) using the smallest whole height whose width, rounded to two
	/// decimals, is an integer. For 1920x1080 each unit of height is 1.7778 wide, and height 9 gives
	/// 16.00, so the result is (16, 9).
	/// </summary>
	public static Vector2 GetAspectRatio(int x, int y)
	{
		float ratio = (float)x / y;
		int height = 0;
		do
		{
			height++;
		}
		while (System.Math.Round(ratio * height, 2) != Mathf.RoundToInt(ratio * height));
		return new Vector2((float)System.Math.Round(ratio * height, 2), height);
	}

	public static Vector2 GetAspectRatio(Vector2 xy)
	{
		float ratio = xy.x / xy.y;
		int height = 0;
		do
		{
			height++;
		}
		while (System.Math.Round(ratio * height, 2) != Mathf.RoundToInt(ratio * height));
		return new Vector2((float)System.Math.Round(ratio * height, 2), height);
	}
	
	public static Vector2 GetAspectRatio(int x, int y, bool debug)
	{
		float ratio = (float)x / y;
		int height = 0;
		do
		{
			height++;
		}
		while (System.Math.Round(ratio * height, 2) != Mathf.RoundToInt(ratio * height));
		if (debug)
		{
				// The logged width is the unrounded product, so it can show float noise that the
				// returned value drops.
				Debug.Log("Aspect ratio is " + ratio * height + ":" + height + " (Resolution: " + x + "x" + y + ")");
		}
		return new Vector2((float)System.Math.Round(ratio * height, 2), height);
	}

	public static Vector2 GetAspectRatio(Vector2 xy, bool debug)
	{
		float ratio = xy.x / xy.y;
		int height = 0;
		do
		{
			height++;
		}
		while (System.Math.Round(ratio * height, 2) != Mathf.RoundToInt(ratio * height));
		if (debug)
		{
				Debug.Log("Aspect ratio is " + ratio * height + ":" + height + " (Resolution: " + xy.x + "x" + xy.y + ")");
		}
		return new Vector2((float)System.Math.Round(ratio * height, 2), height);
	}
}
