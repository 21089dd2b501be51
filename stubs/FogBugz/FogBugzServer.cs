// Stand-in for a FogBugz server: answers logon, logoff, search and newCheckin of the FogBugz XML API
// from its data file and its memory, on 127.0.0.1 only. Usage: FogBugzServer.exe PORT DATAFILE
namespace FogBugz
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security;
    using System.Text;
    using System.Threading;
    using System.Web;
    using System.Xml;

    public class FogBugzServer
    {
        public readonly HashSet<string> Tokens = new HashSet<string>();

        public readonly Dictionary<string, List<NameValueCollection>> Checkins =
            new Dictionary<string, List<NameValueCollection>>();

        private HttpListener mListener = new HttpListener();

        private XmlDocument mData = new XmlDocument();

        private int mCheckinCount;

        public FogBugzServer(int port, string dataFile)
        {
            mData.Load(dataFile);
            mListener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public static void Main(string[] args)
        {
            new FogBugzServer(int.Parse(args[0]), args[1]).Start();
            Console.WriteLine("FogBugz stand-in listening on http://127.0.0.1:{0}/", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            mListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            mListener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = mListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                NameValueCollection fields;
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                {
                    // This stub reads arguments only from a URL-encoded request body. Query-string
                    // arguments and multipart/form-data posts are not understood here, unlike
                    // FogBugz, which accepts both.
                    fields = HttpUtility.ParseQueryString(reader.ReadToEnd());
                }

                if (!context.Request.Url.AbsolutePath.EndsWith("api.asp"))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    continue;
                }

                byte[] body = Encoding.UTF8.GetBytes("<response>" + Answer(fields) + "</response>");
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private string Answer(NameValueCollection fields)
        {
            Console.WriteLine(string.Join(" ", fields.AllKeys
                .Where(key => key != "password" && key != "token")
                .Select(key => key + "=" + fields[key])));

            string cmd = fields["cmd"];
            if (cmd == "logon")
            {
                foreach (XmlElement person in mData.SelectNodes("/fogbugz/person"))
                {
                    if (person.GetAttribute("email") == fields["email"]
                        && person.GetAttribute("password") == fields["password"])
                    {
                        string token = Guid.NewGuid().ToString("N");
                        Tokens.Add(token);
                        return "<token>" + token + "</token>";
                    }
                }
                return Error(1, "Incorrect password or username");
            }

            if (fields["token"] == null || !Tokens.Contains(fields["token"]))
            {
                return Error(3, "Not logged on");
            }

            switch (cmd)
            {
                case "logoff":
                    Tokens.Remove(fields["token"]);
                    return string.Empty;
                case "search":
                    // Here q is taken only as a comma-separated list of case numbers and cols as
                    // attributes of the data file's case elements, unlike FogBugz's search, which
                    // accepts its full query syntax.
                    return Search(fields["q"].Split(','), fields["cols"].Split(','), fields["max"]);
                case "newCheckin":
                    fields.Remove("token");
                    if (!Checkins.ContainsKey(fields["ixBug"]))
                    {
                        Checkins[fields["ixBug"]] = new List<NameValueCollection>();
                    }
                    Checkins[fields["ixBug"]].Add(fields);
                    return string.Format("<checkin><ixCVS>{0}</ixCVS></checkin>", ++mCheckinCount);
                default:
                    return Error(0, "Unknown command: " + cmd);
            }
        }

        private string Search(string[] ids, string[] cols, string max)
        {
            StringBuilder cases = new StringBuilder();
            int count = 0;
            foreach (XmlElement found in mData.SelectNodes("/fogbugz/case"))
            {
                if (!ids.Contains(found.GetAttribute("ixBug")) || (max != null && count == int.Parse(max)))
                {
                    continue;
                }
                cases.AppendFormat("<case ixBug=\"{0}\">", found.GetAttribute("ixBug"));
                foreach (string col in cols)
                {
                    cases.AppendFormat("<{0}>{1}</{0}>", col, SecurityElement.Escape(found.GetAttribute(col)));
                }
                cases.Append("</case>");
                count++;
            }
            return string.Format("<cases count=\"{0}\">{1}</cases>", count, cases);
        }

        private static string Error(int code, string message)
        {
            return string.Format("<error code=\"{0}\">{1}</error>", code, SecurityElement.Escape(message));
        }
    }
}
