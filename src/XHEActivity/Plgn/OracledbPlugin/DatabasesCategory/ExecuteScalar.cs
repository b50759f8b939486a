/*
 * Workflow activity that returns the first column of the first row a query produces on an aliased
 * Oracle connection. Its result is the Task<object> from Plgn_oracledb.execute_scalar, returned
 * without awaiting. The object is null both for an unregistered alias and for a query with no
 * rows, while a database NULL comes back as DBNull.Value.
 */
using Plgn_oracledb_Object.Properties;
using System.Activities;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using XHEPluginsCommon.Attributes;

namespace XHEActivity.Plgn.OracledbPlugin.DatabasesCategory;

[Export(typeof(Activity))]
[LocalizedPluginDisplayName("plugin_display_name", typeof(ExecuteScalar))]
[LocalizedCategory("ActivityCategory_Databases", typeof(ExecuteScalar))]
[LocalizedDisplayName("ActivityDisplayName_ExecuteScalar", typeof(ExecuteScalar))]
[LocalizedDescription("ActivityDescription_ExecuteScalar", typeof(ExecuteScalar))]
public sealed class ExecuteScalar : CodeActivity<Task<object>>
{
    [LocalizedPluginDisplayName("plugin_display_name", typeof(ExecuteScalar))]
    [LocalizedCategory("Main", typeof(ExecuteScalar))]
    [LocalizedDisplayName("Alias", typeof(ExecuteScalar))]
    [LocalizedDescription("Description_Alias", typeof(ExecuteScalar))]
    [RequiredArgument]
    public InArgument<string> Alias { get; set; }

    [LocalizedPluginDisplayName("plugin_display_name", typeof(ExecuteScalar))]
    [LocalizedCategory("Main", typeof(ExecuteScalar))]
    [LocalizedDisplayName("Query", typeof(ExecuteScalar))]
    [LocalizedDescription("Description_Query", typeof(ExecuteScalar))]
    [RequiredArgument]
    public InArgument<string> Query { get; set; }

    public ExecuteScalar()
    {
        DisplayName = $"{Resources.plugin_display_name}:{Resources.ActivityDisplayName_ExecuteScalar}";
    }

    protected override Task<object> Execute(CodeActivityContext context)
    {
        // The value comes back untyped as object, and the caller has to cast it to the type it
        // expects.
        return Plgn_oracledb_Object.Work.Plgn_oracledb.execute_scalar(Alias.Get(context), Query.Get(context));
    }
}
