// Stand-in for the Android Java bridge (AndroidJavaClass, AndroidJavaObject): a device that records
// the calls made on it, such as the vibrator's, instead of vibrating.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal static List<string> calls = new List<string>();
        readonly string javaName;

        internal AndroidJavaObject(string javaName) { this.javaName = javaName; }

        public T GetStatic<T>(string fieldName) => Make<T>(javaName + "." + fieldName);

        public T Call<T>(string methodName, params object[] args) => Make<T>(Record(methodName, args));

        public void Call(string methodName, params object[] args) => Record(methodName, args);

        string Record(string methodName, object[] args)
        {
            string call = javaName + "." + methodName + "(" + string.Join(", ", args.Select(a => a is long[] p ? string.Join(" ", p) : a)) + ")";
            calls.Add(call);
            return call;
        }

        static T Make<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
