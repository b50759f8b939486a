using System;
using System.Activities;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using XHE.Plugin;
using Xunit;

namespace Plgn_oracledb_Object.Tests
{
    /// <summary>
    /// The jobs of shared/JOBS.md through the plugin as MEF composes it, against the server that
    /// stubs/postgres.sh starts. One class, so that no two tests share the process-wide aliases at
    /// once; each test has its own aliases and tables.
    /// </summary>
    public sealed class PluginTests : IConnector
    {
        /// <summary>
        /// The environment variable overrides the default server, which listens on port 54329.
        /// </summary>
        private static readonly string ConnectionString = Environment.GetEnvironmentVariable("PLGN_ORACLEDB_CONNECTION")
            ?? "Host=127.0.0.1;Port=54329;Username=postgres;Database=postgres";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own container. The
        /// aliases are process-wide and outlive it, which is why every test disconnects what it
        /// connects.
        /// </summary>
        private readonly CompositionContainer _container = new CompositionContainer(new DirectoryCatalog(AppContext.BaseDirectory, "Plgn_oracledb_Object.dll"));
        private readonly PluginBase _plugin;
        private readonly List<string> _debugPane = new List<string>();

        public PluginTests()
        {
            _plugin = _container.GetExportedValue<PluginBase>();
            // The connector is static, so this test's pane replaces the previous one. That holds
            // only because the tests of one class never run at the same time.
            PluginBase._Connector = this;
        }

        void IConnector.AddErrorToDebugPane(string message)
        {
            _debugPane.Add(message);
        }

        /// <summary>
        /// Arguments come as name, value pairs, and an odd count fails on i + 1.
        /// </summary>
        private Task<string> Run(string command, params string[] namesAndValues)
        {
            var args = new NameValueCollection();
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                args.Add(namesAndValues[i], namesAndValues[i + 1]);
            }
            return _plugin.RunCommand(command, args);
        }

        /// <summary>
        /// Single throws unless exactly one exported activity has that class name. An activity
        /// without a result, such as Disconnect, gives null.
        /// </summary>
        private async Task<object> Invoke(string activityName, params string[] namesAndValues)
        {
            Activity activity = _container.GetExportedValues<Activity>().Single(a => a.GetType().Name == activityName);
            var inputs = new Dictionary<string, object>();
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                inputs[namesAndValues[i]] = namesAndValues[i + 1];
            }
            if (!WorkflowInvoker.Invoke(activity, inputs).TryGetValue("Result", out object task))
            {
                return null;
            }
            await (Task)task;
            return task.GetType().GetProperty("Result").GetValue(task);
        }

        private Task<string> Connect(string alias)
        {
            return Run("connect", "alias", alias, "connection_string", ConnectionString);
        }

        private Task<string> Sql(string alias, string query)
        {
            return Run("execute_non_query", "alias", alias, "query", query);
        }

        [Fact]
        public void Load_ComposesThePluginAndItsSixActivities()
        {
            Assert.Equal("Plgn_oracledb", _plugin.GetFullName("en"));
            Assert.Equal(9, _plugin.PluginContentFlags);
            Assert.Equal(new[] { "connect", "disconnect", "execute_query", "execute_scalar", "execute_non_query", "call_stored_procedure" },
                         _plugin.Commands.Select(c => c.Name));
            // The names are sorted because the order of the exports is not relied on. The expected
            // names are listed already sorted.
            Assert.Equal(new[] { "Call stored procedure", "Connect", "Disconnect", "Execute non-query", "Execute query", "Execute scalar" }.Select(n => "Oracle DB:" + n),
                         _container.GetExportedValues<Activity>().Select(a => a.DisplayName).OrderBy(n => n));
        }

        [Fact]
        public async Task Connect_RegistersAnAliasOnce()
        {
            Assert.Equal("True", await Connect("connect_cmd"));
            // A second connect under a taken alias gives "False" and reports to the debug pane
            // instead of throwing.
            Assert.Equal("False", await Connect("connect_cmd"));
            Assert.Contains("alias connect_cmd already exists", _debugPane);
            Assert.Equal(true, await Invoke("Connect", "Alias", "connect_wf", "ConnectionString", ConnectionString));
            Assert.Equal(false, await Invoke("Connect", "Alias", "connect_wf", "ConnectionString", ConnectionString));
            // An alias registered by the activity serves the commands too, because both paths
            // share one set of aliases.
            Assert.Equal("1", await Run("execute_scalar", "alias", "connect_wf", "query", "select 1"));
            await Run("disconnect", "alias", "connect_cmd");
            await Run("disconnect", "alias", "connect_wf");
        }

        [Fact]
        public async Task Connect_FailedOpenFaultsAndRegistersNothing()
        {
            string refused = "Host=127.0.0.1;Port=1;Username=postgres;Database=postgres";
            // A refused open faults both paths, and the alias stays free, as the next connect
            // shows.
            await Assert.ThrowsAnyAsync<Exception>(() => Run("connect", "alias", "refused", "connection_string", refused));
            await Assert.ThrowsAnyAsync<Exception>(() => Invoke("Connect", "Alias", "refused", "ConnectionString", refused));
            Assert.Equal("True", await Connect("refused"));
            await Run("disconnect", "alias", "refused");
        }

        [Fact]
        public async Task Disconnect_ClosesAndFreesTheAlias()
        {
            await Connect("disconnect_cmd");
            Assert.Equal("", await Run("disconnect", "alias", "disconnect_cmd"));
            // After disconnecting, the alias is unknown, so a non-query gives its empty result,
            // -1.
            Assert.Equal("-1", await Sql("disconnect_cmd", "select 1"));
            Assert.Equal("True", await Connect("disconnect_cmd"));
            // Disconnect yields no "Result", so Invoke gives null.
            Assert.Null(await Invoke("Disconnect", "Alias", "disconnect_cmd"));
            Assert.Equal("True", await Connect("disconnect_cmd"));
            await Run("disconnect", "alias", "disconnect_cmd");
        }

        [Fact]
        public async Task ExecuteQuery_GivesTheRowsAsIndentedJson()
        {
            await Connect("query");
            await Sql("query", "drop table if exists query_rows; create table query_rows (id integer, name text); insert into query_rows values (1, 'ann'), (2, null)");
            // The JSON uses two-space indents and the platform's line breaks, and a database null
            // stays a JSON null.
            string expected = "[\n  {\n    \"id\": 1,\n    \"name\": \"ann\"\n  },\n  {\n    \"id\": 2,\n    \"name\": null\n  }\n]".Replace("\n", Environment.NewLine);
            Assert.Equal(expected, await Run("execute_query", "alias", "query", "query", "select id, name from query_rows order by id"));
            Assert.Equal(expected, await Invoke("ExecuteQuery", "Alias", "query", "Query", "select id, name from query_rows order by id"));
            await Run("disconnect", "alias", "query");
        }

        [Fact]
        public async Task ExecuteScalar_GivesTheFirstColumnOfTheFirstRow()
        {
            await Connect("scalar");
            // Only the first column of the first row counts, so 42 comes back and not 7 or the
            // second row.
            Assert.Equal("42", await Run("execute_scalar", "alias", "scalar", "query", "select 42, 7 union all select 1, 2"));
            Assert.Equal("x", await Invoke("ExecuteScalar", "Alias", "scalar", "Query", "select 'x'"));
            await Run("disconnect", "alias", "scalar");
        }

        [Fact]
        public async Task ExecuteNonQuery_GivesTheRowsAffected()
        {
            await Connect("non_query");
            await Sql("non_query", "drop table if exists non_query_rows; create table non_query_rows (id integer)");
            Assert.Equal("3", await Sql("non_query", "insert into non_query_rows values (1), (2), (3)"));
            // The command gives the count as text, and the activity gives it as an int.
            Assert.Equal(2, await Invoke("ExecuteNonQuery", "Alias", "non_query", "Query", "delete from non_query_rows where id > 1"));
            await Run("disconnect", "alias", "non_query");
        }

        [Fact]
        public async Task CallStoredProcedure_BindsParametersByName()
        {
            await Connect("procedure");
            await Sql("procedure", "drop table if exists procedure_people; create table procedure_people (id integer, name text)");
            await Sql("procedure", "create or replace procedure procedure_add_person(id integer, name text) language sql as $$ insert into procedure_people values (id, name) $$");
            // The arguments come in the opposite order to the procedure's, so only binding by name
            // stores id 3 with cy.
            Assert.Equal("True", await Run("call_stored_procedure", "alias", "procedure", "procedure_name", "procedure_add_person", "parameters", "name=cy;id=3"));
            Assert.Equal(true, await Invoke("CallStoredProcedure", "Alias", "procedure", "ProcedureName", "procedure_add_person", "Parameters", "id=4;name=dee"));
            Assert.Equal("3:cy,4:dee", await Run("execute_scalar", "alias", "procedure", "query", "select string_agg(id || ':' || name, ',' order by id) from procedure_people"));
            await Run("disconnect", "alias", "procedure");
        }

        [Fact]
        public async Task CallStoredProcedure_SkipsPiecesWithoutExactlyOneEquals()
        {
            await Connect("pieces");
            await Sql("pieces", "drop table if exists pieces_rows; create table pieces_rows (a text)");
            await Sql("pieces", "create or replace procedure pieces_add(a text) language sql as $$ insert into pieces_rows values (a) $$");
            // "b" has no '=' and "c=x=y" has two, so both are dropped and only a reaches the
            // procedure, which takes a alone.
            Assert.Equal("True", await Run("call_stored_procedure", "alias", "pieces", "procedure_name", "pieces_add", "parameters", "a=1;b;c=x=y"));
            Assert.Equal("1", await Run("execute_scalar", "alias", "pieces", "query", "select string_agg(a, ',') from pieces_rows"));
            await Run("disconnect", "alias", "pieces");
        }

        [Fact]
        public async Task UnknownAlias_EachJobGivesItsEmptyResult()
        {
            // An unknown alias throws nothing. Each job gives its empty value ("", -1 or False),
            // and the scalar activity gives null.
            Assert.Equal("", await Run("disconnect", "alias", "unknown"));
            Assert.Equal("", await Run("execute_query", "alias", "unknown", "query", "select 1"));
            Assert.Equal("", await Run("execute_scalar", "alias", "unknown", "query", "select 1"));
            Assert.Equal("-1", await Run("execute_non_query", "alias", "unknown", "query", "select 1"));
            Assert.Equal("False", await Run("call_stored_procedure", "alias", "unknown", "procedure_name", "p", "parameters", "a=1"));
            Assert.Equal("", await Invoke("ExecuteQuery", "Alias", "unknown", "Query", "select 1"));
            Assert.Null(await Invoke("ExecuteScalar", "Alias", "unknown", "Query", "select 1"));
            Assert.Equal(-1, await Invoke("ExecuteNonQuery", "Alias", "unknown", "Query", "select 1"));
            Assert.Equal(false, await Invoke("CallStoredProcedure", "Alias", "unknown", "ProcedureName", "p", "Parameters", "a=1"));
        }

        [Fact]
        public async Task InitTest_PassesTheHostsSelfTest()
        {
            // InitTest runs as a command and gives "" when the plugin's resources pass the check.
            Assert.Equal("", await Run("InitTest"));
        }

        [Fact]
        public async Task Dispatch_RejectsUnknownAndNullInput()
        {
            // Command names are case-sensitive. "Connect" names an activity, not a command, so it
            // gives a message rather than an exception.
            Assert.Equal("command not found", await Run("Connect"));
            await Assert.ThrowsAsync<ArgumentNullException>(() => _plugin.RunCommand(null, new NameValueCollection()));
            await Assert.ThrowsAsync<ArgumentNullException>(() => _plugin.RunCommand("connect", null));
        }
    }
}
