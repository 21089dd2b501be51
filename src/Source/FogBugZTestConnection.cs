namespace Codice.Client.Extension
{
    public class FogBugZTestConnection : ITestConnection
    {
        public void TestConnection(BaseExtensionConfiguration config)
        {
            FogBugZExtensionConfiguration fbconfig = config as FogBugZExtensionConfiguration;

            IFBApi fbHandler = new FBApi(
                fbconfig.HttpUrl + fbconfig.ApiUrl,
                fbconfig.User,
                fbconfig.Password);
            fbHandler.Login(fbconfig.User, fbconfig.Password);
            fbHandler.Logout();
        }
    }
}
