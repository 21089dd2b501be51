/*
 * Connects a FogBugz tracker to the host as a task extension. The constructor loads the
 * configuration file and, only when it is found, sets the default attribute prefix, hands the
 * configuration to the base class and builds a FogBugZHandler, which logs in at once. The
 * overrides check mConfig or mHandler first and return, return null or throw instead of failing.
 * Branch names map to task numbers through the configured prefix, tasks open in the default
 * browser, task loading and check-in logging go through the handler, and UnloadExtension ends the
 * session.
 */
namespace Codice.Client.Extension
{
    using System.Diagnostics;

    using log4net;

    using System;

    public class FogBugZExtension : OperationPlasticExtension
    {
        private static readonly ILog mLog = LogManager.GetLogger("extensions");

        private FogBugZExtensionConfiguration mConfig;

        private FogBugZHandler mHandler;

        /// <summary>
        /// Public and static so the GUI configuration class opens the same file this extension
        /// reads.
        /// </summary>
        public static string Configfile = "fogbugzextension.conf";

        public FogBugZExtension()
        {
            try
            {
                var configFileWasFound = false;
                // LoadConfig reports through the out flag whether the file exists; the flag, not
                // the returned object, decides whether setup goes on.
                mConfig = (FogBugZExtensionConfiguration)ExtensionServices.LoadConfig(Configfile, typeof(FogBugZExtensionConfiguration), out configFileWasFound);
                if (!configFileWasFound)
                {
                    mLog.WarnFormat("Unable to load configuration file: {0}", Configfile);
                    // Leaves mHandler null, so LoadTask returns null and LogCheckinOnTask records
                    // nothing.
                    return;
                }
                mConfig.SetDefaultAttributePrefix("fogbugz");
                mBaseConfig = mConfig;
                mHandler = new FogBugZHandler(mConfig);
            }
            catch (Exception ex)
            {
                // The error is logged, not rethrown, so the extension still loads with whatever
                // fields were already set.
                mLog.ErrorFormat("FogBugZExtension: {0}\n\t{1}", ex.Message, ex.StackTrace);
            }
        }

        public override ExtensionCapabilities LoadExtension()
        {
            return ExtensionCapabilities.Task;
        }

        public override string GetName()
        {
            return "FogBugZ Extension";
        }

        public override void UnloadExtension()
        {
            if (mHandler != null)
            {
                mHandler.Logout();
            }
        }

        public override void TaskActionForBranch(string fullBranchName, string repName)
        {
            if (mConfig == null)
                return;

            // A result of -1 means no task number could be taken from the branch name, and nothing
            // is opened.
            int taskId = ExtensionServices.GetTaskNumberFromBranch(fullBranchName, mConfig.BranchPrefix);

            if (taskId != -1)
            {
                OpenTask(taskId.ToString(), repName);
            }
        }

        public override PlasticTaskConfiguration[] GetTaskConfiguration(string task)
        {
            if (mConfig == null)
            {
                throw new CmExtensionException("EXTENSION_INVALID_CONF");
            }

            PlasticTaskConfiguration oPTC = new PlasticTaskConfiguration();
            oPTC.PlasticPrefix = mConfig.BranchPrefix;

            try
            {
                // Non-numeric text such as "abc", an empty string, or a number too large for a
                // long all end up as INVALID_TASK carrying the original text.
                oPTC.TaskId = long.Parse(task);
            }
            catch
            {
                throw new CmExtensionException("INVALID_TASK", task);
            }

            return new PlasticTaskConfiguration[] { oPTC };
        }

        public override PlasticTask[] LoadTask(string[] ids, string repName)
        {
            if (mHandler == null)
                return null;

            return mHandler.GetTasksById(ids);
        }

        public override void OpenTask(string id, string repName)
        {
            if (mConfig == null)
                return;

            // TaskUrl is a format string whose {0} receives the id, and the result is appended to
            // HttpUrl before the shell opens it.
            Process.Start(mConfig.HttpUrl + string.Format(mConfig.TaskUrl, id));
        }

        protected override void LogCheckinOnTask(string taskId, PlasticChangeset cset)
        {
            try
            {
                if (mHandler != null)
                {
                    // One check-in is logged per item, all with the same changeset and previous
                    // changeset ids; an exception stops the remaining items.
                    foreach (PlasticItem item in cset.Items)
                    {
                        mHandler.LogCommit(taskId,
                                           item.Name,
                                           cset.Repository,
                                           cset.Id.ToString(),
                                           cset.PrevCsetId.ToString());
                    }
                }
            }
            catch(Exception ex)
            {
                mLog.ErrorFormat("FogBugZExtension: {0}\n\t{1}", ex.Message, ex.StackTrace);
            }
        }
    }
}
