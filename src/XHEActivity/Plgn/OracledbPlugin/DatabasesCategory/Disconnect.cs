/*
 * Workflow activity that closes the connection registered under an alias and drops it from the
 * registry. It derives from the non-generic CodeActivity because disconnect is synchronous and
 * returns nothing. An alias that is not registered is ignored.
 */
using Plgn_oracledb_Object.Properties;
using System.Activities;
using System.ComponentModel.Composition;
using XHEPluginsCommon.Attributes;

namespace XHEActivity.Plgn.OracledbPlugin.DatabasesCategory;

[Export(typeof(Activity))]
[LocalizedPluginDisplayName("plugin_display_name", typeof(Disconnect))]
[LocalizedCategory("ActivityCategory_Databases", typeof(Disconnect))]
[LocalizedDisplayName("ActivityDisplayName_Disconnect", typeof(Disconnect))]
[LocalizedDescription("ActivityDescription_Disconnect", typeof(Disconnect))]
public sealed class Disconnect : CodeActivity
{
    [LocalizedPluginDisplayName("plugin_display_name", typeof(Disconnect))]
    [LocalizedCategory("Main", typeof(Disconnect))]
    [LocalizedDisplayName("Alias", typeof(Disconnect))]
    [LocalizedDescription("Description_Alias", typeof(Disconnect))]
    [RequiredArgument]
    public InArgument<string> Alias { get; set; }

    public Disconnect()
    {
        DisplayName = $"{Resources.plugin_display_name}:{Resources.ActivityDisplayName_Disconnect}";
    }

    /// <summary>
    /// The disconnect finishes before Execute returns, unlike the activities that return a Task.
    /// </summary>
    protected override void Execute(CodeActivityContext context)
    {
        Plgn_oracledb_Object.Work.Plgn_oracledb.disconnect(Alias.Get(context));
    }
}
