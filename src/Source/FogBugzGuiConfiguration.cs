/*
 * Supplies the GUI settings page for the FogBugz extension: one panel instance returned on every
 * request, the file name and configuration type the extension loads at run time, a help page
 * anchor, and a connection test that goes through FogBugZTestConnection.
 */
namespace Codice.Client.Extension
{
    using System;

    using Codice.Client.GuiExtension;

    public class FogBugzGuiConfiguration : BaseGuiConfiguration
    {
        private FogBugzConfigurationPanel mPanel = new FogBugzConfigurationPanel();

        protected override BaseConfigurationPanel GetRawConfigurationPanel()
        {
            return mPanel;
        }

        protected override void TestConnection(BaseExtensionConfiguration configuration)
        {
            FogBugZTestConnection testConn = new FogBugZTestConnection();
            testConn.TestConnection(configuration);
        }

        protected override string GetConfigFileName()
        {
            // Reuses the extension's static name so both sides edit and read one file.
            return FogBugZExtension.Configfile;
        }

        protected override Type GetConfigurationType()
        {
            return typeof(FogBugZExtensionConfiguration);
        }

        protected override string GetRelativeHelpURI()
        {
            return "ExtensionsGuide-EN.htm#FogBugz";
        }
    }
}
