/*
 * Holds a fixed-size byte buffer with cursor fields. It also offers static helpers that work on
 * files through that buffer. CountBytes reads an optional existing header from a file and measures
 * the bytes after it. It then reads those bytes into memory, closes the reader and recreates the
 * file as the prefix, the count and then the payload. ReadByteArray copies whatever is left in an
 * open reader's stream into a ByteArray. Two shared buffers of 0x100000 bytes each are created by
 * the static field initialisers.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;

public class ByteArray 
{
    public byte[] array;
    /// <summary>
    /// Capacity in bytes; the constructor replaces this default with the length it allocates.
    /// </summary>
    public long maxBytes = 0x100000;
    public long arrayIndex = 0;
    public long arrayCount = 0;
    public int arrayGroupEnd = 0;

    public ByteArray(int newMax)
    {
        array = new byte[newMax];
        maxBytes = newMax;
        arrayCount = 0;
    }
}

  public class ByteCounter {

    public static void CountBytes(string fnamePath)
    {
        System.Console.WriteLine("br.BaseStream.Length MAKES THIS OBSOLETE!");

        FileStream fstreamIn = new FileStream(fnamePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        using BinaryReader br = new BinaryReader(fstreamIn);

        bool foundEOF = false;
        string tempRead = SaveLoad.ReadString(br,ref foundEOF);
        if (!foundEOF)
        {
            // Read past preloaded count.
            long fileOffsetMoveTo = 0;
            // When the file already starts with the prefix, its stored count is read past so the
            // rewritten file does not get a second header; otherwise the offset stays 0 and the
            // whole file, including the string just read, is treated as payload.
            if (tempRead  == countBytePrefix)
            {
                long tempByteCount = SaveLoad.ReadLong(br);
                fileOffsetMoveTo = fstreamIn.Position;
            }

            // Count bytes left to read.
            fstreamIn.Seek(0,SeekOrigin.End);
            // Example: a 100-byte file whose header ends at offset 14 gives 86 payload bytes.
            long byteCount = fstreamIn.Position - fileOffsetMoveTo;

            // Read rest of bytes
            fstreamIn.Seek(fileOffsetMoveTo,SeekOrigin.Begin);
            byte[] tempByteArray = new byte[byteCount];
            fstreamIn.Read(tempByteArray,0,tempByteArray.Length);
            // Closing the reader also closes the read stream, releasing the file before
            // File.Create truncates and rewrites it.
            br.Close();

            // Rebuild File
            using (FileStream fs = File.Create(fnamePath))
            {
                SaveLoad.AddTextLine(fs, countBytePrefix);

                SaveLoad.AddTextLine(fs, byteCount.ToString());
                fs.Write(tempByteArray, 0, tempByteArray.Length);
                fs.Close();
            }
        }
    }

    public static void ReadByteArray(ByteArray byteArray, BinaryReader br, string fnamePath)
    {
        // Fills the buffer from the reader's current position to the end of its stream. It resets
        // the cursor to 0 and sets both the count and the group end to the number of bytes
        // remaining, then closes the reader. The buffer must be at least that long for the Read
        // call to accept the count.
        long bytesToRead = br.BaseStream.Length;

        byteArray.arrayIndex = 0;
        byteArray.arrayCount = bytesToRead - br.BaseStream.Position;
        byteArray.arrayGroupEnd = (int)byteArray.arrayCount;
        br.BaseStream.Read(byteArray.array, 0, (int)byteArray.arrayCount);
        br.Close();
    }

    private static int byteArrayMax = 0x100000;
    private static int levelByteArrayMax = 0x100000;
    public static ByteArray byteArray = new ByteArray(byteArrayMax);
    public static ByteArray byteArrayLevel = new ByteArray(levelByteArrayMax);

    public static string countBytePrefix = "bytes:";
    public static string fname = @"\ByteCountFileNames.txt";
}
