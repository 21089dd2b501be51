// The host's part: creates the FogBugz extension as the Plastic SCM client does and runs one job per command.
namespace Codice.Client.Extension.Example
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using log4net.Config;

    /// <summary>
    /// Runs one command per process: Main creates the extension and calls LoadExtension, Run
    /// dispatches on the first argument, and UnloadExtension runs in finally. Exit codes are 2 with
    /// no arguments, 1 when the command throws and 0 otherwise, including an unknown command, which
    /// only prints the usage.
    /// </summary>
    public static class Program
    {
        private const string Usage = "usage: example.exe load ID... | taskconfig TASK | open ID | branch BRANCH"
            + " | checkin TASK REPO CSET PREV FILE... | test | configure";

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for the configure command's window.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // Sets up log4net with a console appender so the extension's log output appears beside
            // this program's own output.
            BasicConfigurator.Configure();
            if (args.Length == 0)
            {
                Console.WriteLine(Usage);
                return 2;
            }

            FogBugZExtension extension = new FogBugZExtension();
            Console.WriteLine("{0} loaded, capabilities: {1}", extension.GetName(), extension.LoadExtension());
            try
            {
                Run(extension, args[0], args.Skip(1).ToArray());
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
                return 1;
            }
            finally
            {
                extension.UnloadExtension();
            }
        }

        private static void Run(FogBugZExtension extension, string command, string[] args)
        {
            switch (command)
            {
                case "load":
                    PlasticTask[] tasks = extension.LoadTask(args, "default");
                    if (tasks == null)
                    {
                        Console.WriteLine("No tasks loaded");
                        break;
                    }
                    // Reads the result by position, so it relies on LoadTask returning one slot
                    // per ID in the same order. For load 3 7 with 7 unknown, the null second slot
                    // prints 7: not found.
                    for (int i = 0; i < args.Length; i++)
                    {
                        Console.WriteLine(tasks[i] == null
                            ? string.Format("{0}: not found", args[i])
                            : string.Format("{0}: {1} | owner: {2} | status: {3} | {4}", tasks[i].Id,
                                tasks[i].Title, tasks[i].Owner, tasks[i].Status, tasks[i].Description));
                    }
                    break;
                case "taskconfig":
                    // A missing argument here or in the other commands raises
                    // IndexOutOfRangeException, which Main reports as an error with exit code 1.
                    foreach (PlasticTaskConfiguration config in extension.GetTaskConfiguration(args[0]))
                    {
                        Console.WriteLine("branch prefix: {0}, task id: {1}", config.PlasticPrefix, config.TaskId);
                    }
                    break;
                case "open":
                    extension.OpenTask(args[0], "default");
                    Console.WriteLine("Opened task {0}", args[0]);
                    break;
                case "branch":
                    extension.TaskActionForBranch(args[0], "default");
                    Console.WriteLine("Branch {0} done", args[0]);
                    break;
                case "checkin":
                    // Arguments are TASK, REPO, CSET, PREV, then file names. Both ids have to
                    // parse as long or FormatException ends the run with exit code 1, and each
                    // item carries only its name.
                    PlasticChangeset cset = new PlasticChangeset();
                    cset.Repository = args[1];
                    cset.Id = long.Parse(args[2]);
                    cset.PrevCsetId = long.Parse(args[3]);
                    cset.Items = args.Skip(4).Select(name => new PlasticItem { Name = name }).ToArray();
                    // The task passed on holds only its id; no lookup is done first.
                    extension.LogCheckinResult(cset, new List<PlasticTask> { new PlasticTask { Id = args[0] } });
                    Console.WriteLine("Changeset {0} logged on task {1}", cset.Id, args[0]);
                    break;
                case "test":
                    // Loads the saved configuration file afresh and tests it; any failure surfaces
                    // as an exception reported by Main.
                    new FogBugZTestConnection().TestConnection(ExtensionServices.LoadConfig(
                        FogBugZExtension.Configfile, typeof(FogBugZExtensionConfiguration)));
                    Console.WriteLine("Connection OK");
                    break;
                case "configure":
                    Configure();
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }

        private static void Configure()
        {
            FogBugzGuiConfiguration gui = new FogBugzGuiConfiguration();
            BaseConfigurationPanel panel = gui.GetConfigurationPanel();
            panel.Dock = DockStyle.Fill;
            Button save = new Button();
            save.Text = "Save";
            save.Dock = DockStyle.Bottom;
            save.Enabled = false;
            // Save stays disabled until the panel reports a change. It is disabled again only
            // after a save that does not throw, so a failed save can be retried.
            panel.ConfigurationDirty += delegate { save.Enabled = true; };
            save.Click += delegate
            {
                try
                {
                    gui.SaveConfiguration();
                    save.Enabled = false;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Save");
                }
            };

            Form form = new Form();
            form.Text = "FogBugz extension configuration";
            // Sizes the window to the panel plus the button so the panel opens at its own size.
            form.ClientSize = new System.Drawing.Size(panel.Width, panel.Height + save.Height);
            form.Controls.AddRange(new Control[] { panel, save });
            // Blocks until the window is closed, after which Main unloads the extension.
            Application.Run(form);
        }
    }
}
