// Stand-in for the Unity engine (UnityEngine.Texture2D): a pixel buffer that can read the (blank) screen and encode itself as a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
    /// <summary>
    /// A texture kept as a buffer of pixels, row 0 at the bottom, starting fully transparent.
    /// Colours are stored as the format would store them: 8 bits a channel, alpha 1 for RGB24.
    /// </summary>
    public class Texture2D : Texture {
        /// <summary> Nothing is rendered, so the screen read by ReadPixels is one flat colour. </summary>
        private static readonly Color screenColor = Color.black;

        private readonly int m_Width;
        private readonly int m_Height;
        private readonly TextureFormat format;
        private readonly Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
            if (width <= 0 || height <= 0) {
                throw new ArgumentException("Failed to create texture because of invalid parameters.");
            }
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Stored(Color.clear);
        }

        public int width {
            get { return m_Width; }
        }

        public int height {
            get { return m_Height; }
        }

        /// <summary> Sets one pixel; coordinates outside the texture are ignored. </summary>
        public void SetPixel(int x, int y, Color color) {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            pixels[y * m_Width + x] = Stored(color);
        }

        /// <summary> One pixel; coordinates outside the texture are clamped to its edge. </summary>
        public Color GetPixel(int x, int y) {
            x = Math.Clamp(x, 0, m_Width - 1);
            y = Math.Clamp(y, 0, m_Height - 1);
            return pixels[y * m_Width + x];
        }

        /// <summary> Sets every pixel, row by row from the bottom. </summary>
        public void SetPixels(Color[] colors) {
            if (colors == null || colors.Length != pixels.Length) {
                throw new ArgumentException("SetPixels needs exactly width * height colours.");
            }
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Stored(colors[i]);
        }

        /// <summary> A copy of every pixel, row by row from the bottom. </summary>
        public Color[] GetPixels() {
            return (Color[])pixels.Clone();
        }

        /// <summary>
        /// Copies the screen's pixels inside source (screen pixels, origin bottom left) to the texture,
        /// its lower left corner at (destX, destY). Only the parts inside both the screen and the texture are copied.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) {
            int left = (int)source.x, bottom = (int)source.y;
            int w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++) {
                for (int i = 0; i < w; i++) {
                    int sx = left + i, sy = bottom + j;
                    if (sx < 0 || sy < 0 || sx >= Screen.width || sy >= Screen.height) continue;
                    SetPixel(destX + i, destY + j, screenColor);
                }
            }
        }

        /// <summary> Would upload the pixels to the GPU; here the buffer is all there is. </summary>
        public void Apply() {
        }

        /// <summary> A PNG file of the pixels: 8-bit RGB for RGB24, RGBA otherwise, top row first. </summary>
        public byte[] EncodeToPNG() {
            bool alpha = format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;

            var raw = new byte[m_Height * (1 + m_Width * channels)];
            int n = 0;
            for (int y = m_Height - 1; y >= 0; y--) {
                raw[n++] = 0; // filter: none
                for (int x = 0; x < m_Width; x++) {
                    var c = pixels[y * m_Width + x];
                    raw[n++] = ToByte(c.r);
                    raw[n++] = ToByte(c.g);
                    raw[n++] = ToByte(c.b);
                    if (alpha) raw[n++] = ToByte(c.a);
                }
            }

            byte[] compressed;
            using (var buffer = new MemoryStream()) {
                using (var zlib = new ZLibStream(buffer, CompressionLevel.Optimal, true)) {
                    zlib.Write(raw, 0, raw.Length);
                }
                compressed = buffer.ToArray();
            }

            var header = new byte[13];
            WriteInt(header, 0, m_Width);
            WriteInt(header, 4, m_Height);
            header[8] = 8; // bits per channel
            header[9] = (byte)(alpha ? 6 : 2); // colour type: RGBA or RGB
            // compression, filter method and interlace stay 0

            using (var png = new MemoryStream()) {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        /// <summary> The colour as this format keeps it: channels clamped to 8 bits, alpha 1 without an alpha channel. </summary>
        private Color Stored(Color c) {
            float a = format == TextureFormat.RGB24 ? 1f : ToByte(c.a) / 255f;
            return new Color(ToByte(c.r) / 255f, ToByte(c.g) / 255f, ToByte(c.b) / 255f, a);
        }

        private static byte ToByte(float v) {
            return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        }

        private static void WriteInt(byte[] bytes, int at, int value) {
            bytes[at] = (byte)(value >> 24);
            bytes[at + 1] = (byte)(value >> 16);
            bytes[at + 2] = (byte)(value >> 8);
            bytes[at + 3] = (byte)value;
        }

        /// <summary> Length, type, data and the CRC-32 of type and data. </summary>
        private static void WriteChunk(Stream png, string type, byte[] data) {
            var head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            png.Write(head, 0, 8);
            png.Write(data, 0, data.Length);

            uint crc = 0xFFFFFFFFu;
            crc = Crc(crc, head, 4, 4);
            crc = Crc(crc, data, 0, data.Length);
            var tail = new byte[4];
            WriteInt(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
            png.Write(tail, 0, 4);
        }

        private static uint[] crcTable;

        /// <summary> Feeds bytes into a CRC-32 (polynomial 0xEDB88320), as PNG chunks use. </summary>
        private static uint Crc(uint crc, byte[] bytes, int start, int count) {
            if (crcTable == null) {
                var table = new uint[256];
                for (uint i = 0; i < 256; i++) {
                    uint c = i;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[i] = c;
                }
                crcTable = table;
            }
            for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
