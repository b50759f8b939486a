/*
 * Static facade that both RunCommand in the plugin class and the workflow activities call. Each
 * method passes its arguments unchanged to the matching OracleTools method and returns that
 * method's result. The CodeGeneration attributes attach a category and a caption to each method;
 * execute_query, execute_scalar and execute_non_query carry the same caption text.
 */
using System;
using System.Threading.Tasks;
using XHE.Plugin;
using XHEPluginsCommon.Attributes;
using Plgn_oracledb_Object.Work.Helper;
using System.Activities;

namespace Plgn_oracledb_Object.Work
{
    [WorkClass]
    public sealed class Plgn_oracledb
    {
        [CodeGeneration("Databases", "create connection (oracle)", "", false, false)]
        public static async Task<bool> connect(string alias, string connection_string)
        {
            // The result is false for an alias that is already registered; a failed open throws
            // instead of returning false.
            return await OracleTools.Connect(alias, connection_string);
        }

        [CodeGeneration("Databases", "disconnect (oracle)", "", false, false)]
        public static void disconnect(string alias)
        {
            OracleTools.Disconnect(alias);
        }

        [CodeGeneration("Databases", "execute transact sql query by database connection string and query string (oracle)", "", false, false)]
        public static async Task<string> execute_query(string alias, string query)
        {
            return await OracleTools.ExecuteQuery(alias, query);
        }

        [CodeGeneration("Databases", "execute transact sql query by database connection string and query string (oracle)", "", false, false)]
        public static async Task<object> execute_scalar(string alias, string query)
        {
            return await OracleTools.ExecuteScalar(alias, query);
        }

        [CodeGeneration("Databases", "execute transact sql query by database connection string and query string (oracle)", "", false, false)]
        public static async Task<int> execute_non_query(string alias, string query)
        {
            return await OracleTools.ExecuteNonQuery(alias, query);
        }

        [CodeGeneration("Databases", "call stored procedure (oracle)", "", false, false)]
        public static async Task<bool> call_stored_procedure(string alias, string procedure_name, string parameters)
        {
            return await OracleTools.CallStoredProcedure(alias, procedure_name, parameters);
        }
    }
}
