// Stand-in for Unity: Texture, Texture2D (pixels, PNG encoding, image size from PNG bytes), Sprite, RenderTexture
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine;

public class Texture : Object
{
    protected int mWidth;
    protected int mHeight;

    public virtual int width => mWidth;

    public virtual int height => mHeight;

    public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

    public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
}

public class Texture2D : Texture
{
    // bottom row first, as Unity; allocated on first use (placeholders never need it)
    private Color[] mPixels;

    public Texture2D(int width, int height)
    {
        mWidth = Math.Max(1, width);
        mHeight = Math.Max(1, height);
    }

    private Color[] Pixels
    {
        get
        {
            if (mPixels == null)
            {
                mPixels = new Color[mWidth * mHeight];
            }
            return mPixels;
        }
    }

    public void SetPixel(int x, int y, Color color)
    {
        if (x >= 0 && y >= 0 && x < mWidth && y < mHeight)
        {
            Pixels[y * mWidth + x] = color;
        }
    }

    public void SetPixels(Color[] colors)
    {
        // A shorter array fills only the first pixels and a longer one is cut off, whereas Unity
        // rejects an array whose length differs from width times height.
        Array.Copy(colors, Pixels, Math.Min(colors.Length, mWidth * mHeight));
    }

    /// <summary>
    /// This does nothing here, whereas in Unity it uploads the changed pixels to the GPU.
    /// </summary>
    public void Apply()
    {
    }

    internal override Object CloneAsset()
    {
        Texture2D lCopy = (Texture2D)base.CloneAsset();
        lCopy.mPixels = (Color[])mPixels?.Clone();
        return lCopy;
    }

    #region PNG
    /// <summary>A real PNG file (8-bit RGBA).</summary>
    public byte[] EncodeToPNG()
    {
        byte[] lRaw = new byte[mHeight * (1 + mWidth * 4)];
        int k = 0;
        for (int y = mHeight - 1; y >= 0; y--)
        {
            lRaw[k++] = 0;
            for (int x = 0; x < mWidth; x++)
            {
                Color c = mPixels != null ? mPixels[y * mWidth + x] : default;
                lRaw[k++] = ToByte(c.r);
                lRaw[k++] = ToByte(c.g);
                lRaw[k++] = ToByte(c.b);
                lRaw[k++] = ToByte(c.a);
            }
        }
        MemoryStream lZ = new MemoryStream();
        using (ZLibStream lStream = new ZLibStream(lZ, CompressionLevel.Optimal, true))
        {
            lStream.Write(lRaw, 0, lRaw.Length);
        }
        MemoryStream lPng = new MemoryStream();
        lPng.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
        byte[] lHeader = new byte[13];
        WriteBE(lHeader, 0, mWidth);
        WriteBE(lHeader, 4, mHeight);
        lHeader[8] = 8;
        lHeader[9] = 6;
        WriteChunk(lPng, "IHDR", lHeader);
        WriteChunk(lPng, "IDAT", lZ.ToArray());
        WriteChunk(lPng, "IEND", new byte[0]);
        return lPng.ToArray();
    }

    private static byte ToByte(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);

    private static void WriteBE(byte[] pBuffer, int pOffset, int pValue)
    {
        pBuffer[pOffset] = (byte)(pValue >> 24);
        pBuffer[pOffset + 1] = (byte)(pValue >> 16);
        pBuffer[pOffset + 2] = (byte)(pValue >> 8);
        pBuffer[pOffset + 3] = (byte)pValue;
    }

    private static void WriteChunk(Stream pStream, string pType, byte[] pData)
    {
        byte[] lLength = new byte[4];
        WriteBE(lLength, 0, pData.Length);
        pStream.Write(lLength, 0, 4);
        byte[] lBody = new byte[4 + pData.Length];
        for (int i = 0; i < 4; i++)
        {
            lBody[i] = (byte)pType[i];
        }
        Array.Copy(pData, 0, lBody, 4, pData.Length);
        pStream.Write(lBody, 0, lBody.Length);
        byte[] lCrc = new byte[4];
        WriteBE(lCrc, 0, (int)Crc32(lBody));
        pStream.Write(lCrc, 0, 4);
    }

    private static uint Crc32(byte[] pData)
    {
        uint lCrc = 0xFFFFFFFF;
        foreach (byte b in pData)
        {
            lCrc ^= b;
            for (int i = 0; i < 8; i++)
            {
                lCrc = (lCrc & 1) != 0 ? (lCrc >> 1) ^ 0xEDB88320 : lCrc >> 1;
            }
        }
        return ~lCrc;
    }

    /// <summary>Takes the size of a PNG image (the pixels stay blank); false if the bytes are not a PNG.</summary>
    public bool LoadImage(byte[] data) => LoadImage(data, false);

    /// <summary>
    /// markNonReadable is ignored, and JPG data gives false here, whereas Unity's LoadImage decodes
    /// JPG as well as PNG.
    /// </summary>
    public bool LoadImage(byte[] data, bool markNonReadable)
    {
        if (!TryReadSize(data, out int lWidth, out int lHeight))
        {
            return false;
        }
        mWidth = lWidth;
        mHeight = lHeight;
        mPixels = null;
        return true;
    }

    internal static bool TryReadSize(byte[] pData, out int pWidth, out int pHeight)
    {
        pWidth = pHeight = 0;
        if (pData == null || pData.Length < 24)
        {
            return false;
        }
        if (pData[0] == 137 && pData[1] == 80 && pData[2] == 78 && pData[3] == 71)
        {
            pWidth = pData[16] << 24 | pData[17] << 16 | pData[18] << 8 | pData[19];
            pHeight = pData[20] << 24 | pData[21] << 16 | pData[22] << 8 | pData[23];
            return pWidth > 0 && pHeight > 0;
        }
        return false;
    }
    #endregion
}

public sealed class Sprite : Object
{
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    /// <summary>In pixels from the rect's bottom-left, as Unity.</summary>
    public Vector2 pivot { get; private set; }
    public float pixelsPerUnit { get; private set; } = 100f;

    private Sprite()
    {
    }

    /// <summary>Named after its texture (Unity leaves the name empty; the dump shows it).</summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
    {
        Sprite lSprite = new Sprite();
        lSprite.texture = texture;
        lSprite.rect = rect;
        lSprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
        lSprite.pixelsPerUnit = pixelsPerUnit;
        lSprite.mName = texture != null ? texture.name : "";
        return lSprite;
    }
}

public class RenderTexture : Texture
{
    public int depth { get; set; }

    public RenderTexture(int width, int height, int depth)
    {
        mWidth = width;
        mHeight = height;
        this.depth = depth;
    }

    public static RenderTexture active
    {
        get => EngineState.ActiveRenderTexture;
        set => EngineState.ActiveRenderTexture = value;
    }
}
