// Stand-in for the scripting host's plugin SDK (XHE.Plugin, XHE.Plugin.Tools): only the members
// that the plugin calls, so that it builds and runs outside the host.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using System.Resources;
using System.Threading.Tasks;

namespace XHE.Plugin
{
    /// <summary>
    /// The host's side of a plugin: the host sets PluginBase._Connector to it.
    /// </summary>
    public interface IConnector
    {
        void AddErrorToDebugPane(string message);
    }

    public sealed class PluginCommandInfo
    {
        public PluginCommandInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public abstract class PluginBase
    {
        public static IConnector _Connector;

        private readonly ResourceManager _resources;

        protected PluginBase(ResourceManager resources)
        {
            _resources = resources;
        }

        public abstract ICollection<PluginCommandInfo> Commands { get; }

        public abstract int PluginContentFlags { get; }

        public abstract string GetFullName(string language);

        public abstract Task<string> RunCommand(string command, NameValueCollection args);

        /// <summary>
        /// The host's self-test of a loaded plugin: its resources must name it and its version.
        /// </summary>
        public Task InitTest()
        {
            foreach (string key in new[] { "plugin_display_name", "plugin_version" })
            {
                if (string.IsNullOrEmpty(_resources.GetString(key)))
                {
                    throw new InvalidOperationException($"resource {key} is missing");
                }
            }
            return Task.CompletedTask;
        }
    }
}

namespace XHE.Plugin.Tools
{
    public static class ConvertTools
    {
        /// <summary>
        /// Reads every row into a map of column name to value, DBNull as null.
        /// </summary>
        public static List<Dictionary<string, object>> serialize(DbDataReader reader)
        {
            var rows = new List<Dictionary<string, object>>();
            while (reader.Read())
            {
                var row = new Dictionary<string, object>();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                }
                rows.Add(row);
            }
            return rows;
        }
    }
}
