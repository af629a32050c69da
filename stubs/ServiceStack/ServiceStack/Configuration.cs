// Stand-in for ServiceStack.Configuration: IAppSettings over the app.config <appSettings>, and IResolver.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using ServiceStack.Text;

namespace ServiceStack.Configuration
{
    public interface IResolver
    {
        T TryResolve<T>();
    }

    public interface IAppSettings
    {
        Dictionary<string, string> GetAll();
        List<string> GetAllKeys();
        bool Exists(string key);
        void Set<T>(string key, T value);
        string GetString(string name);
        IList<string> GetList(string key);
        IDictionary<string, string> GetDictionary(string key);
        T Get<T>(string name);
        T Get<T>(string name, T defaultValue);
    }

    /// <summary>Settings read from ConfigurationManager.AppSettings (app.config); values set at run time override them in memory.</summary>
    public class AppSettings : IAppSettings
    {
        readonly Dictionary<string, string> overrides = new Dictionary<string, string>();

        public virtual string GetNullableString(string name)
        {
            lock (overrides)
                if (overrides.TryGetValue(name, out var v)) return v;
            return ConfigurationManager.AppSettings[name];
        }

        public Dictionary<string, string> GetAll() => GetAllKeys().ToDictionary(k => k, GetNullableString);

        public List<string> GetAllKeys()
        {
            lock (overrides)
                return ConfigurationManager.AppSettings.AllKeys.Union(overrides.Keys).ToList();
        }

        public bool Exists(string key) => GetNullableString(key) != null;

        public void Set<T>(string key, T value)
        {
            lock (overrides) overrides[key] = value is string s ? s : TypeSerializer.SerializeToString(value);
        }

        public string GetString(string name) => GetNullableString(name);

        public IList<string> GetList(string key) =>
            GetNullableString(key)?.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList() ?? new List<string>();

        public IDictionary<string, string> GetDictionary(string key)
        {
            var map = new Dictionary<string, string>();
            foreach (var pair in GetList(key))
            {
                var i = pair.IndexOf(':');
                if (i > 0) map[pair.Substring(0, i).Trim()] = pair.Substring(i + 1).Trim();
            }
            return map;
        }

        public T Get<T>(string name) => Get(name, default(T));

        public T Get<T>(string name, T defaultValue)
        {
            var value = GetNullableString(name);
            if (value == null) return defaultValue;
            if (typeof(T) == typeof(string)) return (T)(object)value;
            try { return TypeSerializer.DeserializeFromString<T>(value); }
            catch (Exception ex) { throw new ConfigurationErrorsException("The AppSetting '" + name + "' could not be read as " + typeof(T).Name + ": " + ex.Message, ex); }
        }
    }
}
