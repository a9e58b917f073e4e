/*
 * Extension methods that write a JSON property name and then its value in a single call, with one
 * overload for each value type: long, string, bool and double.
 */
namespace LitJson.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// The name has to be written before the value, because the writer pairs the next value
        /// with the pending name.
        /// </summary>
        public static void WriteProperty(this JsonWriter w, string name, long value)
        {
            w.WritePropertyName(name);
            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, string name, string value)
        {
            w.WritePropertyName(name);
            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, string name, bool value)
        {
            w.WritePropertyName(name);
            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, string name, double value)
        {
            w.WritePropertyName(name);
            w.Write(value);
        }
    }
}
