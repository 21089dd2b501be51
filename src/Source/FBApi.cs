/*
 * Talks to a FogBugz XML API endpoint over HTTP. Each command is posted as form fields to one URL,
 * along with the session token once there is one. The XML reply is checked for a /response/error
 * node, which is raised as an Exception carrying its text. Login obtains the token and has to come
 * first for commands that need a session, and Logout sends logoff and clears it. The plain methods
 * return the raw reply string, while the X-prefixed ones parse it and, for lists, select the
 * matching nodes; requests with files go out as multipart/form-data instead of a plain form post.
 */
namespace Codice.Client.Extension
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Xml;

    class FBApi : IFBApi
    {
        /// <summary>
        /// Raised with the command name just before each request is sent, so handlers also see
        /// calls that later fail.
        /// </summary>
        public delegate void ApiEvent(string cmd);

        public event ApiEvent ApiCalled;

        private string mUrl;

        /// <summary>
        /// Null until Login succeeds and again after Logout; only a non-null value is sent as the
        /// token field.
        /// </summary>
        private string mToken;

        /// <summary>
        /// Makes no request; Login has to be called to get a token.
        /// </summary>
        public FBApi(string url, string email, string password)
        {
            mUrl = url;
        }

        public void Login(string email, string password)
        {
            XmlDocument doc = XCmd("logon", Args("email", email, "password", password));
            // A reply with an error node has already thrown inside Cmd, so here the token node is
            // expected to exist.
            mToken = doc.SelectSingleNode("/response/token").InnerText;
        }

        public void Logout()
        {
            Cmd("logoff");
            // Reached only if logoff did not throw; otherwise the token is kept.
            mToken = null;
        }

        public string Cmd(string cmd)
        {
            return Cmd(cmd, new Hashtable());
        }

        public string Cmd(string cmd, Hashtable args)
        {
            return Cmd(cmd, args, null);
        }

        public string Cmd(string cmd, Hashtable args, Hashtable[] files)
        {
            // Fields are set in the order cmd, token, then args, so an args key named cmd or token
            // replaces the earlier value. Values use the invariant culture, so a double 1.5 is
            // sent as 1.5 on any locale.
            NameValueCollection fields = new NameValueCollection();
            fields["cmd"] = cmd;
            if (mToken != null)
            {
                fields["token"] = mToken;
            }
            foreach (DictionaryEntry arg in args)
            {
                fields[arg.Key.ToString()] = Convert.ToString(arg.Value, CultureInfo.InvariantCulture);
            }

            if (ApiCalled != null)
            {
                ApiCalled(cmd);
            }

            string reply;
            using (WebClient client = new WebClient())
            {
                // A null or empty files array takes the plain form post, whose reply bytes are
                // decoded as UTF-8.
                reply = files == null || files.Length == 0
                    ? Encoding.UTF8.GetString(client.UploadValues(mUrl, fields))
                    : UploadFiles(client, fields, files);
            }

            // Every reply is parsed here just for the error check, so a reply that is not XML
            // throws from Parse; the X methods then parse it a second time.
            XmlNode error = Parse(reply).SelectSingleNode("/response/error");
            if (error != null)
            {
                throw new Exception(error.InnerText);
            }
            return reply;
        }

        public string ListCategories()
        {
            return Cmd("listCategories");
        }

        public string ListFixFors(int ixProject)
        {
            return Cmd("listFixFors", Args("ixProject", ixProject));
        }

        public string ListIntervals(DateTime dtStart, DateTime dtEnd)
        {
            return Cmd("listIntervals", Args("dtStart", Date(dtStart), "dtEnd", Date(dtEnd)));
        }

        public string ListProjects(bool onlyWritable)
        {
            return Cmd("listProjects", Args("fWrite", onlyWritable ? 1 : 0));
        }

        public string ListProjects()
        {
            return Cmd("listProjects");
        }

        public string NewInterval(int ixBug, DateTime dtStart, DateTime dtEnd)
        {
            return Cmd("newInterval", Args("ixBug", ixBug, "dtStart", Date(dtStart), "dtEnd", Date(dtEnd)));
        }

        public string Search(string q, string cols)
        {
            return Cmd("search", Args("q", q, "cols", cols));
        }

        public string Search(string q, string cols, int max)
        {
            return Cmd("search", Args("q", q, "cols", cols, "max", max));
        }

        public string Search(string q)
        {
            return Cmd("search", Args("q", q));
        }

        public string StartWork(int ixBug)
        {
            return Cmd("startWork", Args("ixBug", ixBug));
        }

        public string StopWork()
        {
            return Cmd("stopWork");
        }

        public string Subscribe(int ixBug, int ixWikiPage)
        {
            return Cmd("subscribe", Args("ixBug", ixBug, "ixWikiPage", ixWikiPage));
        }

        public string Unsubscribe(int ixBug, int ixWikiPage)
        {
            return Cmd("unsubscribe", Args("ixBug", ixBug, "ixWikiPage", ixWikiPage));
        }

        public string View(int ixBug)
        {
            return Cmd("view", Args("ixBug", ixBug));
        }

        public XmlDocument XCmd(string cmd)
        {
            return Parse(Cmd(cmd));
        }

        public XmlNodeList XCmd(string cmd, string xPath)
        {
            return XCmd(cmd).SelectNodes(xPath);
        }

        public XmlNodeList XCmd(string cmd, Hashtable args, string xPath)
        {
            return XCmd(cmd, args).SelectNodes(xPath);
        }

        public XmlDocument XCmd(string cmd, Hashtable args, Hashtable[] files)
        {
            return Parse(Cmd(cmd, args, files));
        }

        public XmlDocument XCmd(string cmd, Hashtable args)
        {
            return Parse(Cmd(cmd, args));
        }

        public XmlNodeList XCmd(string cmd, Hashtable args, Hashtable[] files, string xPath)
        {
            return XCmd(cmd, args, files).SelectNodes(xPath);
        }

        public XmlNodeList XListCategories()
        {
            return Parse(ListCategories()).SelectNodes("/response/categories/category");
        }

        public XmlNodeList XListFixFors(int ixProject)
        {
            return Parse(ListFixFors(ixProject)).SelectNodes("/response/fixfors/fixfor");
        }

        /// <summary>
        /// Builds its own request instead of going through ListIntervals so the ixBug filter can be
        /// added.
        /// </summary>
        public XmlNodeList XListIntervals(DateTime dtStart, DateTime dtEnd, int ixBug)
        {
            return XCmd("listIntervals",
                Args("dtStart", Date(dtStart), "dtEnd", Date(dtEnd), "ixBug", ixBug),
                "/response/intervals/interval");
        }

        public XmlNodeList XListIntervals(DateTime dtStart, DateTime dtEnd)
        {
            return Parse(ListIntervals(dtStart, dtEnd)).SelectNodes("/response/intervals/interval");
        }

        public XmlNodeList XListProjects()
        {
            return Parse(ListProjects()).SelectNodes("/response/projects/project");
        }

        public XmlNodeList XListProjects(bool onlyWritable)
        {
            return Parse(ListProjects(onlyWritable)).SelectNodes("/response/projects/project");
        }

        public XmlDocument XNewInterval(int ixBug, DateTime dtStart, DateTime dtEnd)
        {
            return Parse(NewInterval(ixBug, dtStart, dtEnd));
        }

        public XmlNodeList XSearch(string q, string cols, int max)
        {
            return Parse(Search(q, cols, max)).SelectNodes("/response/cases/case");
        }

        public XmlNodeList XSearch(string q)
        {
            return Parse(Search(q)).SelectNodes("/response/cases/case");
        }

        public XmlNodeList XSearch(string q, string cols)
        {
            return Parse(Search(q, cols)).SelectNodes("/response/cases/case");
        }

        public XmlDocument XStartWork(int ixBug)
        {
            return Parse(StartWork(ixBug));
        }

        public XmlDocument XStopWork()
        {
            return Parse(StopWork());
        }

        public XmlDocument XSubscribe(int ixBug, int ixWikiPage)
        {
            return Parse(Subscribe(ixBug, ixWikiPage));
        }

        public XmlDocument XUnsubscribe(int ixBug, int ixWikiPage)
        {
            return Parse(Unsubscribe(ixBug, ixWikiPage));
        }

        public XmlDocument XView(int ixBug)
        {
            return Parse(View(ixBug));
        }

        private string UploadFiles(WebClient client, NameValueCollection fields, Hashtable[] files)
        {
            string boundary = "fbapi" + DateTime.Now.Ticks.ToString("x");
            // nFileCount is added to the caller's fields before they are written, so it goes out
            // as an ordinary form part.
            fields["nFileCount"] = files.Length.ToString();
            MemoryStream body = new MemoryStream();
            foreach (string key in fields)
            {
                Write(body, "--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n",
                    boundary, key, fields[key]);
            }
            // Each Hashtable needs a filename entry and a byte[] data entry. Parts are numbered
            // from 1, so two files go out as File1 and File2 after nFileCount=2.
            for (int i = 0; i < files.Length; i++)
            {
                Write(body, "--{0}\r\nContent-Disposition: form-data; name=\"File{1}\"; filename=\"{2}\"\r\n"
                    + "Content-Type: application/octet-stream\r\n\r\n", boundary, i + 1, files[i]["filename"]);
                byte[] data = (byte[])files[i]["data"];
                body.Write(data, 0, data.Length);
                Write(body, "\r\n");
            }
            Write(body, "--{0}--\r\n", boundary);
            // The content type has to name the same boundary used in the body, or the server
            // cannot split the parts.
            client.Headers[HttpRequestHeader.ContentType] = "multipart/form-data; boundary=" + boundary;
            return Encoding.UTF8.GetString(client.UploadData(mUrl, body.ToArray()));
        }

        private static void Write(Stream stream, string format, params object[] args)
        {
            // Field values and file names reach the stream as format arguments, so braces in them
            // are written as is; only the fixed format strings are parsed.
            byte[] bytes = Encoding.UTF8.GetBytes(string.Format(format, args));
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads arguments as key, value pairs: Args("ixBug", 5, "ixWikiPage", 0) gives two
        /// entries. A repeated key keeps the last value, and an odd count throws
        /// IndexOutOfRangeException on the missing value.
        /// </summary>
        private static Hashtable Args(params object[] pairs)
        {
            Hashtable args = new Hashtable();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                args[pairs[i]] = pairs[i + 1];
            }
            return args;
        }

        private static string Date(DateTime date)
        {
            // Converts to UTC and writes an ISO 8601 time with a Z suffix in the invariant
            // culture; ToUniversalTime treats a DateTime of unspecified kind as local time.
            return date.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }

        private static XmlDocument Parse(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities in a reply are not fetched while
            // loading.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            return doc;
        }
    }
}
