/*
 * Holds settings for a FogBugz extension as public fields with defaults: a server URL, two paths,
 * and login credentials.
 */
namespace Codice.Client.Extension
{
    public class FogBugZExtensionConfiguration : BaseExtensionConfiguration
    {
        public string HttpUrl = "https://server.fogbugz.com/";

        public string ApiUrl = "/api.asp";
        /// <summary>
        /// {0} is a composite format item for one argument.
        /// </summary>
        public string TaskUrl = "/default.asp?{0}";

        public string User = "user@company.example";
        public string Password = "password";

        public FogBugZExtensionConfiguration()
        {
        }
    }
}
