/*
 * Reads and writes objects as XML files with XmlSerializer. Load turns a file into an instance of
 * the given type, and Save writes an object using its runtime type. Both close their stream in
 * finally, whether or not serialization succeeds.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace MiniUEditorControl
{
    /// <summary>
    /// 序列化/反序列化操作
    /// </summary>
    public class SerializationHelper
    {
        public SerializationHelper()
        { }

        /// <summary>
        /// 指定类型对XML文件进行反序列化操作
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="filename">文件物理位置</param>
        /// <returns></returns>
        public static object Load(Type type, string filename)
        {
            FileStream stream = null;
            try
            {
                // ReadWrite sharing lets the file be opened while other handles are still reading
                // or writing it.
                stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                XmlSerializer bf = new XmlSerializer(type);
                return bf.Deserialize(stream);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// 把对象序列化并保存到XML文件中
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="filename">文件物理位置</param>
        public static void Save(Object obj, string filename)
        {
            FileStream stream = null;
            try
            {
                // FileMode.Create truncates an existing file before obj.GetType() runs, so a null
                // obj leaves an empty file behind and then throws.
                stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                XmlSerializer x = new XmlSerializer(obj.GetType());
                x.Serialize(stream, obj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }
    }
}
