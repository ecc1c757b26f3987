/*
 * Static helpers for path mapping, string replacement and timestamp codes; GetXmlMapPath builds on
 * GetMapPath to locate the watermark settings file.
 */
using System;
using System.IO;
namespace MiniUEditorControl
{
    public class Utils
    {


        #region 获得当前绝对路径

        /// <summary>
        /// 获得当前绝对路径
        /// </summary>
        /// <param name="strPath">指定的路径</param>
        /// <returns>绝对路径</returns>
        public static string GetMapPath(string strPath)
        {
            if (strPath.ToLower().StartsWith("http://"))
            {
                return strPath;
            }
            if (System.Web.HttpContext.Current != null)
            {
                return System.Web.HttpContext.Current.Server.MapPath(strPath);
            }
            // Without a request context the path is mapped against the application base directory.
            // A leading separator drops the first segment, so /app/files/a.txt becomes files\a.txt
            // under BaseDirectory.
            strPath = strPath.Replace("/", "\\");
            if (strPath.StartsWith("\\"))
            {
                strPath = strPath.Substring(strPath.IndexOf('\\', 1)).TrimStart('\\');
            }
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strPath);
        }
        #endregion
        /// <summary>
        /// 替换字符串
        /// </summary>
        /// <param name="originalStr">原字符串</param>
        /// <param name="oldStr">要替换的字符串</param>
        /// <param name="newStr">替换后的字符串</param>
        /// <returns></returns>
        public static string ReplaceStr(string originalStr, string oldStr, string newStr)
        {
            // string.Replace rejects a null or empty search string, so that case returns the input
            // unchanged.
            if (string.IsNullOrEmpty(oldStr))
                return originalStr;

            return originalStr.Replace(oldStr, newStr);
        }
        /// <summary>
        /// 获取基于当前时间的编码
        /// </summary>
        /// <returns></returns>
        public static string GetRamCode()
        {
            // Uses the 24-hour clock plus four fraction digits, 18 characters in all.
            return DateTime.Now.ToString("yyyyMMddHHmmssffff");
        }
        /// <summary>
        /// 获取水印配置文件的物理路径
        /// </summary>
        /// <param name="xmlName"></param>
        /// <returns></returns>
        public static string GetXmlMapPath(string xmlName)
        {
            return GetMapPath("~/miniueditor/Watermark.config");
        }
    }
}
