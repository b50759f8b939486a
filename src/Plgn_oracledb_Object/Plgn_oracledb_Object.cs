/*
 * Exposes the Oracle helpers to the host as named text commands. The host calls RunCommand with a
 * command name and a NameValueCollection of string arguments. Each case reads its arguments by
 * key, passes them through StringObjectConverter.convert_from_string<string>, and runs the
 * matching static method of Work.Plgn_oracledb on the thread pool. The result is turned back into
 * a string with convert_to_string. Connections opened by "connect" are kept under an alias by the
 * helper layer, so the query commands and "disconnect" need an earlier successful "connect" with
 * the same alias; without one they get the helper's fixed fallback values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using Plgn_oracledb_Object.Work.Helper;
using XHE.Plugin;
using XHEPluginsCommon;
using XHEPluginsCommon.Attributes;

namespace Plgn_oracledb_Object
{
    [Plugin]
    [Export(typeof(PluginBase))]
    public sealed class Plgn_oracledb_Object : PluginBase
    {
        /// <summary>
        /// Command names the host can route to RunCommand; each string here has to match a case
        /// label in the switch below, or the command falls to the default branch.
        /// </summary>
        public override ICollection<PluginCommandInfo> Commands { get; } = new[]
        {
                new PluginCommandInfo("connect"),
                new PluginCommandInfo("disconnect"),
                new PluginCommandInfo("execute_query"),
                new PluginCommandInfo("execute_scalar"),
                new PluginCommandInfo("execute_non_query"),
                new PluginCommandInfo("call_stored_procedure")
        };

        /// <summary>
        /// Hands the project's resource manager to PluginBase so the base class can reach the
        /// localized texts.
        /// </summary>
        public Plgn_oracledb_Object() : base(Properties.Resources.ResourceManager) { }

        public override string GetFullName(string language)
        {
            return "Plgn_oracledb";
        }

        public override int PluginContentFlags
        {
            get
            {
                return 9;
            }
        }

        /// <summary>
        /// Both arguments are checked before dispatch, so a null command or collection throws
        /// ArgumentNullException rather than returning "command not found". A key missing from args
        /// reads as null from the NameValueCollection indexer and is passed on through the
        /// converter.
        /// </summary>
        public override async Task<string> RunCommand(string command, NameValueCollection args)
        {
            if(command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if(args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            switch(command)
            {
                // nameof yields the literal "InitTest", so this case matches that command string
                // even though it is not listed in Commands; it returns an empty string once the
                // call completes.
                case nameof(InitTest):
                    await InitTest();
                    return "";
                case "connect":
                    // Task.Run with an async lambda unwraps to the inner Task<bool>. ContinueWith
                    // runs whether or not that task faulted, and on failure x.Result rethrows the
                    // error wrapped in an AggregateException, which the outer await then surfaces.
                    return await Task.Run(async () =>
                    {
                        return await Work.Plgn_oracledb.connect(StringObjectConverter.convert_from_string<string>(args["alias"]),
                                                                StringObjectConverter.convert_from_string<string>(args["connection_string"]));
                    }).ContinueWith(x =>
                    {
                        return StringObjectConverter.convert_to_string(x.Result);
                    });
                case "disconnect":
                    // disconnect produces no value, so an empty string is returned after the
                    // helper has run.
                    await Task.Run(() =>
                    {
                        Work.Plgn_oracledb.disconnect(StringObjectConverter.convert_from_string<string>(args["alias"]));
                    });
                    return "";
                case "execute_query":
                    return await Task.Run(async () =>
                    {
                        return await Work.Plgn_oracledb.execute_query(StringObjectConverter.convert_from_string<string>(args["alias"]),
                                                                      StringObjectConverter.convert_from_string<string>(args["query"]));
                    }).ContinueWith(x =>
                    {
                        return StringObjectConverter.convert_to_string(x.Result);
                    });
                case "execute_scalar":
                    return await Task.Run(async () =>
                    {
                        return await Work.Plgn_oracledb.execute_scalar(StringObjectConverter.convert_from_string<string>(args["alias"]),
                                                                       StringObjectConverter.convert_from_string<string>(args["query"]));
                    }).ContinueWith(x =>
                    {
                        return StringObjectConverter.convert_to_string(x.Result);
                    });
                case "execute_non_query":
                    return await Task.Run(async () =>
                    {
                        return await Work.Plgn_oracledb.execute_non_query(StringObjectConverter.convert_from_string<string>(args["alias"]),
                                                                          StringObjectConverter.convert_from_string<string>(args["query"]));
                    }).ContinueWith(x =>
                    {
                        return StringObjectConverter.convert_to_string(x.Result);
                    });
                case "call_stored_procedure":
                    return await Task.Run(async () =>
                    {
                        // parameters is passed on as one raw string; it is split into name=value
                        // pairs in OracleTools.CallStoredProcedure.
                        return await Work.Plgn_oracledb.call_stored_procedure(StringObjectConverter.convert_from_string<string>(args["alias"]),
                                                                              StringObjectConverter.convert_from_string<string>(args["procedure_name"]),
                                                                              StringObjectConverter.convert_from_string<string>(args["parameters"]));
                    }).ContinueWith(x =>
                    {
                        return StringObjectConverter.convert_to_string(x.Result);
                    });
                // Unknown names return this text as a normal result instead of throwing.
                default:
                    return "command not found";
            }
        }
    }
}
