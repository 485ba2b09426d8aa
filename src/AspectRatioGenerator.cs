using UnityEngine;

public static class AspectRatioGenerator 
{
	/// <summary>
	/// Returns (width, height) using the smallest whole height num whose width, rounded to two
	/// decimals, is an integer. For 1920x1080 each unit of height is 1.7778 wide, and num 9 gives
	/// 16.00, so the result is (16, 9).
	/// </summary>
	public static Vector2 GetAspectRatio(int x, int y)
	{
		float f = (float)x / (float)y;
		int num = 0;
		do
		{
			num++;
		}
		while (System.Math.Round((double)(f * (float)num), 2) != (double)Mathf.RoundToInt(f * (float)num));
		return new Vector2((float)System.Math.Round((double)(f * (float)num), 2), (float)num);
	}

	public static Vector2 GetAspectRatio(Vector2 xy)
	{
		float f = xy.x / xy.y;
		int num = 0;
		do
		{
			num++;
		}
		while (System.Math.Round((double)(f * (float)num), 2) != (double)Mathf.RoundToInt(f * (float)num));
		return new Vector2((float)System.Math.Round((double)(f * (float)num), 2), (float)num);
	}
	
	public static Vector2 GetAspectRatio(int x, int y, bool debug)
	{
		float @float = (float)x / (float)y;
		int num = 0;
		do
		{
			num++;
		}
		while (System.Math.Round((double)(@float * (float)num), 2) != (double)Mathf.RoundToInt(@float * (float)num));
		if (debug)
		{
				// The logged width is the unrounded product, so it can show float noise that the
				// returned value drops.
				Debug.Log("Aspect ratio is " + @float * num + ":" + num + " (Resolution: " + x + "x" + y + ")");
		}
		return new Vector2((float)System.Math.Round((double)(@float * (float)num), 2), (float)num);
	}

	public static Vector2 GetAspectRatio(Vector2 xy, bool debug)
	{
		float @float = xy.x / xy.y;
		int num = 0;
		do
		{
			num++;
		}
		while (System.Math.Round((double)(@float * (float)num), 2) != (double)Mathf.RoundToInt(@float * (float)num));
		if (debug)
		{
				Debug.Log("Aspect ratio is " + @float * num + ":" + num + " (Resolution: " + xy.x + "x" + xy.y + ")");
		}
		return new Vector2((float)System.Math.Round((double)(@float * (float)num), 2), (float)num);
	}
}
