/*
 * Keeps open Oracle connections in a static dictionary keyed by alias and runs SQL against them.
 * Connect opens and registers a connection, and Disconnect closes and removes it. Each execute
 * method looks the alias up first and returns a fixed value when it is absent: an empty string,
 * null, -1 or false, depending on the method. The dictionary is shared across the whole process,
 * so an alias registered by one caller stays visible to every later call until Disconnect.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using XHE.Plugin;
using XHE.Plugin.Tools;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using Newtonsoft.Json;
using System.Data.Common;

namespace Plgn_oracledb_Object.Work.Helper
{
    internal static class OracleTools
    {
        /// <summary>
        /// Maps each alias to its open connection. Keys use the default ordinal string comparer, so
        /// "Main" and "main" are separate aliases, and a null alias makes every lookup throw
        /// ArgumentNullException.
        /// </summary>
        private static readonly Dictionary<string, OracleConnection> _connectionDict = new Dictionary<string, OracleConnection>();

        public static async Task<bool> Connect(string alias, string connection_string)
        {
            // A duplicate alias is reported to the debug pane when a connector is set, and the
            // method returns false; the connection already stored under that alias stays open and
            // unchanged.
            if(_connectionDict.ContainsKey(alias))
            {
                PluginBase._Connector?.AddErrorToDebugPane($"alias {alias} already exists");
                return false;
            }

            // Registration happens only after the open succeeds; if the open throws, the
            // connection is disposed and not stored.
            OracleConnection con = new OracleConnection(connection_string);
            try
            {
                await con.OpenAsync();
            }
            catch
            {
                con.Dispose();
                throw;
            }
            _connectionDict[alias] = con;
            return true;
        }

        public static void Disconnect(string alias)
        {
            // An unknown alias returns without doing anything.
            if(!_connectionDict.TryGetValue(alias, out var conn))
            {
                return;
            }
            // Remove runs last, after Close and Dispose, so if Close throws, the entry stays in
            // the dictionary.
            conn.Close();
            conn.Dispose();
            _connectionDict.Remove(alias);
        }

        public static async Task<string> ExecuteQuery(string alias, string query)
        {
            if(!_connectionDict.TryGetValue(alias, out var conn))
            {
                // An empty string means the alias was not found. A query with no rows still
                // serializes to non-empty JSON text, so the two cases can be told apart.
                return "";
            }

            using (var command = conn.CreateCommand())
            {
                command.CommandText = query;
                using (var reader = await command.ExecuteReaderAsync())
                {
                    // ConvertTools.serialize has to consume the reader here, inside both using
                    // blocks, while the reader is still open; its result is written out as
                    // indented JSON.
                    return JsonConvert.SerializeObject(ConvertTools.serialize(reader), Formatting.Indented);
                }
            }
        }

        public static async Task<object> ExecuteScalar(string alias, string query)
        {
            if(!_connectionDict.TryGetValue(alias, out var conn))
            {
                // null marks an unknown alias. ADO.NET's ExecuteScalar also returns null when the
                // query yields no rows, so the caller sees the same value in both cases.
                return null;
            }

            using (var command = conn.CreateCommand())
            {
                command.CommandText = query;
                return await command.ExecuteScalarAsync();
            }
        }

        public static async Task<int> ExecuteNonQuery(string alias, string query)
        {
            if (!_connectionDict.TryGetValue(alias, out var conn))
            {
                // -1 marks an unknown alias; otherwise the value is whatever the provider's
                // ExecuteNonQueryAsync reports.
                return -1;
            }

            using (var command = conn.CreateCommand())
            {
                command.CommandText = query;
                return await command.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// parameters arrives as one string such as "p_id=5;p_name=abc", which becomes parameter
        /// p_id with the string value "5" and p_name with "abc". Segments that do not split into
        /// exactly two parts are skipped, for example an empty segment after a trailing ';' or
        /// "a=b=c". parameters must not be null, because Split is called on it.
        /// </summary>
        public static async Task<bool> CallStoredProcedure(string alias, string procedure_name, string parameters)
        {
            if (!_connectionDict.TryGetValue(alias, out var conn))
            {
                return false;
            }

            using (var command = conn.CreateCommand())
            {
                command.CommandText = procedure_name;
                command.CommandType = CommandType.StoredProcedure;
                // Binding by name matches each pair to the procedure parameter with the same name,
                // so the pairs can appear in any order.
                command.BindByName = true;
                foreach (string parameter in parameters.Split(';'))
                {
                    string[] pair = parameter.Split('=');
                    if (pair.Length == 2)
                    {
                        string name = pair[0], value = pair[1];
                        command.Parameters.Add(name, value);
                    }
                }
                // The reader's result is not read, only disposed, and true only means the call
                // did not throw.
                using (await command.ExecuteReaderAsync())
                {
                    return true;
                }
            }
        }
    }
}
