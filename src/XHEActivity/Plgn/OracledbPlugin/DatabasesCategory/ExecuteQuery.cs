/*
 * Workflow activity that runs a query on an aliased Oracle connection and yields its rows as
 * indented JSON text. Execute passes the alias and query to Plgn_oracledb.execute_query and
 * returns that Task<string> without awaiting it. An empty string as the result means the alias was
 * not registered.
 */
using Plgn_oracledb_Object.Properties;
using System.Activities;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using XHEPluginsCommon.Attributes;

namespace XHEActivity.Plgn.OracledbPlugin.DatabasesCategory;

[Export(typeof(Activity))]
[LocalizedPluginDisplayName("plugin_display_name", typeof(ExecuteQuery))]
[LocalizedCategory("ActivityCategory_Databases", typeof(ExecuteQuery))]
[LocalizedDisplayName("ActivityDisplayName_ExecuteQuery", typeof(ExecuteQuery))]
[LocalizedDescription("ActivityDescription_ExecuteQuery", typeof(ExecuteQuery))]
public sealed class ExecuteQuery : CodeActivity<Task<string>>
{
    [LocalizedPluginDisplayName("plugin_display_name", typeof(ExecuteQuery))]
    [LocalizedCategory("Main", typeof(ExecuteQuery))]
    [LocalizedDisplayName("Alias", typeof(ExecuteQuery))]
    [LocalizedDescription("Description_Alias", typeof(ExecuteQuery))]
    [RequiredArgument]
    public InArgument<string> Alias { get; set; }

    [LocalizedPluginDisplayName("plugin_display_name", typeof(ExecuteQuery))]
    [LocalizedCategory("Main", typeof(ExecuteQuery))]
    [LocalizedDisplayName("Query", typeof(ExecuteQuery))]
    [LocalizedDescription("Description_Query", typeof(ExecuteQuery))]
    [RequiredArgument]
    public InArgument<string> Query { get; set; }

    public ExecuteQuery()
    {
        DisplayName = $"{Resources.plugin_display_name}:{Resources.ActivityDisplayName_ExecuteQuery}";
    }

    /// <summary>
    /// Both arguments are read from the context before the task is returned, because a
    /// CodeActivityContext is only valid during Execute.
    /// </summary>
    protected override Task<string> Execute(CodeActivityContext context)
    {
        return Plgn_oracledb_Object.Work.Plgn_oracledb.execute_query(Alias.Get(context), Query.Get(context));
    }
}
