// Stand-in for the Unity engine API (UnityEngine, UnityEngine.Networking): Application, PlayerPrefs (a text
// file under persistentDataPath), Debug (to standard error), JsonUtility (via Newtonsoft.Json), WWWForm and
// UnityWebRequest (a real HTTP request on a worker thread), and AndroidJavaObject (Android only).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed here, while Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// A fixed text here, where Unity returns the engine's version string.
        /// </summary>
        public static string unityVersion => "stand-in";
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever the host, while Unity reports the platform
        /// that is actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        // From the LANG environment variable, read each time.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? string.Empty).ToLowerInvariant();
                string[] prefixes = { "de", "fr", "it", "es", "ru", "uk", "be", "ar" };
                SystemLanguage[] languages =
                {
                    SystemLanguage.German, SystemLanguage.French, SystemLanguage.Italian, SystemLanguage.Spanish,
                    SystemLanguage.Russian, SystemLanguage.Ukrainian, SystemLanguage.Belarusian, SystemLanguage.Arabic
                };
                for (int i = 0; i < prefixes.Length; i++)
                {
                    if (lang.StartsWith(prefixes[i], StringComparison.Ordinal))
                    {
                        return languages[i];
                    }
                }

                // Only the eight prefixes above are recognised, so any other or unset LANG gives
                // English, where Unity reports the system's own language or Unknown.
                return SystemLanguage.English;
            }
        }

        // PHASE10_DATA_DIR (read each time), else ~/.config/unity3d/Phase10; created on use.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PHASE10_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    dir = Path.Combine(home, ".config", "unity3d", "Phase10");
                }

                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Unity's Quit closes the player, while here only a flag is set and nothing in this method
        /// ends the process.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    // Kept in persistentDataPath/playerprefs.txt, one "key<TAB>type<TAB>value" a line (backslash escapes for
    // backslash, tab, CR and LF); read on each Get, the whole file written on each Set.
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.txt";
        private static readonly object s_Lock = new object();

        /// <summary>
        /// Only Get and Set exist here, while Unity's PlayerPrefs also offers HasKey, DeleteKey,
        /// DeleteAll and Save.
        /// </summary>
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, "int", defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, "float", defaultValue, s => float.Parse(s, CultureInfo.InvariantCulture));
        public static string GetString(string key) => GetString(key, string.Empty);
        public static string GetString(string key, string defaultValue) => Get(key, "string", defaultValue, s => s);
        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? string.Empty);

        private static T Get<T>(string key, string type, T defaultValue, Func<string, T> parse)
        {
            string[] entry;
            lock (s_Lock)
            {
                if (!Load().TryGetValue(key, out entry) || entry[0] != type)
                {
                    return defaultValue;
                }
            }

            try
            {
                return parse(entry[1]);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }

        private static void Set(string key, string type, string value)
        {
            lock (s_Lock)
            {
                SortedDictionary<string, string[]> entries = Load();
                entries[key] = new[] { type, value };
                Save(entries);
            }
        }

        private static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        private static SortedDictionary<string, string[]> Load()
        {
            var entries = new SortedDictionary<string, string[]>(StringComparer.Ordinal);
            string path = FilePath;
            if (!File.Exists(path))
            {
                return entries;
            }

            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3)
                {
                    entries[Unescape(parts[0])] = new[] { parts[1], Unescape(parts[2]) };
                }
            }

            return entries;
        }

        private static void Save(SortedDictionary<string, string[]> entries)
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, string[]> entry in entries)
            {
                text.Append(Escape(entry.Key)).Append('\t').Append(entry.Value[0]).Append('\t')
                    .Append(Escape(entry.Value[1])).Append('\n');
            }

            File.WriteAllText(FilePath, text.ToString(), new UTF8Encoding(false));
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string s)
        {
            var result = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    result.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
                }
                else
                {
                    result.Append(c);
                }
            }

            return result.ToString();
        }
    }

    // Writes to standard error with a prefix such as "[warning] ".
    public static class Debug
    {
        public static void Log(object message) => Write("[log] ", message);
        /// <summary>
        /// The context object is ignored, where Unity uses it to point at that object in the
        /// editor's console.
        /// </summary>
        public static void Log(object message, Object context) => Write("[log] ", message);
        public static void LogWarning(object message) => Write("[warning] ", message);
        public static void LogError(object message) => Write("[error] ", message);
        public static void LogException(Exception exception) => Write("[exception] ", exception);

        private static void Write(string prefix, object message)
        {
            Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    // Serializes public fields and [SerializeField] fields, as Unity does, with Newtonsoft.Json.
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldContractResolver()
        };

        /// <summary>
        /// Only serialization is offered, while Unity's JsonUtility also has FromJson and
        /// FromJsonOverwrite.
        /// </summary>
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? string.Empty
                : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        private sealed class FieldContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly;
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    // Unity skips fields whose type is a custom class without [Serializable] and
                    // fields of dictionary type, but this filter checks neither, so
                    // Newtonsoft.Json writes them.
                    members.InsertRange(0, t.GetFields(flags).Where(f => !f.IsNotSerialized && !f.IsInitOnly
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                }

                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));

        // application/x-www-form-urlencoded, UTF-8.
        public byte[] data
        {
            get
            {
                return Encoding.UTF8.GetBytes(string.Join("&",
                    m_Fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
            }
        }
    }

    // Only reached on Android.
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new NotSupportedException("AndroidJavaObject(" + className + ") is only available on Android.");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new NotSupportedException("AndroidJavaObject is only available on Android.");
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data;

        public byte[] data => m_Data;
        public string text => m_Data == null ? string.Empty : Encoding.UTF8.GetString(m_Data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    // Sends a real HTTP request on a worker thread; the frame is never blocked. Simplified: isNetworkError is
    // also true for an answer outside 2xx.
    public class UnityWebRequest : IDisposable
    {
        private byte[] m_Body;
        private string m_ContentType;
        private volatile bool m_IsDone;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isDone => m_IsDone;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest
            {
                url = uri,
                method = "POST",
                m_Body = formData.data,
                m_ContentType = "application/x-www-form-urlencoded"
            };
        }

        // Unity's older name for SendWebRequest.
        public AsyncOperation Send() => SendWebRequest();

        /// <summary>
        /// Each call starts a new send, while Unity throws when a request that was already sent is
        /// sent again.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            ThreadPool.QueueUserWorkItem(_ => Perform(operation));
            return operation;
        }

        private void Perform(AsyncOperation operation)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method;
                // A fixed 30-second limit with no timeout property to change it, while Unity's
                // default timeout of 0 means no limit.
                request.Timeout = 30000;
                if (m_Body != null)
                {
                    request.ContentType = m_ContentType;
                    request.ContentLength = m_Body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(m_Body, 0, m_Body.Length);
                    }
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    Complete(response);
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                using (var response = (HttpWebResponse)e.Response)
                {
                    Complete(response);
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            finally
            {
                m_IsDone = true;
                operation.SetDone();
            }
        }

        private void Complete(HttpWebResponse response)
        {
            // The status code is read only for the check and message below, and unlike in Unity no
            // responseCode property exposes it.
            int code = (int)response.StatusCode;
            using (Stream stream = response.GetResponseStream())
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                if (downloadHandler != null)
                {
                    downloadHandler.m_Data = buffer.ToArray();
                }
            }

            if (code < 200 || code >= 300)
            {
                isNetworkError = true;
                error = "HTTP/1.1 " + code + " " + response.StatusDescription;
            }
        }

        // Drops the body and the downloaded data, as Unity frees its native buffers.
        public void Dispose()
        {
            m_Body = null;
            downloadHandler = null;
        }
    }
}
