// Stand-in for Unity's Texture2D (UnityEngine): a pixel grid held in memory; nothing is uploaded.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A 2D texture whose pixels are kept as Colors, row by row from the bottom-left.
    /// </summary>
    public sealed class Texture2D : Texture
    {
        private Color[] pixels;

        // Used for Resources placeholders: a blank 1x1 texture.
        private Texture2D() : this(1, 1)
        {
        }

        /// <summary>A blank texture.</summary>
        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        /// <summary>A blank texture (pixels are kept as Colors whatever the format).</summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        /// <summary>Pixel at (x, y); coordinates outside are clamped to the edge.</summary>
        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0)
            {
                return Color.clear;
            }
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        /// <summary>A copy of all pixels, bottom row first.</summary>
        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        /// <summary>The pixels of a block, bottom row first; the block must lie inside.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            }
            return block;
        }

        /// <summary>Sets one pixel; outside the texture nothing happens.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        /// <summary>Sets all pixels; the array must hold width * height colours.</summary>
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>
        /// Copies a screen/render-target block to (destX, destY). Nothing is ever drawn, so the
        /// copied part (clipped to this texture) becomes blank.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = Math.Min((int)source.width, width - destX);
            int h = Math.Min((int)source.height, height - destY);
            for (int row = 0; row < h; row++)
            {
                Array.Clear(pixels, (destY + row) * width + destX, Math.Max(0, w));
            }
        }

        /// <summary>Uploads the pixels to the GPU: nothing to do here.</summary>
        public void Apply()
        {
        }

        /// <summary>Changes the size; the content becomes blank.</summary>
        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }
    }
}
