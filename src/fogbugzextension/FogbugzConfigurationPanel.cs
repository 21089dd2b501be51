/*
 * Edits a FogBugz extension configuration: the server URL, user and password here, plus the common
 * fields the base panel fills and reads. InitializeComponent loads the layout from resources and
 * places the six labels and text boxes in the base panel's mediumPanel. Editing any of the three
 * text boxes reports the panel as changed. GetConfiguration validates the fields, builds a
 * configuration from them and copies ApiUrl and TaskUrl from the saved config file.
 * SetConfiguration puts stored values back into the boxes.
 */
using System;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;

using Codice.I3;

namespace Codice.Client.Extension
{
    public class FogBugzConfigurationPanel : BaseConfigurationPanel
    {
        private Codice.I3.I3Label i3Label2;
        private Codice.I3.I3TextBox serverTextbox;
        private Codice.I3.I3TextBox userTextBox;
        private Codice.I3.I3TextBox passwordTextBox;
        private Codice.I3.I3Label serverLabel;
        private Codice.I3.I3Label userLabel;
        private Codice.I3.I3Label passwordLabel;

        private System.ComponentModel.IContainer components = null;

        public FogBugzConfigurationPanel()
        {
            InitializeComponent();

            // This runs after InitializeComponent, which sets PasswordChar from resources, so this
            // value replaces that one.
            passwordTextBox.PasswordChar = '\u25cf';
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(FogBugzConfigurationPanel));
            this.i3Label2 = new Codice.I3.I3Label();
            this.serverLabel = new Codice.I3.I3Label();
            this.serverTextbox = new Codice.I3.I3TextBox();
            this.userLabel = new Codice.I3.I3Label();
            this.passwordLabel = new Codice.I3.I3Label();
            this.userTextBox = new Codice.I3.I3TextBox();
            this.passwordTextBox = new Codice.I3.I3TextBox();
            this.topPanel.SuspendLayout();
            this.mediumPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.Name = "topPanel";
            // 
            // mediumPanel
            // 
            this.mediumPanel.Controls.Add(this.passwordTextBox);
            this.mediumPanel.Controls.Add(this.userTextBox);
            this.mediumPanel.Controls.Add(this.passwordLabel);
            this.mediumPanel.Controls.Add(this.userLabel);
            this.mediumPanel.Controls.Add(this.i3Label2);
            this.mediumPanel.Controls.Add(this.serverLabel);
            this.mediumPanel.Controls.Add(this.serverTextbox);
            this.mediumPanel.Name = "mediumPanel";
            this.mediumPanel.Controls.SetChildIndex(this.testConnectionButton, 0);
            this.mediumPanel.Controls.SetChildIndex(this.serverTextbox, 0);
            this.mediumPanel.Controls.SetChildIndex(this.serverLabel, 0);
            this.mediumPanel.Controls.SetChildIndex(this.i3Label2, 0);
            this.mediumPanel.Controls.SetChildIndex(this.userLabel, 0);
            this.mediumPanel.Controls.SetChildIndex(this.passwordLabel, 0);
            this.mediumPanel.Controls.SetChildIndex(this.userTextBox, 0);
            this.mediumPanel.Controls.SetChildIndex(this.passwordTextBox, 0);
            // 
            // taskOnBranchRadioButton
            // 
            this.taskOnBranchRadioButton.Name = "taskOnBranchRadioButton";
            // 
            // i3Label1
            // 
            this.i3Label1.Name = "i3Label1";
            // 
            // taskOnChangesetRadioButton
            // 
            this.taskOnChangesetRadioButton.Name = "taskOnChangesetRadioButton";
            // 
            // branchPrefixTextBox
            // 
            this.branchPrefixTextBox.Name = "branchPrefixTextBox";
            // 
            // i3Button1
            // 
            this.i3Button1.Name = "i3Button1";
            // 
            // testConnectionButton
            // 
            this.testConnectionButton.Location = ((System.Drawing.Point) (resources.GetObject("testConnectionButton.Location")));
            this.testConnectionButton.Name = "testConnectionButton";
            this.testConnectionButton.TabIndex = ((int) (resources.GetObject("testConnectionButton.TabIndex")));
            // 
            // separatorLabel
            // 
            this.separatorLabel.Name = "separatorLabel";
            // 
            // i3Label2
            // 
            this.i3Label2.AccessibleDescription = resources.GetString("i3Label2.AccessibleDescription");
            this.i3Label2.AccessibleName = resources.GetString("i3Label2.AccessibleName");
            this.i3Label2.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("i3Label2.Anchor")));
            this.i3Label2.AutoSize = ((bool) (resources.GetObject("i3Label2.AutoSize")));
            this.i3Label2.AutoWidth = false;
            this.i3Label2.BackColor = System.Drawing.Color.Transparent;
            this.i3Label2.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("i3Label2.Dock")));
            this.i3Label2.Enabled = ((bool) (resources.GetObject("i3Label2.Enabled")));
            this.i3Label2.Font = ((System.Drawing.Font) (resources.GetObject("i3Label2.Font")));
            this.i3Label2.ForeColor = System.Drawing.Color.Black;
            this.i3Label2.Image = ((System.Drawing.Image) (resources.GetObject("i3Label2.Image")));
            this.i3Label2.ImageAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("i3Label2.ImageAlign")));
            this.i3Label2.ImageIndex = ((int) (resources.GetObject("i3Label2.ImageIndex")));
            this.i3Label2.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("i3Label2.ImeMode")));
            this.i3Label2.Location = ((System.Drawing.Point) (resources.GetObject("i3Label2.Location")));
            this.i3Label2.Name = "i3Label2";
            this.i3Label2.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("i3Label2.RightToLeft")));
            this.i3Label2.Size = ((System.Drawing.Size) (resources.GetObject("i3Label2.Size")));
            this.i3Label2.TabIndex = ((int) (resources.GetObject("i3Label2.TabIndex")));
            this.i3Label2.Text = resources.GetString("i3Label2.Text");
            this.i3Label2.TextAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("i3Label2.TextAlign")));
            this.i3Label2.Visible = ((bool) (resources.GetObject("i3Label2.Visible")));
            // 
            // serverLabel
            // 
            this.serverLabel.AccessibleDescription = resources.GetString("serverLabel.AccessibleDescription");
            this.serverLabel.AccessibleName = resources.GetString("serverLabel.AccessibleName");
            this.serverLabel.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("serverLabel.Anchor")));
            this.serverLabel.AutoSize = ((bool) (resources.GetObject("serverLabel.AutoSize")));
            this.serverLabel.AutoWidth = false;
            this.serverLabel.BackColor = System.Drawing.Color.Transparent;
            this.serverLabel.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("serverLabel.Dock")));
            this.serverLabel.Enabled = ((bool) (resources.GetObject("serverLabel.Enabled")));
            this.serverLabel.Font = ((System.Drawing.Font) (resources.GetObject("serverLabel.Font")));
            this.serverLabel.ForeColor = System.Drawing.Color.Black;
            this.serverLabel.Image = ((System.Drawing.Image) (resources.GetObject("serverLabel.Image")));
            this.serverLabel.ImageAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("serverLabel.ImageAlign")));
            this.serverLabel.ImageIndex = ((int) (resources.GetObject("serverLabel.ImageIndex")));
            this.serverLabel.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("serverLabel.ImeMode")));
            this.serverLabel.Location = ((System.Drawing.Point) (resources.GetObject("serverLabel.Location")));
            this.serverLabel.Name = "serverLabel";
            this.serverLabel.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("serverLabel.RightToLeft")));
            this.serverLabel.Size = ((System.Drawing.Size) (resources.GetObject("serverLabel.Size")));
            this.serverLabel.TabIndex = ((int) (resources.GetObject("serverLabel.TabIndex")));
            this.serverLabel.Text = resources.GetString("serverLabel.Text");
            this.serverLabel.TextAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("serverLabel.TextAlign")));
            this.serverLabel.Visible = ((bool) (resources.GetObject("serverLabel.Visible")));
            // 
            // serverTextbox
            // 
            this.serverTextbox.AccessibleDescription = resources.GetString("serverTextbox.AccessibleDescription");
            this.serverTextbox.AccessibleName = resources.GetString("serverTextbox.AccessibleName");
            this.serverTextbox.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("serverTextbox.Anchor")));
            this.serverTextbox.AutoSize = ((bool) (resources.GetObject("serverTextbox.AutoSize")));
            this.serverTextbox.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("serverTextbox.BackgroundImage")));
            this.serverTextbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.serverTextbox.DelayedTextChangedMilliseconds = 250;
            this.serverTextbox.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("serverTextbox.Dock")));
            this.serverTextbox.Enabled = ((bool) (resources.GetObject("serverTextbox.Enabled")));
            this.serverTextbox.Font = ((System.Drawing.Font) (resources.GetObject("serverTextbox.Font")));
            this.serverTextbox.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("serverTextbox.ImeMode")));
            this.serverTextbox.Location = ((System.Drawing.Point) (resources.GetObject("serverTextbox.Location")));
            this.serverTextbox.MaxLength = ((int) (resources.GetObject("serverTextbox.MaxLength")));
            this.serverTextbox.Multiline = ((bool) (resources.GetObject("serverTextbox.Multiline")));
            this.serverTextbox.Name = "serverTextbox";
            this.serverTextbox.PasswordChar = ((char) (resources.GetObject("serverTextbox.PasswordChar")));
            this.serverTextbox.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("serverTextbox.RightToLeft")));
            this.serverTextbox.ScrollBars = ((System.Windows.Forms.ScrollBars) (resources.GetObject("serverTextbox.ScrollBars")));
            this.serverTextbox.Size = ((System.Drawing.Size) (resources.GetObject("serverTextbox.Size")));
            this.serverTextbox.TabIndex = ((int) (resources.GetObject("serverTextbox.TabIndex")));
            this.serverTextbox.Text = resources.GetString("serverTextbox.Text");
            this.serverTextbox.TextAlign = ((System.Windows.Forms.HorizontalAlignment) (resources.GetObject("serverTextbox.TextAlign")));
            this.serverTextbox.Visible = ((bool) (resources.GetObject("serverTextbox.Visible")));
            this.serverTextbox.WordWrap = ((bool) (resources.GetObject("serverTextbox.WordWrap")));
            this.serverTextbox.TextChanged += new System.EventHandler(this.Textbox_TextChanged);
            // 
            // userLabel
            // 
            this.userLabel.AccessibleDescription = resources.GetString("userLabel.AccessibleDescription");
            this.userLabel.AccessibleName = resources.GetString("userLabel.AccessibleName");
            this.userLabel.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("userLabel.Anchor")));
            this.userLabel.AutoSize = ((bool) (resources.GetObject("userLabel.AutoSize")));
            this.userLabel.AutoWidth = false;
            this.userLabel.BackColor = System.Drawing.Color.Transparent;
            this.userLabel.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("userLabel.Dock")));
            this.userLabel.Enabled = ((bool) (resources.GetObject("userLabel.Enabled")));
            this.userLabel.Font = ((System.Drawing.Font) (resources.GetObject("userLabel.Font")));
            this.userLabel.ForeColor = System.Drawing.Color.Black;
            this.userLabel.Image = ((System.Drawing.Image) (resources.GetObject("userLabel.Image")));
            this.userLabel.ImageAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("userLabel.ImageAlign")));
            this.userLabel.ImageIndex = ((int) (resources.GetObject("userLabel.ImageIndex")));
            this.userLabel.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("userLabel.ImeMode")));
            this.userLabel.Location = ((System.Drawing.Point) (resources.GetObject("userLabel.Location")));
            this.userLabel.Name = "userLabel";
            this.userLabel.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("userLabel.RightToLeft")));
            this.userLabel.Size = ((System.Drawing.Size) (resources.GetObject("userLabel.Size")));
            this.userLabel.TabIndex = ((int) (resources.GetObject("userLabel.TabIndex")));
            this.userLabel.Text = resources.GetString("userLabel.Text");
            this.userLabel.TextAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("userLabel.TextAlign")));
            this.userLabel.Visible = ((bool) (resources.GetObject("userLabel.Visible")));
            // 
            // passwordLabel
            // 
            this.passwordLabel.AccessibleDescription = resources.GetString("passwordLabel.AccessibleDescription");
            this.passwordLabel.AccessibleName = resources.GetString("passwordLabel.AccessibleName");
            this.passwordLabel.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("passwordLabel.Anchor")));
            this.passwordLabel.AutoSize = ((bool) (resources.GetObject("passwordLabel.AutoSize")));
            this.passwordLabel.AutoWidth = false;
            this.passwordLabel.BackColor = System.Drawing.Color.Transparent;
            this.passwordLabel.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("passwordLabel.Dock")));
            this.passwordLabel.Enabled = ((bool) (resources.GetObject("passwordLabel.Enabled")));
            this.passwordLabel.Font = ((System.Drawing.Font) (resources.GetObject("passwordLabel.Font")));
            this.passwordLabel.ForeColor = System.Drawing.Color.Black;
            this.passwordLabel.Image = ((System.Drawing.Image) (resources.GetObject("passwordLabel.Image")));
            this.passwordLabel.ImageAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("passwordLabel.ImageAlign")));
            this.passwordLabel.ImageIndex = ((int) (resources.GetObject("passwordLabel.ImageIndex")));
            this.passwordLabel.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("passwordLabel.ImeMode")));
            this.passwordLabel.Location = ((System.Drawing.Point) (resources.GetObject("passwordLabel.Location")));
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("passwordLabel.RightToLeft")));
            this.passwordLabel.Size = ((System.Drawing.Size) (resources.GetObject("passwordLabel.Size")));
            this.passwordLabel.TabIndex = ((int) (resources.GetObject("passwordLabel.TabIndex")));
            this.passwordLabel.Text = resources.GetString("passwordLabel.Text");
            this.passwordLabel.TextAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("passwordLabel.TextAlign")));
            this.passwordLabel.Visible = ((bool) (resources.GetObject("passwordLabel.Visible")));
            // 
            // userTextBox
            // 
            this.userTextBox.AccessibleDescription = resources.GetString("userTextBox.AccessibleDescription");
            this.userTextBox.AccessibleName = resources.GetString("userTextBox.AccessibleName");
            this.userTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("userTextBox.Anchor")));
            this.userTextBox.AutoSize = ((bool) (resources.GetObject("userTextBox.AutoSize")));
            this.userTextBox.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("userTextBox.BackgroundImage")));
            this.userTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.userTextBox.DelayedTextChangedMilliseconds = 250;
            this.userTextBox.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("userTextBox.Dock")));
            this.userTextBox.Enabled = ((bool) (resources.GetObject("userTextBox.Enabled")));
            this.userTextBox.Font = ((System.Drawing.Font) (resources.GetObject("userTextBox.Font")));
            this.userTextBox.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("userTextBox.ImeMode")));
            this.userTextBox.Location = ((System.Drawing.Point) (resources.GetObject("userTextBox.Location")));
            this.userTextBox.MaxLength = ((int) (resources.GetObject("userTextBox.MaxLength")));
            this.userTextBox.Multiline = ((bool) (resources.GetObject("userTextBox.Multiline")));
            this.userTextBox.Name = "userTextBox";
            this.userTextBox.PasswordChar = ((char) (resources.GetObject("userTextBox.PasswordChar")));
            this.userTextBox.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("userTextBox.RightToLeft")));
            this.userTextBox.ScrollBars = ((System.Windows.Forms.ScrollBars) (resources.GetObject("userTextBox.ScrollBars")));
            this.userTextBox.Size = ((System.Drawing.Size) (resources.GetObject("userTextBox.Size")));
            this.userTextBox.TabIndex = ((int) (resources.GetObject("userTextBox.TabIndex")));
            this.userTextBox.Text = resources.GetString("userTextBox.Text");
            this.userTextBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment) (resources.GetObject("userTextBox.TextAlign")));
            this.userTextBox.Visible = ((bool) (resources.GetObject("userTextBox.Visible")));
            this.userTextBox.WordWrap = ((bool) (resources.GetObject("userTextBox.WordWrap")));
            this.userTextBox.TextChanged += new System.EventHandler(this.Textbox_TextChanged);
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.AccessibleDescription = resources.GetString("passwordTextBox.AccessibleDescription");
            this.passwordTextBox.AccessibleName = resources.GetString("passwordTextBox.AccessibleName");
            this.passwordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("passwordTextBox.Anchor")));
            this.passwordTextBox.AutoSize = ((bool) (resources.GetObject("passwordTextBox.AutoSize")));
            this.passwordTextBox.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("passwordTextBox.BackgroundImage")));
            this.passwordTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.passwordTextBox.DelayedTextChangedMilliseconds = 250;
            this.passwordTextBox.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("passwordTextBox.Dock")));
            this.passwordTextBox.Enabled = ((bool) (resources.GetObject("passwordTextBox.Enabled")));
            this.passwordTextBox.Font = ((System.Drawing.Font) (resources.GetObject("passwordTextBox.Font")));
            this.passwordTextBox.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("passwordTextBox.ImeMode")));
            this.passwordTextBox.Location = ((System.Drawing.Point) (resources.GetObject("passwordTextBox.Location")));
            this.passwordTextBox.MaxLength = ((int) (resources.GetObject("passwordTextBox.MaxLength")));
            this.passwordTextBox.Multiline = ((bool) (resources.GetObject("passwordTextBox.Multiline")));
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.PasswordChar = ((char) (resources.GetObject("passwordTextBox.PasswordChar")));
            this.passwordTextBox.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("passwordTextBox.RightToLeft")));
            this.passwordTextBox.ScrollBars = ((System.Windows.Forms.ScrollBars) (resources.GetObject("passwordTextBox.ScrollBars")));
            this.passwordTextBox.Size = ((System.Drawing.Size) (resources.GetObject("passwordTextBox.Size")));
            this.passwordTextBox.TabIndex = ((int) (resources.GetObject("passwordTextBox.TabIndex")));
            this.passwordTextBox.Text = resources.GetString("passwordTextBox.Text");
            this.passwordTextBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment) (resources.GetObject("passwordTextBox.TextAlign")));
            this.passwordTextBox.Visible = ((bool) (resources.GetObject("passwordTextBox.Visible")));
            this.passwordTextBox.WordWrap = ((bool) (resources.GetObject("passwordTextBox.WordWrap")));
            this.passwordTextBox.TextChanged += new System.EventHandler(this.Textbox_TextChanged);
            // 
            // FogBugzConfigurationPanel
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool) (resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size) (resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size) (resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("$this.BackgroundImage")));
            this.Enabled = ((bool) (resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font) (resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point) (resources.GetObject("$this.Location")));
            this.Name = "FogBugzConfigurationPanel";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size) (resources.GetObject("$this.Size")));
            this.topPanel.ResumeLayout(false);
            this.mediumPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        protected override void ValidateFields()
        {
            base.ValidateFields();

            CheckField(serverLabel.Text, serverTextbox.Text);
            CheckField(userLabel.Text, userTextBox.Text);
            CheckField(passwordLabel.Text, passwordTextBox.Text);
        }

        public override BaseExtensionConfiguration GetConfiguration()
        {
            // Validation runs before any configuration object is built or the config file is read.
            ValidateFields();

            FogBugZExtensionConfiguration curConfig = new FogBugZExtensionConfiguration();
            base.FillCommonFields(curConfig);
            curConfig.HttpUrl = serverTextbox.Text;
            curConfig.User = userTextBox.Text;
            curConfig.Password = passwordTextBox.Text;

            try
            {
                // Load ApiUrl & TaskUrl (which don't have a GUI) from previous config
                FogBugZExtensionConfiguration prevConfig = ExtensionServices
                    .LoadConfig(FogBugZExtension.Configfile, typeof(FogBugZExtensionConfiguration))
                        as FogBugZExtensionConfiguration;
                // If loading fails or returns another type, prevConfig is null; the exception is
                // caught and ApiUrl and TaskUrl keep their defaults.
                curConfig.ApiUrl = prevConfig.ApiUrl;
                curConfig.TaskUrl = prevConfig.TaskUrl;
            }
            catch (Exception)
            {
                // It will be the first configuration
            }

            return curConfig;
        }

        public override void SetConfiguration(BaseExtensionConfiguration configuration)
        {
            base.SetConfiguration(configuration);

            FogBugZExtensionConfiguration curConfig = configuration as FogBugZExtensionConfiguration;

            // For another configuration type, only the base fields are applied and the three boxes
            // keep their current text.
            if (curConfig == null)
                return;
            serverTextbox.Text = curConfig.HttpUrl;
            userTextBox.Text = curConfig.User;
            passwordTextBox.Text = curConfig.Password;
        }

        private void Textbox_TextChanged(object sender, EventArgs e)
        {
            // All three text boxes share this handler.
            OnConfigurationDirty(sender, e);
        }
    }
}
