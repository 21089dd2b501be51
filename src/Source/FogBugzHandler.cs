/*
 * Wraps the FogBugz API client: the constructor builds it from HttpUrl plus ApiUrl and logs in
 * once, and later calls reuse that session until Logout. Task lookup sends one search for all ids
 * and maps the returned case XML back onto the caller's id order, and each check-in is posted as a
 * newCheckin command. Every public method catches and logs its exceptions, so callers get null or
 * nothing instead of an error.
 */
namespace Codice.Client.Extension
{
    using System;
    using System.Collections;
    using System.Xml;

    using log4net;

    internal class FogBugZHandler
    {
        private static readonly ILog mLog = LogManager.GetLogger("extensions");

        IFBApi mApi;

        string mLoginToken = string.Empty;

        public FogBugZHandler(FogBugZExtensionConfiguration config)
        {
            try
            {
                string fullUrl = config.HttpUrl + config.ApiUrl;
                mApi = new FBApi(fullUrl, config.User, config.Password);
                if (mApi != null)
                {
                    mApi.Login(config.User, config.Password);
                }
            }
            catch (Exception ex)
            {
                // mApi is assigned before Login, so a failed login still leaves a client that
                // later calls use.
                mLog.ErrorFormat("FogBugZExtension: {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
            }
        }

        public void Logout()
        {
            try
            {
                if (mApi != null)
                {
                    mApi.Logout();
                }
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("FogBugZExtension: {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
            }
        }

        public PlasticTask[] GetTasksById(string[] ids)
        {
            try
            {
                // Slots follow the order of ids; an id with no returned case stays null, so ids
                // {"7","12"} with only case 12 found give {null, case 12}.
                PlasticTask[] tasks = new PlasticTask[ids.Length];
                string sIds = ExtensionServices.ConcatTaskIds(ids);

                // This check comes after the array is built, yet returns null rather than the
                // empty array.
                if (mApi == null)
                    return null;

                string xml = mApi.Search(sIds, "ixBug,sTitle,sStatus,sEvent,sPersonAssignedTo,sLatestTextSummary");

                XmlDocument doc = new XmlDocument();
                // With no resolver, external resources named in the response are not fetched while
                // parsing.
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                XmlNodeList cases = doc.SelectNodes("/response/cases/case");
                for (int i = 0; i < cases.Count; i++)
                {
                    XmlNode item = cases.Item(i);
                    PlasticTask t = new PlasticTask();

                    // A missing field makes SelectSingleNode return null, and the exception from
                    // InnerText makes the whole lookup return null.
                    t.Id = item.SelectSingleNode("ixBug").InnerText;
                    t.Title = item.SelectSingleNode("sTitle").InnerText;
                    t.Owner = item.SelectSingleNode("sPersonAssignedTo").InnerText;
                    t.Status = item.SelectSingleNode("sStatus").InnerText;
                    t.Description = item.SelectSingleNode("sLatestTextSummary").InnerText;

                    for (int j = 0; j < ids.Length; j++)
                    {
                        // Matching is exact string comparison, so "007" does not match "7", and
                        // with a repeated id only its first position is filled.
                        if (ids[j] == t.Id)
                        {
                            tasks[j] = t;
                            break;
                        }
                    }
                }

                return tasks;
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("FogBugZExtension: {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
            }
            return null;
        }

        public void LogCommit(string bugId, string file, string repository,
                               string changeset, string prevChangeset)
        {
            try
            {
                if (mApi != null)
                {
                    // The keys are the argument names the newCheckin command takes.
                    Hashtable args = new Hashtable();
                    args["sFile"] = file;
                    args["sRepo"] = repository;
                    args["ixBug"] = bugId;
                    args["sNew"] = changeset;
                    args["sPrev"] = prevChangeset;
                    mApi.Cmd("newCheckin", args);
                }
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("FogBugZExtension: {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
            }
        }
    }
}
