/*
 * Workflow activity that calls a stored procedure on an aliased Oracle connection. It is exported
 * to the composition container as an Activity, reads its three string arguments from the context,
 * and hands them to Plgn_oracledb.call_stored_procedure. Because the activity's result type is
 * Task<bool>, Execute returns the pending task rather than a bool, and the workflow has to await
 * that task to get the outcome or any exception.
 */
using Plgn_oracledb_Object.Properties;
using System.Activities;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using XHEPluginsCommon.Attributes;

namespace XHEActivity.Plgn.OracledbPlugin.DatabasesCategory;

[Export(typeof(Activity))]
[LocalizedPluginDisplayName("plugin_display_name", typeof(CallStoredProcedure))]
[LocalizedCategory("ActivityCategory_Databases", typeof(CallStoredProcedure))]
[LocalizedDisplayName("ActivityDisplayName_CallStoredProcedure", typeof(CallStoredProcedure))]
[LocalizedDescription("ActivityDescription_CallStoredProcedure", typeof(CallStoredProcedure))]
public sealed class CallStoredProcedure : CodeActivity<Task<bool>>
{
    [LocalizedPluginDisplayName("plugin_display_name", typeof(CallStoredProcedure))]
    [LocalizedCategory("Main", typeof(CallStoredProcedure))]
    [LocalizedDisplayName("Alias", typeof(CallStoredProcedure))]
    [LocalizedDescription("Description_Alias", typeof(CallStoredProcedure))]
    [RequiredArgument]
    public InArgument<string> Alias { get; set; }

    [LocalizedPluginDisplayName("plugin_display_name", typeof(CallStoredProcedure))]
    [LocalizedCategory("Main", typeof(CallStoredProcedure))]
    [LocalizedDisplayName("ProcedureName", typeof(CallStoredProcedure))]
    [LocalizedDescription("Description_ProcedureName", typeof(CallStoredProcedure))]
    [RequiredArgument]
    public InArgument<string> ProcedureName { get; set; }

    /// <summary>
    /// Expected in the name=value;name=value form that OracleTools.CallStoredProcedure parses;
    /// segments that are not in that form are dropped.
    /// </summary>
    [LocalizedPluginDisplayName("plugin_display_name", typeof(CallStoredProcedure))]
    [LocalizedCategory("Main", typeof(CallStoredProcedure))]
    [LocalizedDisplayName("Parameters", typeof(CallStoredProcedure))]
    [LocalizedDescription("Description_Parameters", typeof(CallStoredProcedure))]
    [RequiredArgument]
    public InArgument<string> Parameters { get; set; }

    public CallStoredProcedure()
    {
        // Sets the designer caption to "plugin name:activity name", with both parts taken from
        // resources.
        DisplayName = $"{Resources.plugin_display_name}:{Resources.ActivityDisplayName_CallStoredProcedure}";
    }

    protected override Task<bool> Execute(CodeActivityContext context)
    {
        return Plgn_oracledb_Object.Work.Plgn_oracledb.call_stored_procedure(Alias.Get(context), ProcedureName.Get(context), Parameters.Get(context));
    }
}
