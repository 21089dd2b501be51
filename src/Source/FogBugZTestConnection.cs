/*
 * Checks FogBugz settings by logging in at HttpUrl plus ApiUrl with the configured user and
 * password, then logging out at once; failures reach the caller as exceptions.
 */
namespace Codice.Client.Extension
{
    public class FogBugZTestConnection : ITestConnection
    {
        public void TestConnection(BaseExtensionConfiguration config)
        {
            FogBugZExtensionConfiguration fbconfig = config as FogBugZExtensionConfiguration;

            IFBApi fbApi = new FBApi(
                fbconfig.HttpUrl + fbconfig.ApiUrl,
                fbconfig.User,
                fbconfig.Password);
            fbApi.Login(fbconfig.User, fbconfig.Password);
            fbApi.Logout();
        }
    }
}
