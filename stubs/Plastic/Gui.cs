// Stand-in for the Plastic SCM client's extension API (the host): its controls and configuration screen.
namespace Codice.I3
{
    using System.Windows.Forms;

    public class I3Label : Label
    {
        public bool AutoWidth { get; set; }
    }

    public class I3TextBox : TextBox
    {
        public int DelayedTextChangedMilliseconds { get; set; }
    }
}

namespace Codice.Client.Extension
{
    using System;
    using System.Windows.Forms;

    using Codice.I3;

    public abstract class BaseConfigurationPanel : UserControl
    {
        protected Panel topPanel = new Panel();
        protected Panel mediumPanel = new Panel();
        protected RadioButton taskOnBranchRadioButton = new RadioButton();
        protected RadioButton taskOnChangesetRadioButton = new RadioButton();
        protected I3Label i3Label1 = new I3Label();
        protected I3TextBox branchPrefixTextBox = new I3TextBox();
        protected Button i3Button1 = new Button();
        protected Button testConnectionButton = new Button();
        protected Label separatorLabel = new Label();

        public event EventHandler ConfigurationDirty;

        public event EventHandler TestConnectionClicked;

        protected BaseConfigurationPanel()
        {
            taskOnBranchRadioButton.Text = "Task on branch";
            taskOnBranchRadioButton.Checked = true;
            taskOnBranchRadioButton.SetBounds(10, 8, 160, 22);
            taskOnChangesetRadioButton.Text = "Task on changeset";
            taskOnChangesetRadioButton.SetBounds(180, 8, 180, 22);
            i3Label1.Text = "Branch prefix:";
            i3Label1.SetBounds(10, 41, 100, 20);
            branchPrefixTextBox.SetBounds(120, 38, 150, 20);
            i3Button1.Text = "Help";
            i3Button1.Enabled = false;
            i3Button1.SetBounds(380, 36, 80, 26);
            topPanel.Controls.AddRange(new Control[] {
                taskOnBranchRadioButton, taskOnChangesetRadioButton, i3Label1, branchPrefixTextBox, i3Button1 });
            topPanel.Height = 70;
            topPanel.Dock = DockStyle.Top;
            separatorLabel.BorderStyle = BorderStyle.Fixed3D;
            separatorLabel.Height = 2;
            separatorLabel.Dock = DockStyle.Top;
            testConnectionButton.Text = "Test connection";
            testConnectionButton.Size = new System.Drawing.Size(130, 26);
            testConnectionButton.Click += TestConnectionButton_Click;
            mediumPanel.Controls.Add(testConnectionButton);
            mediumPanel.Dock = DockStyle.Fill;
            Controls.AddRange(new Control[] { mediumPanel, separatorLabel, topPanel });

            branchPrefixTextBox.TextChanged += OnConfigurationDirty;
            taskOnChangesetRadioButton.CheckedChanged += OnConfigurationDirty;
        }

        public abstract BaseExtensionConfiguration GetConfiguration();

        public virtual void SetConfiguration(BaseExtensionConfiguration configuration)
        {
            branchPrefixTextBox.Text = configuration.BranchPrefix;
            taskOnChangesetRadioButton.Checked = configuration.WorkingMode == ExtensionWorkingMode.TaskOnChangeset;
            taskOnBranchRadioButton.Checked = !taskOnChangesetRadioButton.Checked;
        }

        protected void FillCommonFields(BaseExtensionConfiguration configuration)
        {
            configuration.BranchPrefix = branchPrefixTextBox.Text;
            configuration.WorkingMode = taskOnChangesetRadioButton.Checked
                ? ExtensionWorkingMode.TaskOnChangeset : ExtensionWorkingMode.TaskOnBranch;
        }

        protected virtual void ValidateFields()
        {
        }

        protected void CheckField(string label, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(string.Format("The field '{0}' can not be empty", label));
            }
        }

        protected void OnConfigurationDirty(object sender, EventArgs e)
        {
            if (ConfigurationDirty != null)
            {
                ConfigurationDirty(sender, e);
            }
        }

        private void TestConnectionButton_Click(object sender, EventArgs e)
        {
            if (TestConnectionClicked != null)
            {
                TestConnectionClicked(sender, e);
            }
        }
    }
}

namespace Codice.Client.GuiExtension
{
    using System;
    using System.Windows.Forms;

    using Codice.Client.Extension;

    public abstract class BaseGuiConfiguration
    {
        protected abstract BaseConfigurationPanel GetRawConfigurationPanel();
        protected abstract void TestConnection(BaseExtensionConfiguration configuration);
        protected abstract string GetConfigFileName();
        protected abstract Type GetConfigurationType();
        protected abstract string GetRelativeHelpURI();

        public BaseConfigurationPanel GetConfigurationPanel()
        {
            BaseConfigurationPanel panel = GetRawConfigurationPanel();
            bool found;
            BaseExtensionConfiguration config = ExtensionServices.LoadConfig(
                GetConfigFileName(), GetConfigurationType(), out found);
            if (found)
            {
                panel.SetConfiguration(config);
            }
            panel.TestConnectionClicked += Panel_TestConnectionClicked;
            return panel;
        }

        public void SaveConfiguration()
        {
            ExtensionServices.SaveConfig(GetConfigFileName(), GetRawConfigurationPanel().GetConfiguration());
        }

        private void Panel_TestConnectionClicked(object sender, EventArgs e)
        {
            try
            {
                TestConnection(GetRawConfigurationPanel().GetConfiguration());
                MessageBox.Show("Connection OK", "Test connection");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Test connection failed");
            }
        }
    }
}
