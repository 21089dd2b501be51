// Stand-in for the Plastic SCM client's extension API (the host): only what the FogBugz extension calls.
namespace Codice.Client.Extension
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    public enum ExtensionCapabilities
    {
        Task
    }

    public enum ExtensionWorkingMode
    {
        TaskOnBranch,
        TaskOnChangeset
    }

    public class PlasticTask
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Owner { get; set; }
        public string Status { get; set; }
        public string Description { get; set; }
    }

    public class PlasticTaskConfiguration
    {
        public string PlasticPrefix { get; set; }
        public long TaskId { get; set; }
    }

    public class PlasticItem
    {
        public string Name { get; set; }
    }

    public class PlasticChangeset
    {
        public long Id { get; set; }
        public long PrevCsetId { get; set; }
        public string Repository { get; set; }
        public PlasticItem[] Items { get; set; }
    }

    public class CmExtensionException : Exception
    {
        public CmExtensionException(string key, params object[] args)
            : base(args.Length == 0 ? key : key + ": " + string.Join(", ", args))
        {
        }
    }

    public interface ITestConnection
    {
        void TestConnection(BaseExtensionConfiguration config);
    }

    public class BaseExtensionConfiguration
    {
        public string BranchPrefix = string.Empty;
        public ExtensionWorkingMode WorkingMode = ExtensionWorkingMode.TaskOnBranch;
        public string AttributePrefix;

        public void SetDefaultAttributePrefix(string prefix)
        {
            if (string.IsNullOrEmpty(AttributePrefix))
            {
                AttributePrefix = prefix;
            }
        }
    }

    public static class ExtensionServices
    {
        public static BaseExtensionConfiguration LoadConfig(string file, Type type, out bool found)
        {
            found = File.Exists(file);
            if (!found)
            {
                return null;
            }

            using (FileStream stream = File.OpenRead(file))
            {
                return (BaseExtensionConfiguration)new XmlSerializer(type).Deserialize(stream);
            }
        }

        public static BaseExtensionConfiguration LoadConfig(string file, Type type)
        {
            bool found;
            BaseExtensionConfiguration config = LoadConfig(file, type, out found);
            if (!found)
            {
                throw new FileNotFoundException("Configuration file not found", file);
            }
            return config;
        }

        public static void SaveConfig(string file, BaseExtensionConfiguration config)
        {
            using (FileStream stream = File.Create(file))
            {
                new XmlSerializer(config.GetType()).Serialize(stream, config);
            }
        }

        public static int GetTaskNumberFromBranch(string fullBranchName, string prefix)
        {
            string name = fullBranchName.Substring(fullBranchName.LastIndexOf('/') + 1);
            int number;
            if (name.StartsWith(prefix) && int.TryParse(name.Substring(prefix.Length), out number))
            {
                return number;
            }
            return -1;
        }

        public static string ConcatTaskIds(string[] ids)
        {
            return string.Join(",", ids);
        }
    }

    public abstract class OperationPlasticExtension
    {
        protected BaseExtensionConfiguration mBaseConfig;

        public abstract ExtensionCapabilities LoadExtension();
        public abstract string GetName();
        public abstract void UnloadExtension();
        public abstract void TaskActionForBranch(string fullBranchName, string repName);
        public abstract PlasticTaskConfiguration[] GetTaskConfiguration(string task);
        public abstract PlasticTask[] LoadTask(string[] ids, string repName);
        public abstract void OpenTask(string id, string repName);
        protected abstract void LogCheckinOnTask(string taskId, PlasticChangeset cset);

        public void LogCheckinResult(PlasticChangeset cset, List<PlasticTask> tasks)
        {
            foreach (PlasticTask task in tasks)
            {
                LogCheckinOnTask(task.Id, cset);
            }
        }
    }
}
