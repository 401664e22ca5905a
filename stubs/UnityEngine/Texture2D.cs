// Stand-in for the Unity engine (the host): Texture2D, pixels kept in memory (blank until set) and real PNG output.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] m_Pixels; // made on first write; blank (all zero) until then
        private TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { m_Width = width; m_Height = height; m_Format = format; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

        public TextureFormat format { get { return m_Format; } }
        /// <summary>
        /// This is always 1, even for a texture made with mipmaps, while Unity counts every mip
        /// level.
        /// </summary>
        public int mipmapCount { get { return 1; } }

        private Color[] Pixels() { return m_Pixels ?? (m_Pixels = new Color[Math.Max(0, m_Width * m_Height)]); }
        private int Index(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
            return y * m_Width + x;
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped here, while Unity clamps or repeats them by
        /// the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return m_Pixels == null || m_Width == 0 || m_Height == 0 ? new Color(0f, 0f, 0f, 0f) : m_Pixels[Index(x, y)]; }
        /// <summary>
        /// This takes the nearest pixel with no filtering, while Unity blends the pixels around the
        /// point.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_Width), (int)(v * m_Height)); }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Pixels()[y * m_Width + x] = color; }
        public Color[] GetPixels() { return GetPixels(0, 0, m_Width, m_Height); }
        /// <summary>
        /// The mip level is ignored and the full image comes back, while Unity reads that level.
        /// </summary>
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] result = new Color[blockWidth * blockHeight];
            if (m_Pixels != null)
                for (int j = 0; j < blockHeight; j++)
                    for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32() { return Array.ConvertAll(GetPixels(), c => (Color32)c); }
        public void SetPixels32(Color32[] colors) { SetPixels(Array.ConvertAll(colors, c => (Color)c)); }
        /// <summary>
        /// Apply and Compress do nothing here, so pixels live only in memory. Unity uploads the
        /// pixels to the GPU on Apply and changes the texture format on Compress.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public void Compress(bool highQuality) { }

        // Copies the active render target's pixels; nothing is rendered, so the rect reads blank.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            if (m_Pixels == null) return;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, new Color(0f, 0f, 0f, 0f));
        }

        // Packs the textures in rows into this texture (at most maximumAtlasSize wide and high, shrunk to a power of
        // two that holds them); answers each one's place in UV coordinates.
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            int[] xs = new int[textures.Length], ys = new int[textures.Length];
            int x = 0, y = 0, row = 0, w = 0, h = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                int tw = textures[i].width, th = textures[i].height;
                if (x > 0 && x + tw > maximumAtlasSize) { x = 0; y += row + padding; row = 0; }
                xs[i] = x; ys[i] = y;
                x += tw + padding; row = Math.Max(row, th);
                w = Math.Max(w, xs[i] + tw); h = Math.Max(h, y + th);
            }
            m_Width = Math.Min(maximumAtlasSize, Mathf.NextPowerOfTwo(Math.Max(1, w)));
            m_Height = Math.Min(maximumAtlasSize, Mathf.NextPowerOfTwo(Math.Max(1, h)));
            m_Pixels = null;
            Rect[] rects = new Rect[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                Texture2D t = textures[i];
                // A texture that does not fit is cropped here, while Unity scales it down. Its
                // rect keeps the full size, so the rect can reach past 1.
                if (t.m_Pixels != null) SetPixels(xs[i], ys[i], Math.Min(t.width, m_Width - xs[i]), Math.Min(t.height, m_Height - ys[i]), t.GetPixels(0, 0, Math.Min(t.width, m_Width - xs[i]), Math.Min(t.height, m_Height - ys[i])));
                rects[i] = new Rect((float)xs[i] / m_Width, (float)ys[i] / m_Height, (float)t.width / m_Width, (float)t.height / m_Height);
            }
            return rects;
        }

        public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = null; return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { m_Format = format; return Resize(width, height); }

        // Takes the size from PNG or JPEG data; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            m_Pixels = null;
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    int marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        m_Height = (data[i + 5] << 8) | data[i + 6];
                        m_Width = (data[i + 7] << 8) | data[i + 8];
                        return true;
                    }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
            }
            m_Width = 8; m_Height = 8;
            return false;
        }

        // A real PNG of the texture's size (RGB for RGB24, else RGBA); rows go top first, as PNG wants.
        public byte[] EncodeToPNG()
        {
            bool rgb = m_Format == TextureFormat.RGB24 || m_Format == TextureFormat.RGB565 || m_Format == TextureFormat.DXT1;
            int channels = rgb ? 3 : 4;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] header = new byte[13];
            PutInt(header, 0, m_Width); PutInt(header, 4, m_Height);
            header[8] = 8; header[9] = (byte)(rgb ? 2 : 6);
            Chunk(png, "IHDR", header);
            MemoryStream data = new MemoryStream();
            using (ZLibStream z = new ZLibStream(data, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + m_Width * channels];
                for (int r = 0; r < m_Height; r++)
                {
                    if (m_Pixels != null)
                    {
                        int y = m_Height - 1 - r;
                        for (int x = 0; x < m_Width; x++)
                        {
                            Color32 c = m_Pixels[y * m_Width + x];
                            int o = 1 + x * channels;
                            row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b;
                            if (!rgb) row[o + 3] = c.a;
                        }
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void PutInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        private static uint[] s_Crc;
        private static void Chunk(Stream s, string type, byte[] body)
        {
            byte[] len = new byte[4];
            PutInt(len, 0, body.Length);
            s.Write(len, 0, 4);
            byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(head, 0, 4);
            s.Write(body, 0, body.Length);
            if (s_Crc == null)
            {
                s_Crc = new uint[256];
                for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; s_Crc[n] = c; }
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in head) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            foreach (byte b in body) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            crc ^= 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            PutInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }
    }
}
