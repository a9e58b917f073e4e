// Stand-in for Firebase Analytics: each logged event is a Debug.Log line with its parameters.
using System.Globalization;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;

        public Parameter(string name, string value) { text = name + "=" + value; }
        public Parameter(string name, long value) { text = name + "=" + value; }
        public Parameter(string name, double value) { text = name + "=" + value.ToString(CultureInfo.InvariantCulture); }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>
        /// This stub only writes a Debug.Log line, unlike Firebase, which records the event for
        /// Analytics.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string[] texts = System.Array.ConvertAll(parameters ?? new Parameter[0], p => p.text);
            Debug.Log("Analytics event " + name + "(" + string.Join(", ", texts) + ")");
        }
    }
}
