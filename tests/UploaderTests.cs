/*
 * Exercises the upload handlers on the running site. Each test instance resets the watermark type
 * to 0 and, if it is missing, drops a small handler into miniueditor/net. That handler exposes
 * upScrawl (job=scrawl, JSON reply) and getOtherInfo (raw text reply) over HTTP. Uploads compare
 * the stored bytes with the sent PNG, so equality means no watermark was applied and inequality
 * means one was.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Http;
using System.Text;
using Xunit;

namespace MiniUEditorControl.Tests
{
    public class UploaderTests
    {
        /// <summary>
        /// 测试放进站点的调用者：upScrawl与getOtherInfo
        /// </summary>
        const string Caller = @"<%@ WebHandler Language=""C#"" Class=""caller"" %>
using System.Web;
using System.Web.Script.Serialization;
using MiniUEditorControl;

public class caller : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        Uploader up = new Uploader();
        if (context.Request.QueryString[""job""] == ""scrawl"")
            context.Response.Write(new JavaScriptSerializer().Serialize(up.upScrawl(context, ""upload/"", ""tmp/"", context.Request.Form[""content""])));
        else
            context.Response.Write(up.getOtherInfo(context, context.Request.Form[""field""]));
    }

    public bool IsReusable { get { return false; } }
}";

        /// <summary>
        /// A 120x90 gray PNG reused by every upload.
        /// </summary>
        byte[] png = WaterMarkTests.Image(120, 90, Color.Gray, ImageFormat.Png);

        public UploaderTests()
        {
            // xUnit builds a new instance for each test, so every test starts with watermarking
            // off, whatever the previous test left behind.
            Site.SetWatermark(0);
            if (!File.Exists(Site.File("net/caller.ashx")))
                File.WriteAllText(Site.File("net/caller.ashx"), Caller);
        }

        [Fact]
        public void ImageUp_StoresPngAsSent()
        {
            Dictionary<string, object> info = Site.Upload("a.png", png);
            // Stored names are seventeen digits plus the extension that was sent.
            Assert.Matches(@"^upload/\d{17}\.png$", (string)info["url"]);
            Assert.Equal(png, Site.Stored(info));
        }

        [Fact]
        public void ImageUp_RefusesWrongTypeOversizeAndMissingFile()
        {
            // This first upload makes sure net/upload exists before its files are counted.
            Site.Upload("a.png", png);
            int stored = Directory.GetFiles(Site.File("net/upload")).Length;
            Assert.Equal("不允许的文件类型", Site.Upload("a.txt", Encoding.UTF8.GetBytes("text"))["state"]);
            Assert.Equal("文件大小超出网站限制", Site.Upload("big.png", new byte[10 * 1024 * 1024])["state"]);
            // The count is unchanged, so rejected uploads leave no file behind.
            Assert.Equal(stored, Directory.GetFiles(Site.File("net/upload")).Length);
            // An empty, non-multipart body carries no upfile at all.
            Assert.Equal("未知错误", Site.Post("miniueditor/net/imageUp.ashx", new StringContent(""))["state"]);
        }

        [Fact]
        public void ImageUp_WatermarksByEditedConfig()
        {
            // Written where the config's WatermarkPic path points, so the picture watermark has a
            // mark to draw.
            File.WriteAllBytes(Site.File("mark.png"), WaterMarkTests.Image(20, 20, Color.Red, ImageFormat.Png));
            Site.SetWatermark(1);
            Assert.NotEqual(png, Site.Stored(Site.Upload("a.png", png)));
            Site.SetWatermark(2);
            Assert.NotEqual(png, Site.Stored(Site.Upload("a.png", png)));
            Site.SetWatermark(0);
            Assert.Equal(png, Site.Stored(Site.Upload("a.png", png)));
        }

        [Fact]
        public void UpScrawl_StoresBase64Png_AndDeletesTemp()
        {
            Directory.CreateDirectory(Site.File("net/tmp"));
            File.WriteAllText(Site.File("net/tmp/part"), "x");
            Dictionary<string, object> info = Scrawl(Convert.ToBase64String(png));
            Assert.Matches(@"^upload/\d{17}\.png$", (string)info["url"]);
            Assert.Equal(png, Site.Stored(info));
            // tmp is removed even though it held a file unrelated to the upload.
            Assert.False(Directory.Exists(Site.File("net/tmp")));

            Directory.CreateDirectory(Site.File("net/tmp"));
            // Invalid base64 fails with an empty url, and tmp is still removed afterwards.
            info = Scrawl("not base64!");
            Assert.Equal("未知错误", info["state"]);
            Assert.Equal("", info["url"]);
            Assert.False(Directory.Exists(Site.File("net/tmp")));
        }

        [Fact]
        public void GetOtherInfo_SplitsOnlyFileNameAtComma()
        {
            // fileName keeps only the text after the comma; other fields come back whole.
            Assert.Equal("b.png", OtherInfo("fileName", "a,b.png"));
            Assert.Equal("a,b", OtherInfo("title", "a,b"));
            Assert.Equal("", OtherInfo("title", ""));
        }

        static Dictionary<string, object> Scrawl(string base64)
        {
            return Site.Post("miniueditor/net/caller.ashx?job=scrawl", new FormUrlEncodedContent(new Dictionary<string, string> { { "content", base64 } }));
        }

        static string OtherInfo(string field, string value)
        {
            // The form carries both the field name and the value under that name, which the
            // handler reads back.
            FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "field", field }, { field, value } });
            return Site.Client.PostAsync("miniueditor/net/caller.ashx", form).Result.Content.ReadAsStringAsync().Result;
        }
    }
}
