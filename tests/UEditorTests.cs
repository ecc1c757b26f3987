/*
 * Checks the UEditor control end to end against the running site, and checks GetConfigString
 * directly. The first test renders Default.aspx, then posts the form back with the view state and
 * event validation fields scraped by Hidden, and expects the submitted HTML echoed back encoded.
 * The second writes a page that sets properties both in markup and in Page_Load, showing that the
 * later value wins.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace MiniUEditorControl.Tests
{
    public class UEditorTests
    {
        [Fact]
        public void Page_RendersEditor_AndPostsBackHtml()
        {
            string page = Site.Client.GetStringAsync("Default.aspx").Result;
            Assert.Contains("href=\"/miniueditor/themes/default/css/umeditor.min.css\"", page.Substring(0, page.IndexOf("</head>")));
            foreach (string js in new[] { "jquery.js", "umeditor.config.js", "umeditor.js" })
            {
                // Assert.Single requires each script tag to appear exactly once, so a duplicated
                // include fails.
                Assert.Single(Regex.Matches(page, Regex.Escape("<script src=\"/miniueditor/" + js + "\"")));
            }
            Assert.Contains("<textarea name=\"Editor\" id=\"Editor\" rows=\"4\" cols=\"40\" style=\"width: 800px; height: 300px\"", page);
            Assert.Contains("var option = {initialFrameWidth:800,initialFrameHeight:300};", page);
            Assert.Contains("UM.getEditor('Editor',option);", page);

            string html = "<p>Hello <b>world</b> & 你好</p>";
            FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "__VIEWSTATE", Hidden(page, "__VIEWSTATE") },
                { "__EVENTVALIDATION", Hidden(page, "__EVENTVALIDATION") },
                { "Editor", html },
                { "Save", "Save" }
            });
            string posted = Site.Client.PostAsync("Default.aspx", form).Result.Content.ReadAsStringAsync().Result;
            // The text is expected HTML-encoded both in the saved div and inside the re-rendered
            // textarea.
            Assert.Contains("<div id=\"saved\">" + HttpUtility.HtmlEncode(html) + "</div>", posted);
            Assert.Contains("wrap=\"virtual\">" + HttpUtility.HtmlEncode(html) + "</textarea>", posted);
        }

        [Fact]
        public void Page_PropertiesSetInMarkupAndCode_UseLastValues()
        {
            File.WriteAllText(Path.Combine(Site.Dir, "Twice.aspx"), @"<%@ Page Language=""C#"" %>
<%@ Register Assembly=""MiniUEditorControl"" Namespace=""MiniUEditorControl"" TagPrefix=""mini"" %>
<script runat=""server"">
    protected void Page_Load(object sender, EventArgs e) { Editor.Toolbars = ""['italic']""; Editor.InitialFrameHeight += 50; }
</script>
<html><head runat=""server""></head><body><form runat=""server""><mini:UEditor ID=""Editor"" runat=""server"" Toolbars=""['bold']"" Height=""250px"" /></form></body></html>");
            string page = Site.Client.GetStringAsync("Twice.aspx").Result;
            // Height 250px from the markup plus 50 added in Page_Load gives 300. The expected
            // option leaves out the width, so the unchanged 700px default is not emitted, and the
            // toolbar set in code replaces the one from markup.
            Assert.Contains("style=\"width: 700px; height: 300px\"", page);
            Assert.Contains("var option = {toolbar:['italic'],initialFrameHeight:300};", page);
        }

        [Fact]
        public void GetConfigString_LeavesDigitsBooleansAndToolbarBare_EscapesStrings()
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            d.Add("initialFrameWidth", 800);
            d.Add("focus", true);
            d.Add("isShow", "FALSE");
            d.Add("toolbar", "['source | bold italic']");
            d.Add("theme", "toolbar");
            d.Add("initialContent", "it's\r\nok");
            d.Add("zIndex", "12a");
            // Only all-digit values, booleans in any case and the toolbar key stay unquoted.
            // "FALSE" becomes false; "12a" and the value "toolbar" under theme are quoted; the
            // apostrophe and the CR/LF are escaped.
            Assert.Equal("initialFrameWidth:800,focus:true,isShow:false,toolbar:['source | bold italic'],theme:'toolbar',initialContent:'it\\u0027s\\r\\nok',zIndex:'12a'", UEditorPublic.GetConfigString(d));
            Assert.Equal("", UEditorPublic.GetConfigString(new Dictionary<string, object>()));
        }

        static string Hidden(string page, string name)
        {
            // A failed match yields an empty group value, so a missing field posts as empty.
            return Regex.Match(page, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value;
        }
    }
}
