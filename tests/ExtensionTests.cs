/*
 * Tests the FogBugz extension against a local FogBugzServer that serves one person and two cases
 * from an XML file. Each test gets a fresh temporary working directory and server from the
 * constructor, which Dispose tears down. Tests call WriteConf before creating an extension or GUI
 * object, then check task lookup, login tokens, check-in logging, connection testing and the
 * configuration panel, mostly through the server's recorded state. Parallel runs are turned off
 * for the assembly because each test changes the process-wide current directory and binds its own
 * port.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Codice.Client.Extension.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Windows.Forms;

    using FogBugz;

    using Xunit;

    public class ExtensionTests : IDisposable
    {
        /// <summary>
        /// Captured when the field is initialised, before the constructor switches directories, so
        /// Dispose can restore it.
        /// </summary>
        private string mPreviousDirectory = Environment.CurrentDirectory;

        private string mDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        private FogBugzServer mServer;

        private int mPort;

        public ExtensionTests()
        {
            Directory.CreateDirectory(mDirectory);
            // From here on, relative paths such as "data.xml" and the extension's configuration
            // file resolve inside the temporary directory.
            Environment.CurrentDirectory = mDirectory;
            File.WriteAllText("data.xml", "<fogbugz><person email='dev@example.com' password='secret'/>"
                + "<case ixBug='12' sTitle='Crash on save' sStatus='Active' sPersonAssignedTo='Ann' sLatestTextSummary='It crashes'/>"
                + "<case ixBug='13' sTitle='Slow load' sStatus='Resolved' sPersonAssignedTo='Bob' sLatestTextSummary='Takes long'/>"
                + "</fogbugz>");
            // Binding to port 0 lets the OS pick a free loopback port. The listener is stopped at
            // once so the server can bind the same number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            mPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            mServer = new FogBugzServer(mPort, "data.xml");
            mServer.Start();
        }

        public void Dispose()
        {
            // The server is stopped before its data file's directory is deleted.
            mServer.Stop();
            Environment.CurrentDirectory = mPreviousDirectory;
            Directory.Delete(mDirectory, true);
        }

        [Fact]
        public void TaskConfigurationNeedsTheConfFileAndANumber()
        {
            // This instance is created before any configuration file exists. The test expects
            // LoadTask to give null rather than throw, and GetTaskConfiguration to throw with the
            // EXTENSION_INVALID_CONF key.
            FogBugZExtension inert = new FogBugZExtension();
            Assert.Null(inert.LoadTask(new[] { "12" }, "code"));
            Exception error = Assert.Throws<CmExtensionException>(() => inert.GetTaskConfiguration("12"));
            Assert.Contains("EXTENSION_INVALID_CONF", error.Message);

            WriteConf("secret");
            // A new instance is made after WriteConf, so it runs with the written file present.
            FogBugZExtension extension = new FogBugZExtension();
            // Expects the BranchPrefix "fb" as the prefix and the id text "12" parsed to 12. A
            // non-numeric id such as "abc" must throw INVALID_TASK instead.
            PlasticTaskConfiguration config = extension.GetTaskConfiguration("12").Single();
            Assert.Equal("fb", config.PlasticPrefix);
            Assert.Equal(12, config.TaskId);
            error = Assert.Throws<CmExtensionException>(() => extension.GetTaskConfiguration("abc"));
            Assert.Contains("INVALID_TASK", error.Message);
        }

        [Fact]
        public void LoadedExtensionShowsTasksInTheOrderAskedAndLogsOffOnUnload()
        {
            WriteConf("secret");
            FogBugZExtension extension = new FogBugZExtension();
            Assert.Equal(ExtensionCapabilities.Task, extension.LoadExtension());
            // Loading is expected to log in once, leaving exactly one token on the server.
            // UnloadExtension must log it off again.
            Assert.Single(mServer.Tokens);

            // Ids 13, 99 and 12 must come back as three entries in the order asked. The unknown 99
            // becomes a null slot rather than being dropped.
            PlasticTask[] tasks = extension.LoadTask(new[] { "13", "99", "12" }, "code");
            Assert.Equal(3, tasks.Length);
            Assert.Equal(new[] { "13", "Slow load", "Bob", "Resolved", "Takes long" },
                new[] { tasks[0].Id, tasks[0].Title, tasks[0].Owner, tasks[0].Status, tasks[0].Description });
            Assert.Null(tasks[1]);
            Assert.Equal("Crash on save", tasks[2].Title);

            extension.UnloadExtension();
            Assert.Empty(mServer.Tokens);
        }

        [Fact]
        public void CheckinIsLoggedOnItsTaskOncePerItem()
        {
            WriteConf("secret");
            PlasticChangeset cset = new PlasticChangeset
            {
                Id = 7,
                PrevCsetId = 6,
                Repository = "code",
                Items = new[] { new PlasticItem { Name = "/src/a.cs" }, new PlasticItem { Name = "/src/b.cs" } }
            };
            // The stub's LogCheckinResult calls LogCheckinOnTask once per task. Here one task and
            // two items should yield two check-ins on case 12.
            new FogBugZExtension().LogCheckinResult(cset, new List<PlasticTask> { new PlasticTask { Id = "12" } });

            Assert.Equal(new[] { "/src/a.cs", "/src/b.cs" }, mServer.Checkins["12"].Select(checkin => checkin["sFile"]));
            // Every check-in must carry repository "code", new changeset 7, previous changeset 6
            // and bug 12, joined here as "code 7 6 12".
            Assert.All(mServer.Checkins["12"], checkin => Assert.Equal("code 7 6 12",
                string.Join(" ", checkin["sRepo"], checkin["sNew"], checkin["sPrev"], checkin["ixBug"])));
        }

        [Fact]
        public void TestConnectionReportsWrongCredentials()
        {
            WriteConf("wrong");
            // With a wrong password, loading tasks is expected to return null rather than throw.
            Assert.Null(new FogBugZExtension().LoadTask(new[] { "12" }, "code"));

            FogBugZExtensionConfiguration config = new FogBugZExtensionConfiguration();
            config.HttpUrl = "http://127.0.0.1:" + mPort + "/";
            config.User = "dev@example.com";
            config.Password = "wrong";
            // The error message must be exactly this text, so its wording is part of the contract.
            Exception error = Assert.ThrowsAny<Exception>(() => new FogBugZTestConnection().TestConnection(config));
            Assert.Equal("Incorrect password or username", error.Message);

            config.Password = "secret";
            new FogBugZTestConnection().TestConnection(config);
            // A successful test connection must not leave a login token behind.
            Assert.Empty(mServer.Tokens);
        }

        [Fact]
        public void ConfigurationPanelShowsValidatesAndSavesTheSettings()
        {
            WriteConf("wrong");
            FogBugzGuiConfiguration gui = new FogBugzGuiConfiguration();
            // The configuration file exists, so the panel is filled from it before the text boxes
            // are read.
            BaseConfigurationPanel panel = gui.GetConfigurationPanel();
            Assert.Equal("http://127.0.0.1:" + mPort + "/", Field(panel, "serverTextbox").Text);
            Assert.Equal("dev@example.com", Field(panel, "userTextBox").Text);
            Assert.Equal("wrong", Field(panel, "passwordTextBox").Text);

            bool dirty = false;
            panel.ConfigurationDirty += delegate { dirty = true; };
            // Expects editing the password box to raise ConfigurationDirty.
            Field(panel, "passwordTextBox").Text = "secret";
            Assert.True(dirty);
            FogBugZExtensionConfiguration config = (FogBugZExtensionConfiguration)panel.GetConfiguration();
            Assert.Equal("secret", config.Password);
            // The test never edits these two fields, so they must carry over from the loaded file.
            Assert.Equal("/fogbugz/api.asp", config.ApiUrl);
            Assert.Equal("/fogbugz/default.asp?{0}", config.TaskUrl);

            Field(panel, "userTextBox").Text = string.Empty;
            // SaveConfiguration reads GetRawConfigurationPanel() again. These edits only count if
            // that call returns the same panel shown above.
            Exception error = Assert.ThrowsAny<Exception>(() => gui.SaveConfiguration());
            // Expects the empty field's label in the message, as CheckField's "The field '{0}' can
            // not be empty" format would give.
            Assert.Contains("User:", error.Message);

            Field(panel, "userTextBox").Text = "dev@example.com";
            gui.SaveConfiguration();
            // Reaching the case with a new extension shows the saved file now holds the corrected
            // password.
            Assert.Equal("Crash on save", new FogBugZExtension().LoadTask(new[] { "12" }, "code")[0].Title);
        }

        private static Control Field(Control panel, string name)
        {
            // Searches nested controls too. Single throws if the name matches no control or more
            // than one.
            return panel.Controls.Find(name, true).Single();
        }

        private void WriteConf(string password)
        {
            File.WriteAllText(FogBugZExtension.Configfile, string.Format(
                "<FogBugZExtensionConfiguration><BranchPrefix>fb</BranchPrefix>"
                + "<HttpUrl>http://127.0.0.1:{0}/</HttpUrl><ApiUrl>/fogbugz/api.asp</ApiUrl>"
                + "<TaskUrl>/fogbugz/default.asp?{{0}}</TaskUrl><User>dev@example.com</User>"
                + "<Password>{1}</Password></FogBugZExtensionConfiguration>", mPort, password));
        }
    }
}
