/*
 * Writes and reads a line-based text save format. Writers turn text into UTF-8 bytes, strip
 * carriage returns and end each value with a newline, so bools become T or F. Readers come in two
 * families, one over a BinaryReader and one over a ByteArray cursor (array, arrayIndex, maxBytes).
 * Each reader pulls one line and parses it, either by hand through BuildInt and BuildFloat or, in
 * ReadLong and the International readers, with Convert under the en-US culture. Values must be
 * read back one per line in the order they were written, and the ByteArray readers share the
 * static readChars buffer, so each result must be used before the next read.
 */
using Microsoft.Xna.Framework;
using System;
using System.Globalization;
using System.IO;
using System.Text;

public class SaveLoad {
    private static int readCharsMax = 256;
    public static char[] readChars = new char[readCharsMax];
    private static char[] floatChar = new char[3];
    private static char slashR = '\r';
    public static string falseString = "False";
    public static string falseStringShort = "F";
    public static string trueStringShort = "T";
    public static char falseChar = 'F';
    public static char trueChar = 'T';

    /// <summary>
    /// Drops every carriage return byte; the new array is shorter by their count.
    /// </summary>
    private static byte[] RemoveSlashR(byte[] oldInfo) {
        int foundRetorn = 0;
        for (int i = 0; i < oldInfo.Length; ++i) {
            if (oldInfo[i] == slashR) {
                foundRetorn++;
            }
        }

        // With no carriage return the input array is returned as is, with no copy.
        if (foundRetorn > 0) {
            byte[] newInfo = new byte[oldInfo.Length - foundRetorn];
            int count = 0;
            for (int i = 0; i < oldInfo.Length; ++i) {
                if (oldInfo[i] != slashR) {
                    newInfo[count] = oldInfo[i];
                    count++;
                }
            }

            return newInfo;
        } else {
            return oldInfo;
        }
    }

    public static void AddText(FileStream fs, string value) {
        // GetBytes emits no byte order mark, so the true flag does not change the written bytes; a
        // value holding a carriage return and newline pair is written with only the newline.
        byte[] info = new UTF8Encoding(true).GetBytes(value);
        byte[] infoNoR = RemoveSlashR(info);
        fs.Write(infoNoR, 0, infoNoR.Length);
    }

    public static void AddTextLine(FileStream fs, string value) {
        string newVal = value + '\n';
        byte[] info = new UTF8Encoding(true).GetBytes(newVal);
        byte[] infoNoR = RemoveSlashR(info);
        fs.Write(infoNoR, 0, infoNoR.Length);
    }

    public static void AddTextLine(BinaryWriter fs, string value) {
        string newVal = value + '\n';
        byte[] info = new UTF8Encoding(true).GetBytes(newVal);
        byte[] infoNoR = RemoveSlashR(info);
        fs.Write(infoNoR, 0, infoNoR.Length);
    }

    /// <summary>
    /// ReadBool reads these back by checking only whether the first character is 'F'.
    /// ReadBoolInternational uses Convert.ToBoolean, which expects True or False rather than the
    /// short forms.
    /// </summary>
    public static void WriteBool(BinaryWriter fs, bool pval) {
        if (pval) {
            AddTextLine(fs, trueStringShort);
        } else {
            AddTextLine(fs, falseStringShort);
        }
    }

    public static float ReadFloat(BinaryReader sr) {
        int index = 0;
        char[] charArray = ReadCharArray(sr, ref index);
        return BuildFloat(charArray, index);
    }

    public static int ReadInt(BinaryReader sr) {
        int index = 0;
        char[] charArray = ReadCharArray(sr, ref index);
        return BuildInt(charArray, index);
    }

    public static long ReadLong(BinaryReader sr) {
        bool bogus = false;
        string ss = ReadString(sr, ref bogus);
        if (bogus) return 0;
        return Convert.ToInt64(ss, new CultureInfo("en-US"));
    }

    public static bool ReadBool(BinaryReader sr) {
        int index = 0;
        char[] charArray = ReadCharArray(sr, ref index);
        if (charArray[0] == falseChar) return false;

        return true;
    }

    public static Vector2 ReadVector2(BinaryReader sr) {
        float x = ReadFloat(sr);
        float y = ReadFloat(sr);
        return new Vector2(x, y);
    }

    /// <summary>
    /// Reads up to 256 chars until a newline, then cuts the string at that newline. For "12\n" the
    /// 256-char string has the newline at 2, so Remove leaves "12". A ReadChar that throws stores
    /// '\0', sets bogusRead and makes the result "\n", and at end of file the method returns null.
    /// </summary>
    public static string ReadString(BinaryReader sr, ref bool bogusRead) {
        if (sr.PeekChar() == -1) return null; //end of file
        int strSize = 256;
        int index = 0;
        char[] charArray = new char[strSize];
        // The flag is cleared only after the end-of-file check, so a null return leaves the
        // caller's flag unchanged; the Convert-based callers then get 0 or false from the null
        // string.
        bogusRead = false;
        while (index < strSize) {
            try {
                charArray[index] = sr.ReadChar();
            } catch { // End of file Bogus characters
                charArray[index] = '\0';
                bogusRead = true;
            }
            if (charArray[index] == '\n') {
                break;
            }
            index++;
        }
        string newStr = new string(charArray);
        int newLoc = newStr.IndexOf('\n');
        int length = newStr.Length;
        if (!bogusRead) {
            newStr = newStr.Remove(newLoc, length - newLoc);
        } else { // End of file Bogus characters can't handle it wont parse correctly.
            newStr = "\n";
        }
        return newStr;
    }

    public static float ReadFloatInternational(BinaryReader sr) {
        bool bogus = false;
        string ss = ReadString(sr, ref bogus);
        if (bogus) return 0;
        return Convert.ToSingle(ss, new CultureInfo("en-US"));
    }

    public static int ReadIntInternational(BinaryReader sr) {
        bool bogus = false;
        string ss = ReadString(sr, ref bogus);
        if (bogus) return 0;
        return Convert.ToInt32(ss, new CultureInfo("en-US"));
    }

    public static long ReadLongInternational(BinaryReader sr) {
        bool bogus = false;
        string ss = ReadString(sr, ref bogus);
        if (bogus) return 0;
        return Convert.ToInt64(ss, new CultureInfo("en-US"));
    }

    public static bool ReadBoolInternational(BinaryReader sr) {
        bool bogus = false;
        string ss = ReadString(sr, ref bogus);
        if (bogus) return false;
        return Convert.ToBoolean(ss);
    }

    /// <summary>
    /// Reads a line the same way but without exception handling. index ends at the newline, which
    /// equals the count of characters before it, e.g. 3 for "3.5\n".
    /// </summary>
    public static char[] ReadCharArray(BinaryReader sr, ref int index) {
        if (sr.PeekChar() == -1) return null; //end of file
        int strSize = 256;
        index = 0;
        char[] charArray = new char[strSize];
        while (index < strSize) {
            charArray[index] = sr.ReadChar();
            if (charArray[index] == '\n') {
                break;
            }
            index++;
        }
        return charArray;
    }

    /// <summary>
    /// Parses by hand, so the result does not depend on the current culture. The mantissa is read
    /// right to left: digits add at place value divNum, and a '.' or ',' divides what was gathered
    /// by divNum and restarts divNum at 1, turning it into the fraction. For "-12.5" the sum goes
    /// 5, then 0.5, then 2.5, then 12.5, and '-' negates it to -12.5. For "1.5E+02" the exponent
    /// chars "02" give powerE 2, and 1.5 * 10^2 = 150.
    /// </summary>
    public static float BuildFloat(char[] charArray, int endIndex) {
        bool eLetter = false;
        int fIndex = 0;
        int eLocation = 0;
        for (int i = 0; i < endIndex; ++i) {
            if (!eLetter && charArray[i] == 'E') {
                eLetter = true;
                eLocation = i;
            } else if (eLetter && charArray[i] != '+') {
                // floatChar holds three characters, so an exponent longer than three characters
                // (a minus sign included; a plus sign is skipped) overflows the array.
                floatChar[fIndex] = charArray[i];
                fIndex++;
            }
        }
        int powerE = 1;
        if (eLetter) {
            endIndex = eLocation;
            powerE = BuildInt(floatChar, fIndex);
        }
        float flNum = 0;
        int intNum = 0;
        float divNum = 1;
        for (int i = endIndex - 1; i >= 0; i--) {
            if (charArray[i] == '.') {

                flNum /= divNum;
                divNum = 1;
            } else if (charArray[i] == ',') { //Mabe period usage changed to comma usage.
                flNum /= divNum;
                divNum = 1;
            } else if (charArray[i] == '-') {
                flNum = -flNum;
            } else {
                intNum = charArray[i] - '0';
                flNum += intNum * divNum;
                divNum *= 10;
            }
        }

        if (eLetter) {
            divNum = (float)Math.Pow(10, powerE); //Powers calculated here
            flNum *= divNum;
        }
        return flNum;
    }

    public static float ReadFloat(ByteArray sr) {
        int index = 0;
        char[] charArray = ReadBytes(sr, ref index);
        return BuildFloat(charArray, index);
    }

    /// <summary>
    /// Reads right to left: each digit adds at its place value and '-' negates the sum so far.
    /// "-42" gives 2, then 42, then -42, and endIndex 0 gives 0.
    /// </summary>
    public static int BuildInt(char[] charArray, int endIndex) {
        int intNum = 0;
        int num = 0;
        int divNum = 1;
        for (int i = endIndex - 1; i >= 0; i--) {
            if (charArray[i] == '-') {
                intNum = -intNum;
            } else {
                num = charArray[i] - '0';
                intNum += num * divNum;
                divNum *= 10;
            }
        }
        return intNum;
    }

    public static int ReadInt(ByteArray sr) {
        int index = 0;
        char[] charArray = ReadBytes(sr, ref index);
        return BuildInt(charArray, index);
    }

    /// <summary>
    /// There is no bogus flag here: at end of data ReadString returns null and Convert.ToInt64
    /// turns that into 0.
    /// </summary>
    public static long ReadLong(ByteArray sr) {
        string ss = ReadString(sr);
        return Convert.ToInt64(ss, new CultureInfo("en-US"));
    }

    public static bool ReadBool(ByteArray sr) {
        int index = 0;
        char[] charArray = ReadBytes(sr, ref index);
        if (charArray[0] == falseChar) return false;

        return true;
    }

    public static Vector2 ReadVector2(ByteArray sr) {
        float x = ReadFloat(sr);
        float y = ReadFloat(sr);
        return new Vector2(x, y);
    }

    public static string ReadString(ByteArray sr) {
        return ReadBytesAsString(sr);
    }


    /// <summary>
    /// Each byte is cast to one char, so a multi-byte UTF-8 character comes back as several chars.
    /// A line ends at a newline or at a carriage return, and after a carriage return a following
    /// newline is also consumed. For "7\r\n" the result is "7" and the cursor lands past the
    /// newline.
    /// </summary>
    public static string ReadBytesAsString(ByteArray sr) {
        if (sr.arrayIndex == sr.maxBytes) return null; //end of file
        int strSize = 0;
        bool endOnSlash = false;
        while (strSize < readCharsMax) {
            readChars[strSize] = (char)sr.array[sr.arrayIndex];
            sr.arrayIndex++;
            if (readChars[strSize] == '\n') {
                break;
            }
            if (readChars[strSize] == slashR) {
                endOnSlash = true;
                break;
            }
            strSize++;
        }

        // Built from the whole 256-char buffer. The first terminator in it is the one just stored,
        // since the loop stops at the first, so Remove drops it and every leftover char after it.
        string newStr = new string(readChars);
        int newLoc;
        if (endOnSlash) {
            newLoc = newStr.IndexOf(slashR);

            if (sr.array[sr.arrayIndex] == '\n') {
                sr.arrayIndex++;
            }
        } else {
            newLoc = newStr.IndexOf('\n');
        }
        int length = newStr.Length;
        newStr = newStr.Remove(newLoc, length - newLoc);

        return newStr;
    }

    /// <summary>
    /// Works like ReadBytesAsString but returns the raw shared buffer, with index set to the count
    /// of chars before the terminator. That count is how far BuildInt and BuildFloat read, and at
    /// end of data the method returns null with index 0.
    /// </summary>
    public static char[] ReadBytes(ByteArray sr, ref int index) {
        index = 0;
        if (sr.arrayIndex == sr.maxBytes) return null; //end of file
        while (index < readCharsMax) {
            readChars[index] = (char)sr.array[sr.arrayIndex];
            sr.arrayIndex++;
            if (readChars[index] == '\n') {
                break;
            }
            if (readChars[index] == slashR) {
                // Skips the '\n' of a "\r\n" pair, as ReadBytesAsString does.
                if (sr.arrayIndex < sr.maxBytes && sr.array[sr.arrayIndex] == '\n') {
                    sr.arrayIndex++;
                }
                break;
            }
            index++;
        }
        return readChars;
    }
}
