// Stand-in for the NativeShare plugin: the phone's share sheet, here the picture and its text written to Shared/ beside the program.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Hands a picture and its caption to the system's share sheet.
/// </summary>
public static class NativeShare
{
    /// <summary>
    /// Shares the screenshot with the text: writes Shared/Screenshot.bmp (24-bit) and Shared/Screenshot.txt.
    /// </summary>
    public static void ShareScreenshotWithText(Texture2D screenshot, string text)
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "Shared");
        Directory.CreateDirectory(folder);
        int width = screenshot.width;
        int height = screenshot.height;
        int row = (width * 3 + 3) & ~3;
        Color[] pixels = screenshot.GetPixels();
        using (BinaryWriter bmp = new BinaryWriter(File.Create(Path.Combine(folder, "Screenshot.bmp"))))
        {
            bmp.Write((byte)'B');
            bmp.Write((byte)'M');
            foreach (int value in new[] { 54 + row * height, 0, 54, 40, width, height, 24 << 16 | 1, 0, row * height, 2835, 2835, 0, 0 })
            {
                bmp.Write(value);
            }
            // Rows bottom first, as the texture keeps them; each pixel blue, green, red; rows padded to 4 bytes.
            for (int y = 0; y < height; y++)
            {
                byte[] line = new byte[row];
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    line[x * 3] = (byte)(Mathf.Clamp01(c.b) * 255f);
                    line[x * 3 + 1] = (byte)(Mathf.Clamp01(c.g) * 255f);
                    line[x * 3 + 2] = (byte)(Mathf.Clamp01(c.r) * 255f);
                }
                bmp.Write(line);
            }
        }
        File.WriteAllText(Path.Combine(folder, "Screenshot.txt"), text);
        Debug.Log("[NativeShare] " + width + "x" + height + " picture and the text \"" + text + "\" shared to " + folder);
    }
}
