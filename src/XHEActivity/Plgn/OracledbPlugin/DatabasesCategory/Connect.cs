/*
 * Workflow activity that opens an Oracle connection and registers it under an alias for the other
 * activities in this category to use. Execute returns the Task<bool> from Plgn_oracledb.connect
 * without awaiting it. The bool is false when the alias is already in use, and a failed open
 * faults the task.
 */
using Plgn_oracledb_Object.Properties;
using System.Activities;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using XHEPluginsCommon.Attributes;

namespace XHEActivity.Plgn.OracledbPlugin.DatabasesCategory;

[Export(typeof(Activity))]
[LocalizedPluginDisplayName("plugin_display_name", typeof(Connect))]
[LocalizedCategory("ActivityCategory_Databases", typeof(Connect))]
[LocalizedDisplayName("ActivityDisplayName_Connect", typeof(Connect))]
[LocalizedDescription("ActivityDescription_Connect", typeof(Connect))]
public sealed class Connect : CodeActivity<Task<bool>>
{
    /// <summary>
    /// Later Disconnect and query activities have to pass this same alias to reach the connection.
    /// </summary>
    [LocalizedPluginDisplayName("plugin_display_name", typeof(Connect))]
    [LocalizedCategory("Main", typeof(Connect))]
    [LocalizedDisplayName("Alias", typeof(Connect))]
    [LocalizedDescription("Description_Alias", typeof(Connect))]
    [RequiredArgument]
    public InArgument<string> Alias { get; set; }

    [LocalizedPluginDisplayName("plugin_display_name", typeof(Connect))]
    [LocalizedCategory("Main", typeof(Connect))]
    [LocalizedDisplayName("ConnectionString", typeof(Connect))]
    [LocalizedDescription("Description_ConnectionString", typeof(Connect))]
    [RequiredArgument]
    public InArgument<string> ConnectionString { get; set; }

    public Connect()
    {
        DisplayName = $"{Resources.plugin_display_name}:{Resources.ActivityDisplayName_Connect}";
    }

    protected override Task<bool> Execute(CodeActivityContext context)
    {
        return Plgn_oracledb_Object.Work.Plgn_oracledb.connect(Alias.Get(context), ConnectionString.Get(context));
    }
}
