/*
 * Workflow activity that runs a statement producing no result set, such as an INSERT or UPDATE, on
 * an aliased Oracle connection. Its result is the Task<int> from Plgn_oracledb.execute_non_query,
 * returned without awaiting. The int is the count reported by the provider, or -1 when the alias
 * is not registered.
 */
using Plgn_oracledb_Object.Properties;
using System.Activities;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using XHEPluginsCommon.Attributes;

namespace XHEActivity.Plgn.OracledbPlugin.DatabasesCategory;

[Export(typeof(Activity))]
[LocalizedPluginDisplayName("plugin_display_name", typeof(ExecuteNonQuery))]
[LocalizedCategory("ActivityCategory_Databases", typeof(ExecuteNonQuery))]
[LocalizedDisplayName("ActivityDisplayName_ExecuteNonQuery", typeof(ExecuteNonQuery))]
[LocalizedDescription("ActivityDescription_ExecuteNonQuery", typeof(ExecuteNonQuery))]
public sealed class ExecuteNonQuery : CodeActivity<Task<int>>
{
    [LocalizedPluginDisplayName("plugin_display_name", typeof(ExecuteNonQuery))]
    [LocalizedCategory("Main", typeof(ExecuteNonQuery))]
    [LocalizedDisplayName("Alias", typeof(ExecuteNonQuery))]
    [LocalizedDescription("Description_Alias", typeof(ExecuteNonQuery))]
    [RequiredArgument]
    public InArgument<string> Alias { get; set; }

    /// <summary>
    /// Used unchanged as the command text; this activity binds no parameters.
    /// </summary>
    [LocalizedPluginDisplayName("plugin_display_name", typeof(ExecuteNonQuery))]
    [LocalizedCategory("Main", typeof(ExecuteNonQuery))]
    [LocalizedDisplayName("Query", typeof(ExecuteNonQuery))]
    [LocalizedDescription("Description_Query", typeof(ExecuteNonQuery))]
    [RequiredArgument]
    public InArgument<string> Query { get; set; }

    public ExecuteNonQuery()
    {
        DisplayName = $"{Resources.plugin_display_name}:{Resources.ActivityDisplayName_ExecuteNonQuery}";
    }

    protected override Task<int> Execute(CodeActivityContext context)
    {
        return Plgn_oracledb_Object.Work.Plgn_oracledb.execute_non_query(Alias.Get(context), Query.Get(context));
    }
}
