/*
 * Runs WaterMark without a web host, writing images into the program directory and overwriting
 * each one in place. Changed scans one 30x30 cell of a 90x90 image, a third of each side, for
 * pixels that drift from gray. This lets the assertions say which grid cell a mark landed in.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace MiniUEditorControl.Tests
{
    /// <summary>
    /// 无宿主：Utils.GetMapPath把文件名解析到程序目录
    /// </summary>
    public class WaterMarkTests
    {
        [Fact]
        public void AddImageSignText_DrawsInChosenCell_AndKeepsPng()
        {
            File.WriteAllBytes(Local("text.png"), Image(90, 90, Color.Gray, ImageFormat.Png));
            WaterMark.AddImageSignText("text.png", "text.png", "MM", 3, 80, "DejaVu Sans", 20);
            using (Bitmap bmp = Read("text.png"))
            {
                Assert.Equal(ImageFormat.Png, bmp.RawFormat);
                // Position 3 is top-right, so the cell at x 60 must change and the bottom-left
                // cell must not. PNG is lossless, so the tolerance is 0.
                Assert.True(Changed(bmp, 60, 0, 0));
                Assert.False(Changed(bmp, 0, 60, 0));
            }
        }

        [Fact]
        public void AddImageSignPic_BlendsInChosenCell_AndKeepsJpeg()
        {
            File.WriteAllBytes(Local("photo.jpg"), Image(90, 90, Color.Gray, ImageFormat.Jpeg));
            File.WriteAllBytes(Local("mark.png"), Image(20, 20, Color.Red, ImageFormat.Png));
            WaterMark.AddImageSignPic("photo.jpg", "photo.jpg", "mark.png", 9, 90, 5);
            using (Bitmap bmp = Read("photo.jpg"))
            {
                Assert.Equal(ImageFormat.Jpeg, bmp.RawFormat);
                // Position 9 puts the 20x20 mark at (70,70), covering (80,80). At half opacity,
                // red over gray is about (191,64,64), and the ranges absorb JPEG loss.
                Color half = bmp.GetPixel(80, 80);
                Assert.InRange((int)half.R, 160, 225);
                Assert.InRange((int)half.G, 35, 95);
                // Tolerance 12 lets JPEG artifacts pass in the untouched top-left cell.
                Assert.False(Changed(bmp, 0, 0, 12));
            }
        }

        /// <summary>
        /// 单色图片
        /// </summary>
        internal static byte[] Image(int width, int height, Color color, ImageFormat format)
        {
            using (Bitmap bmp = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bmp))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(color);
                bmp.Save(ms, format);
                return ms.ToArray();
            }
        }

        static string Local(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        static Bitmap Read(string name)
        {
            // Reading through bytes leaves the file unlocked for the next write.
            return new Bitmap(new MemoryStream(File.ReadAllBytes(Local(name))));
        }

        /// <summary>
        /// 30x30的格子里是否有像素偏离灰色超过tolerance
        /// </summary>
        static bool Changed(Bitmap bmp, int x0, int y0, int tolerance)
        {
            for (int x = x0; x < x0 + 30; x++)
                for (int y = y0; y < y0 + 30; y++)
                {
                    Color c = bmp.GetPixel(x, y);
                    // Gray is 128 on each channel, and the first channel that is off by more than
                    // the tolerance ends the scan.
                    if (Math.Abs(c.R - 128) > tolerance || Math.Abs(c.G - 128) > tolerance || Math.Abs(c.B - 128) > tolerance)
                        return true;
                }
            return false;
        }
    }
}
