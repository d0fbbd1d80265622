/*
 * Drives the test site over HTTP as a browser would. Each Get or Post loads its response into Page
 * and Url. Post rebuilds the form from the current Page, so it only works after a Get or Post that
 * loaded the page holding that form. One HttpClient with a cookie container carries the sign-in
 * cookie, so SignIn must run first on the same Browser. A failing status throws only after Page is
 * filled, and the message carries the status code and the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using HtmlAgilityPack;

namespace Agile.OA.Tests
{
    /// <summary>
    /// Uses the running site's pages as a browser does: forms, their hidden fields and post-backs.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// Relative paths are resolved against this root by Uri, so if it ever holds a path, that
        /// path must end with '/' or its last segment is dropped.
        /// </summary>
        public static readonly string Site = Environment.GetEnvironmentVariable("AGILEOA_TEST_SITE") ?? "http://127.0.0.1:8081/";

        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

        public Uri Url { get; private set; }

        public HtmlDocument Page { get; private set; }

        public string Html
        {
            get { return Page.DocumentNode.OuterHtml; }
        }

        public Browser Get(string path)
        {
            return Load(client.GetAsync(new Uri(new Uri(Site), path)).Result);
        }

        private Browser Load(HttpResponseMessage response)
        {
            // The address of the response's request, not the one asked for, so after a redirect
            // Url is where the browser ended up, and Post resolves the form action against it.
            Url = response.RequestMessage.RequestUri;
            Page = new HtmlDocument();
            Page.LoadHtml(response.Content.ReadAsStringAsync().Result);
            if (!response.IsSuccessStatusCode)
            {
                throw new InvalidOperationException(Url + ": " + (int)response.StatusCode + " " + Html);
            }
            return this;
        }

        /// <summary>
        /// Posts the page's form back: fields given by control id, a button pressed or an event target.
        /// </summary>
        public Browser Post(string button, params string[] idsAndValues)
        {
            var form = new Dictionary<string, string>();
            foreach (HtmlNode input in Page.DocumentNode.SelectNodes("//input[@name]"))
            {
                string type = input.GetAttributeValue("type", "text");
                // As in a browser, only hidden, text and password inputs and checked checkboxes or
                // radios are sent; an input with no type counts as text, and a checked checkbox
                // with no value sends "on".
                if (type == "hidden" || type == "text" || type == "password" || ((type == "checkbox" || type == "radio") && input.Attributes["checked"] != null))
                {
                    form[input.GetAttributeValue("name", "")] = WebUtility.HtmlDecode(input.GetAttributeValue("value", type == "checkbox" ? "on" : ""));
                }
            }
            foreach (HtmlNode select in Page.DocumentNode.SelectNodes("//select[@name]") ?? Enumerable.Empty<HtmlNode>())
            {
                // A select with no selected option sends its first option, as a browser does; an
                // empty select sends nothing.
                HtmlNode option = select.SelectSingleNode("option[@selected]") ?? select.SelectSingleNode("option");
                if (option != null)
                {
                    form[select.GetAttributeValue("name", "")] = WebUtility.HtmlDecode(option.GetAttributeValue("value", ""));
                }
            }
            // Overrides come in pairs of control id then value: ("Subject", "Leave") sets the
            // field that Name maps Subject to, replacing anything read from the page. An odd count
            // throws on i + 1.
            for (int i = 0; i < idsAndValues.Length; i += 2)
            {
                form[Name(idsAndValues[i])] = idsAndValues[i + 1];
            }
            // A button written "target|argument" posts as an event: "__EVENTTARGET|" gives a
            // target mapped from "__EVENTTARGET" and an empty argument, a post with no button
            // pressed. Otherwise the button's name is sent with an empty value.
            if (button.Contains("|"))
            {
                string[] parts = button.Split(new[] { '|' }, 2);
                form["__EVENTTARGET"] = Name(parts[0]);
                form["__EVENTARGUMENT"] = parts[1];
            }
            else
            {
                form[Name(button)] = "";
            }
            // The action is HTML-decoded and resolved against Url, so a relative action posts to
            // the page's own folder and an empty one posts back to Url.
            string action = Page.DocumentNode.SelectSingleNode("//form").GetAttributeValue("action", "");
            return Load(client.PostAsync(new Uri(Url, WebUtility.HtmlDecode(action)), new FormUrlEncodedContent(form)).Result);
        }

        /// <summary>
        /// Maps a control id to its posted name. It uses the name attribute of the page element
        /// with that id. If there is none, it falls back to the id under the ctl00$Content$ prefix,
        /// so "Logon" with no matching element becomes "ctl00$Content$Logon".
        /// </summary>
        private string Name(string id)
        {
            HtmlNode node = Page.DocumentNode.SelectSingleNode(string.Format("//*[@id='{0}']", id));
            return node != null && node.Attributes["name"] != null ? node.GetAttributeValue("name", "") : "ctl00$Content$" + id;
        }

        /// <summary>
        /// Calls a page method as the ScriptManager's proxy does.
        /// </summary>
        public string Call(string path, string json)
        {
            // The reply is returned as text whatever its status, and Page and Url stay unchanged,
            // unlike Get and Post.
            var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
            return client.PostAsync(new Uri(new Uri(Site), path), content).Result.Content.ReadAsStringAsync().Result;
        }

        public Browser SignIn(string nickname, string password)
        {
            return Get("Login.aspx").Post("Logon", "Nickname", nickname, "Password", password);
        }

        /// <summary>
        /// The ids in the checkboxes of a list (class = its hidden field).
        /// </summary>
        public IList<string> Checkboxes(string field)
        {
            // Boxes match only when the class attribute equals the field name exactly; if none
            // match, the result is an empty list.
            var boxes = Page.DocumentNode.SelectNodes(string.Format("//input[@class='{0}']", field));
            return boxes == null ? new List<string>() : boxes.Select(b => b.GetAttributeValue("value", "")).ToList();
        }
    }
}
