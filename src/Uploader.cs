/*
 * Saves an uploaded file or a base64 scrawl image into a mapped upload folder and reports the
 * outcome as a Hashtable. upFile takes the first posted file, checks its extension and size, saves
 * it under a time-based name, and may stamp a text or picture watermark using the settings loaded
 * in the constructor. upScrawl decodes base64 into a .png and then deletes a temporary folder.
 * Both record their results in instance fields that getUploadInfo copies into the returned table,
 * so one instance carries the result of one upload.
 */
using System;
using System.Collections;
using System.IO;
using System.Web;

namespace MiniUEditorControl
{
    /// <summary>
    /// 文件上传处理类
    /// </summary>
    public class Uploader
    {
        /// <summary>
        /// Starts as SUCCESS and is only ever changed to an error message, so a failed check stays
        /// recorded for the rest of the instance's life.
        /// </summary>
        private string state = "SUCCESS";
        private string URL;
        private string currentType;
        private string uploadpath;
        private string filename;
        private string originalName;
        private HttpPostedFile uploadFile;
        private WatermarkConfig watermark;

        public Uploader()
        {
            // Watermark settings are loaded once per instance from the path that
            // Utils.GetXmlMapPath returns.
            watermark = (new WaterMark()).loadConfig(Utils.GetXmlMapPath("Configpath"));
        }

        /// <summary>
        /// 文件上传处理
        /// </summary>
        /// <param name="cxt">HttpContext</param>
        /// <param name="pathbase">上传目录</param>
        /// <param name="filetype">上传文件类型</param>
        /// <param name="size">上传文件大小</param>
        /// <returns></returns>
        public Hashtable upFile(HttpContext cxt, string pathbase, string[] filetype, int size)
        {
            uploadpath = cxt.Server.MapPath(pathbase);//物理磁盘目录地址

            try
            {
                uploadFile = cxt.Request.Files[0];//每次处理一个上传文件
                originalName = uploadFile.FileName;//原文件名
                createFolder();//创建目录
                // Each failed check overwrites state, so a file that is both of a disallowed type
                // and too large reports only the size message.
                if (checkType(filetype))
                {
                    state = "不允许的文件类型";//后缀名
                }
                if (checkSize(size))
                {
                    state = "文件大小超出网站限制";//文件大小限制
                }

                if (state == "SUCCESS")
                {
                    filename = reName();//重命名文件（日期）
                    uploadFile.SaveAs(uploadpath + filename);//将上传文件保存到服务器目录中
                    // pathbase is joined directly to the file name, so it must end with its
                    // separator for the URL to be well formed.
                    URL = pathbase + filename;
                    string fileExt = getFileExt();
                    // IsWatermark already requires WatermarkType above zero. Types other than 1
                    // and 2 pass that test but match no case, so no watermark is added.
                    if (IsWatermark(fileExt))
                    {
                        switch (watermark.WatermarkType)
                        {
                            case 1://文字水印
                                WaterMark.AddImageSignText(URL, URL, watermark.WatermarkText, watermark.WatermarkPosition, watermark.WatermarkImgQuality, watermark.WatermarkFont, watermark.WatermarkFontSize);
                                break;
                            case 2://图片水印
                                WaterMark.AddImageSignPic(URL, URL, watermark.WatermarkPic, watermark.WatermarkPosition, watermark.WatermarkImgQuality, watermark.WatermarkTransparency);
                                break;
                        }                    
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including a request with nothing at Files[0], ends here with an
                // empty URL.
                state = "未知错误";
                URL = "";
            }
            return getUploadInfo();
        }
        /// <summary>
        /// 涂鸦文件上传
        /// </summary>
        /// <param name="cxt"></param>
        /// <param name="pathbase"></param>
        /// <param name="tmppath"></param>
        /// <param name="base64Data"></param>
        /// <returns></returns>
        public Hashtable upScrawl(HttpContext cxt, string pathbase, string tmppath, string base64Data)
        {
            uploadpath = cxt.Server.MapPath(pathbase);//物理磁盘目录地址
            FileStream fs = null;
            try
            {
                createFolder();//创建目录
                filename = DateTime.Now.ToString("yyyyMMddhhmmssfff") + ".png";
                fs = File.Create(uploadpath + filename);
                byte[] bytes = Convert.FromBase64String(base64Data);
                fs.Write(bytes, 0, bytes.Length);
                URL = pathbase + filename;
            }
            catch
            {
                state = "未知错误";
                URL = "";
            }
            finally
            {
                if (fs != null)
                    fs.Close();
                // The temporary folder is deleted recursively whether or not the write succeeded.
                deleteFolder(cxt.Server.MapPath(tmppath));
            }
            return getUploadInfo();
        }
        /// <summary>
        /// 额外参数获取
        /// </summary>
        /// <param name="field">参数在Form中的Key</param>
        /// <returns></returns>
        public string getOtherInfo(HttpContext cxt, string field)
        {
            string param = null;
            if (cxt.Request.Form[field] != null && !string.IsNullOrEmpty(cxt.Request.Form[field]))
            {
                // For fileName the value taken is the second comma-separated part, so a,b gives b;
                // a value without a comma makes the index throw.
                param = field == "fileName" ? cxt.Request.Form[field].Split(',')[1] : cxt.Request.Form[field];
            }
            return param;
        }
        //获取上传信息
        private Hashtable getUploadInfo()
        {
            Hashtable info = new Hashtable();
            info.Add("state", state);
            info.Add("url", URL);
            // currentType and originalName are set only by upFile, so a scrawl result on a fresh
            // instance carries just state and url.
            if (currentType != null)
            {
                info.Add("currentType", currentType);
            }

            if (originalName != null)
            {
                info.Add("originalName", originalName);
            }
            return info;
        }
        /// <summary>
        /// 日期命名规则
        /// </summary>
        /// <returns></returns>
        private string reName()
        {
            return DateTime.Now.ToString("yyyyMMddhhmmssfff") + getFileExt();
        }
        /// <summary>
        /// 检查文件类型是否正确
        /// </summary>
        /// <param name="filetype"></param>
        /// <returns></returns>
        private bool checkType(string[] filetype)
        {
            currentType = getFileExt();
            // True means the extension is not in the allowed list. The comparison is exact, so the
            // list must hold lowercase dotted entries such as .jpg.
            return Array.IndexOf(filetype, currentType) == -1;
        }
        /// <summary>
        /// 判断水印格式
        /// </summary>
        /// <param name="_fileExt"></param>
        /// <returns></returns>
        private bool IsWatermark(string _fileExt)
        {
            if (watermark.WatermarkType > 0)
            {
                ArrayList ImageType = new ArrayList();
                ImageType.Add(".bmp");
                ImageType.Add(".jpeg");
                ImageType.Add(".jpg");
                ImageType.Add(".png");
                if (ImageType.Contains(_fileExt.ToLower()))
                    return true;
            }
            return false;
        }
        private bool IsImage(string _fileExt)
        {
            ArrayList ImageType = new ArrayList();
            ImageType.Add(".bmp");
            ImageType.Add(".jpeg");
            ImageType.Add(".jpg");
            ImageType.Add(".gif");
            ImageType.Add(".png");
            if (ImageType.Contains(_fileExt.ToLower()))
                return true;
            return false;
        }
        /// <summary>
        /// 检查文件大小
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private bool checkSize(int size)
        {
            // size is in megabytes and the limit is exclusive: with size 2 the bound is 2 * 1024 *
            // 1024 = 2097152 bytes, and a file of exactly that length is rejected.
            return uploadFile.ContentLength >= (size * 1024 * 1024);
        }
        /// <summary>
        /// 获取文件扩展名
        /// </summary>
        /// <returns></returns>
        private string getFileExt()
        {
            string[] temp = uploadFile.FileName.Split('.');
            // Returns the last dot-separated segment, lowercased, with a leading dot:
            // photo.Final.JPG gives .jpg, and a name with no dot yields the whole name after a
            // dot.
            return "." + temp[temp.Length - 1].ToLower();
        }
        /// <summary>
        /// 自动创建存储文件夹
        /// </summary>
        private void createFolder()
        {
            if (!Directory.Exists(uploadpath))
            {
                Directory.CreateDirectory(uploadpath);
            }
        }
        /// <summary>
        /// 删除目录及其中的文件
        /// </summary>
        public void deleteFolder(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
    }
}
