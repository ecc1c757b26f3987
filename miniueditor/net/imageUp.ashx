<%@ WebHandler Language="C#" Class="imageUp" %>

using System.Collections;
using System.Web;
using System.Web.Script.Serialization;
using MiniUEditorControl;

/// <summary>
/// 图片上传处理
/// </summary>
public class imageUp : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "text/plain";
        string[] filetype = { ".bmp", ".jpeg", ".jpg", ".gif", ".png" };
        Hashtable info = new Uploader().upFile(context, "upload/", filetype, 10);
        context.Response.Write(new JavaScriptSerializer().Serialize(info));
    }

    public bool IsReusable
    {
        get { return false; }
    }
}
