/*
 * Stamps a text or picture watermark onto an image file and saves the result in the source image's
 * own format. Both stamping methods read the source through ReadImage, draw onto a Bitmap copy,
 * place the mark with GetPosition on a three-by-three grid, and pass the result to SaveImage. The
 * source is read fully into memory first, so the output path may equal the input path. loadConfig
 * separately returns the watermark settings, cached under a key built from the config path.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace MiniUEditorControl
{
    /// <summary>
    /// 图片水印处理类
    /// </summary>
    public class WaterMark
    {
        /// <summary>
        /// 读取水印配置（缓存，配置文件改变时重新读取）
        /// </summary>
        /// <param name="configFilePath">配置文件物理路径</param>
        /// <returns></returns>
        public WatermarkConfig loadConfig(string configFilePath)
        {
            string key = "miniueditor_watermark_" + configFilePath;
            WatermarkConfig config = CacheHelper.Get<WatermarkConfig>(key);
            if (config == null)
            {
                // The file is deserialized only when the cache has no entry for this path, and the
                // config path is passed to Insert along with the object.
                config = (WatermarkConfig)SerializationHelper.Load(typeof(WatermarkConfig), configFilePath);
                CacheHelper.Insert(key, config, configFilePath);
            }
            return config;
        }

        /// <summary>
        /// 图片加文字水印
        /// </summary>
        /// <param name="imgPath">原图路径</param>
        /// <param name="filename">保存路径</param>
        /// <param name="watermarkText">水印文字</param>
        /// <param name="watermarkPosition">水印位置（1至9）</param>
        /// <param name="quality">JPEG质量（1至100）</param>
        /// <param name="fontName">字体</param>
        /// <param name="fontSize">字号</param>
        public static void AddImageSignText(string imgPath, string filename, string watermarkText, int watermarkPosition, int quality, string fontName, int fontSize)
        {
            using (Image img = ReadImage(imgPath))
            using (Bitmap bmp = new Bitmap(img))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(fontName, fontSize, FontStyle.Regular, GraphicsUnit.Pixel))
            {
                // The measured pixel size lets GetPosition put the text's far edge against the
                // image edge in right or bottom cells.
                SizeF size = g.MeasureString(watermarkText, font);
                PointF point = GetPosition(watermarkPosition, bmp.Size, size);
                // Black is drawn one pixel down and right first, then white at the exact point, so
                // the white text sits over a one-pixel black shadow.
                g.DrawString(watermarkText, font, Brushes.Black, point.X + 1, point.Y + 1);
                g.DrawString(watermarkText, font, Brushes.White, point);
                // The format is taken from img, not bmp, because a Bitmap built from another image
                // reports an in-memory format.
                SaveImage(bmp, img.RawFormat, filename, quality);
            }
        }

        /// <summary>
        /// 图片加图片水印
        /// </summary>
        /// <param name="imgPath">原图路径</param>
        /// <param name="filename">保存路径</param>
        /// <param name="watermarkPic">水印图片路径</param>
        /// <param name="watermarkPosition">水印位置（1至9）</param>
        /// <param name="quality">JPEG质量（1至100）</param>
        /// <param name="watermarkTransparency">透明度（1至10，10为不透明）</param>
        public static void AddImageSignPic(string imgPath, string filename, string watermarkPic, int watermarkPosition, int quality, int watermarkTransparency)
        {
            using (Image img = ReadImage(imgPath))
            using (Image mark = ReadImage(watermarkPic))
            using (Bitmap bmp = new Bitmap(img))
            using (Graphics g = Graphics.FromImage(bmp))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                ColorMatrix matrix = new ColorMatrix();
                // Only Matrix33, the alpha scale, leaves identity: transparency 5 gives 0.5
                // opacity, and 10 draws the mark unchanged.
                matrix.Matrix33 = watermarkTransparency / 10f;
                attributes.SetColorMatrix(matrix);
                PointF point = GetPosition(watermarkPosition, bmp.Size, mark.Size);
                // The mark is drawn at its own pixel size, and the float position is truncated to
                // whole pixels.
                g.DrawImage(mark, new Rectangle((int)point.X, (int)point.Y, mark.Width, mark.Height), 0, 0, mark.Width, mark.Height, GraphicsUnit.Pixel, attributes);
                SaveImage(bmp, img.RawFormat, filename, quality);
            }
        }

        /// <summary>
        /// 整个读入图片（原图与保存路径可以相同）
        /// </summary>
        private static Image ReadImage(string path)
        {
            // Reading the bytes up front leaves no handle open on the source file, which lets the
            // later save overwrite the same path.
            return Image.FromStream(new MemoryStream(File.ReadAllBytes(Utils.GetMapPath(path))));
        }

        /// <summary>
        /// 九宫格位置：1左上，5居中，9右下
        /// </summary>
        private static PointF GetPosition(int position, SizeF image, SizeF mark)
        {
            // Example: position 9 on a 90x90 image with a 20x20 mark gives col 2 and row 2, so the
            // point is (70*2/2, 70*2/2) = (70, 70), flush with the bottom-right corner; position 5
            // gives (35, 35), centred.
            int col = (position - 1) % 3;
            int row = (position - 1) / 3;
            return new PointF((image.Width - mark.Width) * col / 2, (image.Height - mark.Height) * row / 2);
        }

        /// <summary>
        /// 按原图格式保存，JPEG按给定质量
        /// </summary>
        private static void SaveImage(Bitmap bmp, ImageFormat format, string filename, int quality)
        {
            string path = Utils.GetMapPath(filename);
            // Only JPEG takes the quality value; other formats are saved without it.
            if (format.Equals(ImageFormat.Jpeg))
            {
                ImageCodecInfo jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
                EncoderParameters parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                bmp.Save(path, jpeg, parameters);
            }
            else
            {
                bmp.Save(path, format);
            }
        }
    }
}
