using System;

namespace MiniUEditorControl
{
    /// <summary>
    /// 水印配置（由SerializationHelper从Watermark.config读取）
    /// </summary>
    [Serializable]
    public class WatermarkConfig
    {
        /// <summary>
        /// 水印类型：0不加水印，1文字水印，2图片水印
        /// </summary>
        public int WatermarkType { get; set; }
        /// <summary>
        /// 水印文字
        /// </summary>
        public string WatermarkText { get; set; }
        /// <summary>
        /// 水印位置：1至9，九宫格从左到右、从上到下
        /// </summary>
        public int WatermarkPosition { get; set; }
        /// <summary>
        /// 加水印后的图片质量（1至100）
        /// </summary>
        public int WatermarkImgQuality { get; set; }
        /// <summary>
        /// 水印文字字体
        /// </summary>
        public string WatermarkFont { get; set; }
        /// <summary>
        /// 水印文字大小
        /// </summary>
        public int WatermarkFontSize { get; set; }
        /// <summary>
        /// 水印图片路径
        /// </summary>
        public string WatermarkPic { get; set; }
        /// <summary>
        /// 水印图片透明度：1至10，10为不透明
        /// </summary>
        public int WatermarkTransparency { get; set; }
    }
}
