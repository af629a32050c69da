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
        string GetString(string name);
        T Get<T>(string name);
        T Get<T>(string name, T defaultValue);
    }

    /// <summary>Settings read from ConfigurationManager.AppSettings (app.config).</summary>
    public class AppSettings : IAppSettings
    {
        public virtual string GetNullableString(string name) => ConfigurationManager.AppSettings[name];

        public string GetString(string name) => GetNullableString(name);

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
