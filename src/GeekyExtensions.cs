using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FentaTia
{
    /// <summary>
    /// Small helpers shared by the scripts: an unscaled wait, the quadratic Bezier point, a null check
    /// that also sees destroyed objects, and random picks from lists and arrays.
    /// </summary>
    public static class GeekyExtensions
    {
        /// <summary>
        /// Waits in unscaled time, so it still ends while Time.timeScale is 0.
        /// </summary>
        public static IEnumerator WaitForUnscaledSeconds(float time)
        {
            return GameExtensions.CR_WaitForRealSeconds(time);
        }

        /// <summary>
        /// The point at t (0 to 1) on the quadratic Bezier curve from start to end bent toward control.
        /// </summary>
        public static Vector3 CalculateBezierPoint(float t, Vector3 start, Vector3 end, Vector3 control)
        {
            float u = 1 - t;
            return u * u * start + 2 * u * t * control + t * t * end;
        }

        /// <summary>
        /// True for null and for a destroyed object.
        /// </summary>
        public static bool IsNull(this Object obj)
        {
            return obj == null;
        }

        /// <summary>
        /// Puts the list in random order in place.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }

        public static T GetRandomValue<T>(this T[] array)
        {
            return array[Random.Range(0, array.Length)];
        }
    }
}
