// Stand-in for Firebase Remote Config: a fetch reads the console's values from remote_config.json beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigSettings
    {
        public bool IsDeveloperMode { get; set; }
    }

    public struct ConfigValue
    {
        readonly string value;

        internal ConfigValue(string value)
        {
            this.value = value;
        }

        public string StringValue { get { return value ?? string.Empty; } }
        public bool BooleanValue { get { return value == "true" || value == "1"; } }
        public long LongValue { get { return (long)DoubleValue; } }
        public double DoubleValue { get { return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0; } }
    }

    public static class FirebaseRemoteConfig
    {
        static readonly string ValuesFile = Path.Combine(AppContext.BaseDirectory, "Firebase", "remote_config.json");
        static Dictionary<string, string> fetched, active = new Dictionary<string, string>();

        public static ConfigSettings Settings { get; set; }

        /// <summary>
        /// In this stub cacheExpiration is ignored and every call rereads the file, unlike
        /// Firebase, which serves cached values until they expire.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            try
            {
                var values = new Dictionary<string, string>();
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(ValuesFile)))
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                fetched = values;
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        public static bool ActivateFetched()
        {
            if (fetched == null)
                return false;
            active = fetched;
            fetched = null;
            return true;
        }

        /// <summary>
        /// In this stub configNamespace is ignored, and all keys share one table.
        /// </summary>
        public static ConfigValue GetValue(string key, string configNamespace)
        {
            active.TryGetValue(key, out string value);
            return new ConfigValue(value);
        }
    }
}
