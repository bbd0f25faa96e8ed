// Stand-in for the phone's runtime: a bitmap of an element. There is no renderer here, so
// SaveJpeg writes a blank (mid-grey) placeholder JPEG of the asked width and height.
using System;
using System.IO;

namespace System.Windows.Media.Imaging
{
    public class WriteableBitmap
    {
        public WriteableBitmap(UIElement element, Transform transform)
        {
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// A baseline greyscale JPEG whose 8x8 blocks all hold level 128: each block is the
        /// one-bit code of "no DC change" and the one-bit code of "end of block".
        /// </summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            BinaryWriter w = new BinaryWriter(targetStream);
            byte[] quantization = new byte[64];
            for (int i = 0; i < quantization.Length; i++) quantization[i] = 1;
            w.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 });
            w.Write(quantization);
            w.Write(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(targetHeight >> 8), (byte)targetHeight,
                (byte)(targetWidth >> 8), (byte)targetWidth, 1, 1, 0x11, 0 });
            foreach (byte table in new byte[] { 0x00, 0x10 })
            {
                w.Write(new byte[] { 0xFF, 0xC4, 0, 20, table, 1 });
                w.Write(new byte[15]);
                w.Write((byte)0);
            }
            w.Write(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 });
            long bits = 2L * ((targetWidth + 7) / 8) * ((targetHeight + 7) / 8);
            byte[] scan = new byte[(bits + 7) / 8];
            if (bits % 8 != 0) scan[scan.Length - 1] = (byte)(0xFF >> (int)(bits % 8));
            w.Write(scan);
            w.Write(new byte[] { 0xFF, 0xD9 });
            w.Flush();
        }
    }
}
