/*
 * Declares the contract for a client that sends named commands to a remote API and returns the
 * replies, with optional Hashtable arguments and an array of Hashtables for files. Most operations
 * come in two forms: a string-returning form and an X-prefixed form whose reply is an XmlDocument
 * or XmlNodeList. Login and Logout are declared apart from the command methods.
 */
namespace Codice.Client.Extension
{
    using System;
    using System.Collections;
    using System.Xml;
    using System.Xml.XPath;

    interface IFBApi
    {
        event FBApi.ApiEvent ApiCalled;
        void Login(string email, string password);
        void Logout();
        string Cmd(string cmd);
        string Cmd(string cmd, Hashtable args);
        /// <summary>
        /// The fullest Cmd overload: the shorter overloads take the same command string without
        /// arguments, or without file tables.
        /// </summary>
        string Cmd(string cmd, Hashtable args, Hashtable[] files);
        string ListCategories();
        string ListFixFors(int ixProject);
        string ListIntervals(DateTime dtStart, DateTime dtEnd);
        string ListProjects(bool onlyWritable);
        string ListProjects();
        string NewInterval(int ixBug, DateTime dtStart, DateTime dtEnd);
        string Search(string q, string cols);
        string Search(string q, string cols, int max);
        string Search(string q);
        string StartWork(int ixBug);
        string StopWork();
        string Subscribe(int ixBug, int ixWikiPage);
        string Unsubscribe(int ixBug, int ixWikiPage);
        string View(int ixBug);
        XmlDocument XCmd(string cmd);
        /// <summary>
        /// Every XCmd overload that takes an xPath string returns an XmlNodeList; the overloads
        /// without it return an XmlDocument.
        /// </summary>
        XmlNodeList XCmd(string cmd, string xPath);
        XmlNodeList XCmd(string cmd, Hashtable args, string xPath);
        XmlDocument XCmd(string cmd, Hashtable args, Hashtable[] files);
        XmlDocument XCmd(string cmd, Hashtable args);
        XmlNodeList XCmd(string cmd, Hashtable args, Hashtable[] files, string xPath);
        XmlNodeList XListCategories();
        XmlNodeList XListFixFors(int ixProject);
        /// <summary>
        /// Only the XML form of interval listing has an overload that also takes a bug index.
        /// </summary>
        XmlNodeList XListIntervals(DateTime dtStart, DateTime dtEnd, int ixBug);
        XmlNodeList XListIntervals(DateTime dtStart, DateTime dtEnd);
        XmlNodeList XListProjects();
        XmlNodeList XListProjects(bool onlyWritable);
        XmlDocument XNewInterval(int ixBug, DateTime dtStart, DateTime dtEnd);
        XmlNodeList XSearch(string q, string cols, int max);
        XmlNodeList XSearch(string q);
        XmlNodeList XSearch(string q, string cols);
        XmlDocument XStartWork(int ixBug);
        XmlDocument XStopWork();
        XmlDocument XSubscribe(int ixBug, int ixWikiPage);
        XmlDocument XUnsubscribe(int ixBug, int ixWikiPage);
        XmlDocument XView(int ixBug);
    }
}
