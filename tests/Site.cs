/*
 * Shared helpers that drive the sample site started by test.sh. The site directory and base URL
 * come from environment variables, and requests block on .Result so the tests stay synchronous.
 * Upload posts a multipart file to imageUp.ashx, and Stored checks that the reply succeeded before
 * reading the saved file back from disk. Parallel test runs are turned off for the whole assembly
 * because the tests share one site directory and its Watermark.config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Web.Script.Serialization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiniUEditorControl.Tests
{
    /// <summary>
    /// test.sh启动的示例站点（MINIUEDITOR_URL，MINIUEDITOR_SITE）
    /// </summary>
    static class Site
    {
        public static readonly string Dir = Environment.GetEnvironmentVariable("MINIUEDITOR_SITE");
        public static readonly HttpClient Client = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("MINIUEDITOR_URL")) };

        /// <summary>
        /// 站点中miniueditor/下的文件
        /// </summary>
        public static string File(string path)
        {
            return Path.Combine(Dir, "miniueditor", path);
        }

        /// <summary>
        /// 写入水印配置，等待文件依赖使缓存失效
        /// </summary>
        public static void SetWatermark(int type)
        {
            // The type is the only field that varies. The picture path is site-relative, so
            // mark.png must sit in the site's miniueditor folder.
            SerializationHelper.Save(new WatermarkConfig { WatermarkType = type, WatermarkText = "MiniUEditor", WatermarkPosition = 9, WatermarkImgQuality = 80, WatermarkFont = "DejaVu Sans", WatermarkFontSize = 16, WatermarkPic = "~/miniueditor/mark.png", WatermarkTransparency = 10 }, File("Watermark.config"));
            // The one-second pause gives the server time to drop its cached config before the next
            // request.
            Thread.Sleep(1000);
        }

        public static Dictionary<string, object> Post(string url, HttpContent content)
        {
            string json = Client.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result;
            return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
        }

        /// <summary>
        /// 向imageUp.ashx上传一个文件
        /// </summary>
        public static Dictionary<string, object> Upload(string name, byte[] data)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(data), "upfile", name);
            return Post("miniueditor/net/imageUp.ashx", form);
        }

        /// <summary>
        /// 上传结果url对应的文件内容
        /// </summary>
        public static byte[] Stored(Dictionary<string, object> info)
        {
            Assert.Equal("SUCCESS", info["state"]);
            // The returned url is relative to miniueditor/net, for example upload/ followed by the
            // stored file name.
            return System.IO.File.ReadAllBytes(File("net/" + info["url"]));
        }
    }
}
