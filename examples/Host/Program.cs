// Does the scripting host's part and no more: composes the plugin's MEF exports from this folder,
// sets its debug pane, and runs one command or activity a line of standard input, fields separated
// by tabs: the command's or activity's name, then name=value arguments.
using System;
using System.Activities;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using XHE.Plugin;

var container = new CompositionContainer(new DirectoryCatalog(AppContext.BaseDirectory, "Plgn_oracledb_Object.dll"));
PluginBase plugin = container.GetExportedValue<PluginBase>();
Dictionary<string, Activity> activities = container.GetExportedValues<Activity>().ToDictionary(a => a.GetType().Name);
PluginBase._Connector = new DebugPane();
Console.WriteLine(plugin.GetFullName("en"));
Console.WriteLine(string.Join(", ", plugin.Commands.Select(c => c.Name)));
Console.WriteLine(string.Join(", ", activities.Values.Select(a => a.DisplayName)));

string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Length == 0)
    {
        continue;
    }
    string[] fields = line.Split('\t');
    try
    {
        string[][] pairs = fields.Skip(1).Select(f => f.Split('=', 2)).ToArray();
        if (activities.TryGetValue(fields[0], out Activity activity))
        {
            IDictionary<string, object> outputs = WorkflowInvoker.Invoke(activity, pairs.ToDictionary(p => p[0], p => (object)p[1]));
            object result = null;
            if (outputs.TryGetValue("Result", out object task))
            {
                await (Task)task;
                result = task.GetType().GetProperty("Result").GetValue(task);
            }
            Console.WriteLine(result);
        }
        else
        {
            var arguments = new NameValueCollection();
            foreach (string[] pair in pairs)
            {
                arguments.Add(pair[0], pair[1]);
            }
            Console.WriteLine(await plugin.RunCommand(fields[0], arguments));
        }
    }
    catch (Exception e)
    {
        PluginBase._Connector.AddErrorToDebugPane(e.Message);
    }
}

sealed class DebugPane : IConnector
{
    public void AddErrorToDebugPane(string message)
    {
        Console.Error.WriteLine(message);
    }
}
