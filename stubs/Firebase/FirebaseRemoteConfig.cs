// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): the values come from a JSON file on this
// machine that the host names, e.g. {"version":"48"}.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LitJson;

namespace Firebase.RemoteConfig
{
    public class FirebaseRemoteConfig
    {
        static FirebaseRemoteConfig instance;

        /// <summary>The JSON object of string values fetched (the host names it).</summary>
        public static string File;

        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static FirebaseRemoteConfig DefaultInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FirebaseRemoteConfig();
                }
                return instance;
            }
        }

        /// <summary>Reads the file; true when it holds at least one value. A missing or bad file leaves no values.</summary>
        public Task<bool> FetchAndActivateAsync()
        {
            values.Clear();
            try
            {
                JsonData data = JsonMapper.ToObject(System.IO.File.ReadAllText(File));
                foreach (string key in data.Keys)
                {
                    values[key] = data[key] == null ? "" : data[key].ToString();
                }
            }
            catch (Exception)
            {
                values.Clear();
            }
            return Task.FromResult(values.Count > 0);
        }

        public ConfigValue GetValue(string key)
        {
            string value;
            values.TryGetValue(key, out value);
            return new ConfigValue(value);
        }
    }

    public struct ConfigValue
    {
        readonly string value;

        internal ConfigValue(string value)
        {
            this.value = value;
        }

        /// <summary>The value as text; "" when there is none.</summary>
        public string StringValue
        {
            get { return value ?? ""; }
        }
    }
}
