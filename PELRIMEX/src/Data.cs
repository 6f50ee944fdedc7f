/*
 * Groups static byte-level helpers: reversible additive byte scrambling keyed by DefaultKey or a
 * caller key, bit packing, length-prefixed strings, reader and writer factories, and
 * object-to-byte conversion. Writers and readers come in matching pairs. WriteStr with one width
 * is read back by ReadStr with the same width, and ToBytes packs bools in the order the ReadBits
 * overloads unpack them. Each Encrypt or EncryptText is undone only by the Decrypt or DecryptText
 * of the same kind, with the same key and length. The array transforms change the passed array in
 * place and return that same array.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace PELRIMEX
{
    public static class Data
    {
        /// <summary>
        /// Converted from Sett.AppID on each access; every key-less call in this class falls back
        /// to it.
        /// </summary>
        public static byte[] DefaultKey { get { return Str.ToBytes(Sett.AppID); } }

        #region Crypto

        /// <summary>
        /// Simple and Fast (not for security purposes). For passwords HMAC and PBKDF2 are better
        /// (in the .NET Framework see the HMACSHA1 and Rfc2898DeriveBytes classes).
        /// Used to store a hash of passwords or keys instead of the plain password or key.
        /// </summary>
        /// <returns>Unsigned hash number.</returns>
        public static uint Hash(string text)
        {
            // Sums each character code times its index, so index 0 never counts: "ab" hashes to
            // 0*97 + 1*98 = 98, and an empty string hashes to 0.
            uint h = 0;
            for (int i = 0, len = text.Length; i < len; i++)
                h += (uint)(i * text[i]) % uint.MaxValue;
            return h;
        }

        /// <summary>
        /// This is a stupid and not very secure but fast encryption method for obfuscation.
        /// This encryption method is ok for the settings. 
        /// Different apps cannot read these settings.
        /// This method uses less memory (often Memory is more valuable than CPU Cycles).
        /// Simple and Fast (not for security purposes).
        /// </summary>
        #region XOR (Time, Data, Output)

        /// <returns>If the key or pass is missing use the default key.</returns>
        public static byte[] GetKey(string pass)
        {
            // A null or empty pass gives DefaultKey; any other text is converted with Str.ToBytes.
            return Str.IsEmpty(pass) ? DefaultKey : Str.ToBytes(pass);
        }

        /// <returns>If the key or pass is missing use the default key.</returns>
        public static byte[] GetKey(byte[] key)
        {
            // Only null falls back; an empty array is returned as is.
            if (key == null)
                return DefaultKey;
            return key;
        }

        /// <summary>
        /// DO NOT USE FOR PASSWORDS.
        /// </summary>
        public static byte[] Encrypt(byte[] data, int len, byte[] key = null)
        {
            // len must not exceed data.Length. The key must hold at least one byte when len is
            // above zero, because indexing an empty key throws.
            if (key == null)
                key = DefaultKey;
            // a walks the data and b walks the key, resetting to 0 at keyLen, so the key repeats
            // over the data.
            int a = 0, b = 0, keyLen = key.Length;
            while (a < len)
            {
                // Byte addition wraps modulo 256: a data byte of 250 with key byte 10 is stored as
                // 4, and Decrypt subtracting 10 gives back 250.
                data[a] += key[b++];
                if (b == keyLen)
                    b = 0;
                a++;
            }
            return data;
        }

        /// <summary>
        /// DO NOT USE FOR PASSWORDS.
        /// </summary>
        public static byte[] Encrypt(this byte[] data, byte[] key = null)
        {
            // Scrambles the whole array in place.
            return Encrypt(data, data.Length, key);
        }

        /// <summary>
        /// DO NOT USE FOR PASSWORDS.
        /// Use it also for encrypting text with various lengths (longer or shorter).
        /// </summary>
        public static byte[] EncryptText(byte[] data, int len, byte[] key = null)
        {
            // Like Encrypt, but each key byte is shifted by a running keySum that grows after
            // every full pass over the key. Equal data blocks therefore scramble differently in
            // each pass.
            if (key == null)
                key = DefaultKey;
            int keyLen = key.Length;
            // keySum starts at keyLen plus the sum of the key bytes: for key {1, 2} it is 2 + 1 +
            // 2 = 5.
            int keySum = keyLen;
            int i = 0;
            for (int j = 0; j < keyLen; j++)
                keySum += key[j];
            for (int j = 0; j < len; j++)
            {
                // With key {1, 2}, the first pass adds 1+5=6 and 2+5=7, then keySum becomes 7 and
                // the second pass adds 8 and 9. Each sum is cut to a byte.
                data[j] += (byte)(key[i++] + keySum);
                if (i == keyLen)
                {
                    i = 0;
                    // The offset grows only between passes, so DecryptText repeats the same
                    // sequence as long as it walks the data from index 0 with the same key.
                    keySum += keyLen;
                }
            }
            return data;
        }

        /// <summary>
        /// DO NOT USE FOR PASSWORDS.
        /// Use it also for encrypting text with various lengths (longer or shorter).
        /// </summary>
        public static byte[] EncryptText(this byte[] data, byte[] key = null)
        {
            // Scrambles the whole array in place.
            return EncryptText(data, data.Length, key);
        }

        /// <summary>
        /// DO NOT USE FOR PASSWORDS.
        /// </summary>
        public static byte[] Decrypt(byte[] data, int len, byte[] key = null)
        {
            if (key == null)
                key = DefaultKey;
            int a = 0, b = 0, keyLen = key.Length;
            while (a < len)
            {
                // Subtracts the same key bytes in the same order Encrypt added them, wrapping
                // modulo 256.
                data[a] -= key[b++];
                if (b == keyLen)
                    b = 0;
                a++;
            }
            return data;
        }

        /// <summary>
        /// DO NOT USE FOR PASSWORDS.
        /// </summary>
        public static byte[] Decrypt(this byte[] data, byte[] key = null)
        {
            // Restores the whole array in place.
            return Decrypt(data, data.Length, key);
        }

        /// <summary>
        /// DO NOT USE FOR PASSWORDS.
        /// Use it also for decrypting text with various lengths (longer or shorter).
        /// </summary>
        public static byte[] DecryptText(byte[] data, int len, byte[] key = null)
        {
            if (key == null)
                key = DefaultKey;
            int keyLen = key.Length;
            int keySum = keyLen;
            int i = 0;
            // keySum must start exactly as in EncryptText, or every restored byte is off.
            for (int j = 0; j < keyLen; j++)
                keySum += key[j];
            for (int j = 0; j < len; j++)
            {
                // Subtracts the same sequence EncryptText added: with key {1, 2} that is 6, 7,
                // then 8, 9 after keySum grows.
                data[j] -= (byte)(key[i++] + keySum);
                if (i == keyLen)
                {
                    i = 0;
                    keySum += keyLen;
                }
            }
            return data;
        }

        /// <summary>
        /// DO NOT USE FOR PASSWORDS.
        /// Use it also for decrypting text with various lengths (longer or shorter).
        /// </summary>
        public static byte[] DecryptText(this byte[] data, byte[] key = null)
        {
            // Restores the whole array in place.
            return DecryptText(data, data.Length, key);
        }
        #endregion

        /// <summary>
        /// Doing this to the encrypted data, may increase the entropy (depending on data).
        /// Invert each bit.
        /// </summary>
        public static byte[] SwitchBits(byte[] data)
        {
            // Applying this twice restores the input: 0x0F becomes 0xF0 and then 0x0F again.
            int len = data.Length;
            for (int i = 0; i < len; i++)
                data[i] = (byte)~data[i];
            return data;
        }

        /// <summary>
        /// Compares the length and the bytes of 'b1' with 'b2'.
        /// </summary>
        /// <returns>False if the length of the two byte arrays are different.</returns>
        public static bool IsEqual(this byte[] b1, byte[] b2)
        {
            // Two empty arrays compare equal, and a null argument throws.
            int len = b1.Length;
            if (len == b2.Length)
            {
                for (int i = 0; i < len; i++)
                {
                    if (b1[i] != b2[i])
                        return false;
                }
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Compares only the first 'len' bytes of 'b1' and 'b2'.
        /// </summary>
        public static bool IsEqual(this byte[] b1, byte[] b2, int len)
        {
            // Both arrays must hold at least len bytes, and a len of 0 or less returns true.
            for (int i = 0; i < len; i++)
            {
                if (b1[i] != b2[i])
                    return false;
            }
            return true;
        }
        #endregion Crypto

        #region Bits

        public static byte[] ToBytes(BitArray bits)
        {
            // Decimal division keeps the fraction for Ceiling: 10 bits need 2 bytes, and the top
            // six bits of the second byte stay zero.
            byte[] bytes = new byte[(int)Math.Ceiling((decimal)bits.Length / 8)];
            bits.CopyTo(bytes, 0);
            return bytes;
        }

        public static byte[] ToBytes(params bool[] bits)
        {
            byte[] bytes = new byte[(int)Math.Ceiling((decimal)bits.Length / 8)];
            // Bit 0 of the input lands in the lowest bit of byte 0, the same order ReadBits reads
            // back.
            new BitArray(bits).CopyTo(bytes, 0);
            return bytes;
        }

        /// <summary>
        /// Assigns a byte array based on the number of required bytes (even if not all will be used).
        /// </summary>
        /// <param name="len">Number of bytes, use 0 to automatically calculate the number of required bytes.</param>
        /// <param name="bits">The value of the bits.</param>
        public static byte[] ToBytes(int len, params bool[] bits)
        {
            // A positive len fixes the array size even when fewer bytes are needed; it must still
            // leave room for all bits during CopyTo.
            byte[] bytes = new byte[len > 0 ? len : (int)Math.Ceiling((decimal)bits.Length / 8)];
            new BitArray(bits).CopyTo(bytes, 0);
            return bytes;
        }

        public static void ReadBits(BinaryReader br, out BitArray ba, int bytesCount)
        {
            // ReadBytes returns fewer bytes at the end of the stream, so the BitArray may be
            // shorter than bytesCount*8.
            ba = new BitArray(br.ReadBytes(bytesCount));
        }

        public static void ReadBits(BinaryReader br, ref bool bit1)
        {
            // Reads one whole byte and takes its lowest bit. At the end of the stream the array is
            // empty and indexing throws.
            BitArray ba = new BitArray(br.ReadBytes(1));
            bit1 = ba[0];
        }

        public static void ReadBits(BinaryReader br, ref bool bit1, ref bool bit2)
        {
            BitArray ba = new BitArray(br.ReadBytes(1));
            bit1 = ba[0];
            bit2 = ba[1];
        }

        public static void ReadBits(BinaryReader br, ref bool bit1, ref bool bit2, ref bool bit3)
        {
            BitArray ba = new BitArray(br.ReadBytes(1));
            bit1 = ba[0];
            bit2 = ba[1];
            bit3 = ba[2];
        }

        public static void ReadBits(BinaryReader br, ref bool bit1, ref bool bit2, ref bool bit3, ref bool bit4)
        {
            BitArray ba = new BitArray(br.ReadBytes(1));
            bit1 = ba[0];
            bit2 = ba[1];
            bit3 = ba[2];
            bit4 = ba[3];
        }

        public static void ReadBits(BinaryReader br, ref bool bit1, ref bool bit2, ref bool bit3, ref bool bit4, ref bool bit5)
        {
            BitArray ba = new BitArray(br.ReadBytes(1));
            bit1 = ba[0];
            bit2 = ba[1];
            bit3 = ba[2];
            bit4 = ba[3];
            bit5 = ba[4];
        }

        public static void ReadBits(BinaryReader br, ref bool bit1, ref bool bit2, ref bool bit3, ref bool bit4, ref bool bit5, ref bool bit6)
        {
            BitArray ba = new BitArray(br.ReadBytes(1));
            bit1 = ba[0];
            bit2 = ba[1];
            bit3 = ba[2];
            bit4 = ba[3];
            bit5 = ba[4];
            bit6 = ba[5];
        }

        public static void ReadBits(BinaryReader br, ref bool bit1, ref bool bit2, ref bool bit3, ref bool bit4, ref bool bit5, ref bool bit6, ref bool bit7)
        {
            BitArray ba = new BitArray(br.ReadBytes(1));
            bit1 = ba[0];
            bit2 = ba[1];
            bit3 = ba[2];
            bit4 = ba[3];
            bit5 = ba[4];
            bit6 = ba[5];
            bit7 = ba[6];
        }

        public static void ReadBits(BinaryReader br, ref bool bit1, ref bool bit2, ref bool bit3, ref bool bit4, ref bool bit5, ref bool bit6, ref bool bit7, ref bool bit8)
        {
            // All eight bits of the byte are used, lowest first, matching the bool order given to
            // ToBytes.
            BitArray ba = new BitArray(br.ReadBytes(1));
            bit1 = ba[0];
            bit2 = ba[1];
            bit3 = ba[2];
            bit4 = ba[3];
            bit5 = ba[4];
            bit6 = ba[5];
            bit7 = ba[6];
            bit8 = ba[7];
        }
        #endregion Bits

        #region String

        public static string[] ReadStr(BinaryReader br)
        {
            // The count prefix is one byte, so at most 255 strings fit. Each string uses
            // BinaryReader's own length prefix, which differs from the ReadStr(N.Type) format.
            int count = br.ReadByte();
            string[] strings = new string[count];
            for (int i = 0; i < count; i++)
                strings[i] = br.ReadString();
            return strings;
        }

        public static string[] ReadStr(BinaryReader br, out int count)
        {
            // Same format as the overload above, also handing the count read to the caller.
            count = br.ReadByte();
            string[] strings = new string[count];
            for (int i = 0; i < count; i++)
                strings[i] = br.ReadString();
            return strings;
        }

        public static string[] ReadStr(BinaryReader br, int count)
        {
            // No count is read; the caller must know how many strings follow.
            string[] strings = new string[count];
            for (int i = 0; i < count; i++)
                strings[i] = br.ReadString();
            return strings;
        }

        public static string ReadStr(BinaryReader br, N.Type maxSize)
        {
            // The prefix width must match the width used by WriteStr for the same field.
            int len; // do not use uint
            if (maxSize == N.Type.Byte)
                len = br.ReadByte();
            else if (maxSize == N.Type.UInt16)
                len = br.ReadUInt16();
            else if (maxSize == N.Type.Int32)
                len = br.ReadInt32();
            else
                len = 0;
            // A zero or negative Int32 prefix gives Empty. Any other maxSize reads nothing at all
            // and also gives Empty.
            if (len <= 0)
                return Str.Empty;
            return Str.FromBytes(br.ReadBytes(len));
        }

        public static bool ReadStr(BinaryReader br, out string t, N.Type maxSize)
        {
            // t always receives the string read; the return value only tells whether it is
            // non-empty.
            return Str.NotEmpty(t = ReadStr(br, maxSize));
        }

        /// <summary>
        /// Save the string on the BinaryWriter by adding the string size (Byte, UInt16 or Int32) before it.
        /// </summary>
        public static void WriteStr(BinaryWriter bw, string t, N.Type maxSize)
        {
            // Writes a prefix of the chosen width followed by the raw bytes. Any maxSize other
            // than the three handled writes nothing.
            byte[] bytes;
            if (maxSize == N.Type.Byte)
            {
                // A null or empty string writes only a zero prefix, which ReadStr turns back into
                // Empty.
                if (Str.NotEmpty(t))
                {
                    bytes = Str.ToBytes(t, out byte len);
                    bw.Write(len);
                    bw.Write(bytes);
                }
                else
                    bw.Write(Convert.ToByte(0));
            }
            else if (maxSize == N.Type.UInt16)
            {
                if (Str.NotEmpty(t))
                {
                    bytes = Str.ToBytes(t, out ushort len);
                    bw.Write(len);
                    bw.Write(bytes);
                }
                else
                    bw.Write(Convert.ToUInt16(0));
            }
            else if (maxSize == N.Type.Int32)
            {
                if (Str.NotEmpty(t))
                {
                    bytes = Str.ToBytes(t, out int len);
                    bw.Write(len);
                    bw.Write(bytes);
                }
                else
                    bw.Write(0);
            }
        }

        /// <summary>
        /// Save the string on the BinaryWriter by adding the string size (Byte, UInt16 or Int32) before it.
        /// </summary>
        public static void WriteStr(BinaryWriter bw, string t, out N.Type sizeType)
        {
            // Picks the narrowest prefix that fits, and the caller must store sizeType to read the
            // value back with ReadStr.
            sizeType = N.Type.Byte;
            if (Str.NotEmpty(t))
            {
                byte[] bytes = Str.ToBytes(t, out int len);
                // A 300-byte string exceeds 255, so it gets a UInt16 prefix and sizeType UInt16.
                if (len <= byte.MaxValue)
                    bw.Write(Convert.ToByte(len));
                else if (len <= ushort.MaxValue)
                {
                    sizeType = N.Type.UInt16;
                    bw.Write(Convert.ToUInt16(len));
                }
                else
                {
                    sizeType = N.Type.Int32;
                    bw.Write(len);
                }
                bw.Write(bytes);
            }
            else
                bw.Write(Convert.ToByte(0));
        }
        #endregion String

        #region Stream
        /// <summary>
        /// The factories wrap a new MemoryStream, and a null enc falls back to UTF-8.
        /// </summary>
        public static StreamReader SR() { return new StreamReader(new MemoryStream()); }
        public static StreamReader SR(Encoding enc) { return new StreamReader(new MemoryStream(), enc ?? Encoding.UTF8); }
        public static StreamReader SR(byte[] data) { return new StreamReader(new MemoryStream(data), Encoding.UTF8); }
        public static StreamReader SR(byte[] data, Encoding enc) { return new StreamReader(new MemoryStream(data), enc ?? Encoding.UTF8); }
        public static BinaryReader BR() { return new BinaryReader(new MemoryStream()); }
        public static BinaryReader BR(Encoding enc) { return new BinaryReader(new MemoryStream(), enc ?? Encoding.UTF8); }
        public static BinaryReader BR(byte[] data) { return new BinaryReader(new MemoryStream(data), Encoding.UTF8); }
        public static BinaryReader BR(byte[] data, Encoding enc) { return new BinaryReader(new MemoryStream(data), enc ?? Encoding.UTF8); }

        /// <summary>
        /// These wrap the caller's stream, and disposing the reader or writer also closes that
        /// stream.
        /// </summary>
        public static StreamReader SR(Stream s) { return new StreamReader(s, Encoding.UTF8); }
        public static StreamReader SR(Stream s, Encoding enc) { return new StreamReader(s, enc ?? Encoding.UTF8); }
        public static StreamReader SR(Stream s, long position) { return SR(s, position, Encoding.UTF8); }
        public static StreamReader SR(Stream s, long position, Encoding enc)
        {
            // Position is set after construction and before any read, so the stream must be
            // seekable.
            StreamReader sr = SR(s, enc);
            sr.BaseStream.Position = position;
            return sr;
        }

        public static BinaryReader BR(Stream s) { return new BinaryReader(s, Encoding.UTF8); }
        public static BinaryReader BR(Stream s, Encoding enc) { return new BinaryReader(s, enc ?? Encoding.UTF8); }
        public static BinaryReader BR(Stream s, long position) { return BR(s, position, Encoding.UTF8); }
        public static BinaryReader BR(Stream s, long position, Encoding enc)
        {
            BinaryReader br = BR(s, enc);
            br.BaseStream.Position = position;
            return br;
        }

        public static StreamWriter SW() { return new StreamWriter(new MemoryStream(), Encoding.UTF8); }
        public static StreamWriter SW(Stream s) { return new StreamWriter(s, Encoding.UTF8); }
        public static StreamWriter SW(Stream s, Encoding enc) { return new StreamWriter(s, enc ?? Encoding.UTF8); }
        public static StreamWriter SW(Stream s, long position) { return SW(s, position, Encoding.UTF8); }
        public static StreamWriter SW(Stream s, long position, Encoding enc)
        {
            // The stream must be seekable, and writing starts at the given position.
            StreamWriter sw = SW(s, enc);
            sw.BaseStream.Position = position;
            return sw;
        }

        public static BinaryWriter BW() { return new BinaryWriter(new MemoryStream(), Encoding.UTF8); }
        public static BinaryWriter BW(Stream s) { return new BinaryWriter(s, Encoding.UTF8); }
        public static BinaryWriter BW(Stream s, Encoding enc) { return new BinaryWriter(s, enc ?? Encoding.UTF8); }
        public static BinaryWriter BW(Stream s, long position) { return BW(s, position, Encoding.UTF8); }
        public static BinaryWriter BW(Stream s, long position, Encoding enc)
        {
            BinaryWriter bw = BW(s, enc);
            bw.BaseStream.Position = position;
            return bw;
        }

        /// <summary>
        /// Checks the total length, not the bytes left; use EOS or NotEOS for the read position.
        /// </summary>
        public static bool HasData(BinaryReader br) { return br.BaseStream.Length > 0L; }
        public static bool HasData(this StreamReader sr) { return sr.BaseStream.Length > 0L; }
        public static bool IsEmpty(BinaryReader br) { return br.BaseStream.Length == 0L; }
        public static bool IsEmpty(StreamReader sr) { return sr.BaseStream.Length == 0L; }
        public static bool EOS(BinaryReader br) { return br.BaseStream.Position >= br.BaseStream.Length; }
        public static bool NotEOS(BinaryReader br) { return br.BaseStream.Position < br.BaseStream.Length; }

        public static MemoryStream MS() { return new MemoryStream(); }
        public static MemoryStream MS(byte[] buffer) { return new MemoryStream(buffer); }
        /// <summary>
        /// Copies the contents, so the new stream shares no buffer with ms.
        /// </summary>
        public static MemoryStream MS(MemoryStream ms) { return new MemoryStream(ms.ToArray()); }

        public static byte[] ToArray(this Stream stream)
        {
            // Flushes first so buffered bytes reach the stream. A stream that is not a
            // MemoryStream makes the cast give null and the call throw.
            stream.Flush();
            return (stream as MemoryStream).ToArray();
        }

        public static byte[] ToArray(this StreamWriter sw)
        {
            sw.Flush();
            // The writer must wrap a MemoryStream, and ToArray returns all bytes regardless of
            // Position.
            return (sw.BaseStream as MemoryStream).ToArray();
        }

        public static byte[] ToArray(this BinaryWriter bw)
        {
            bw.Flush();
            return (bw.BaseStream as MemoryStream).ToArray();
        }
        #endregion Stream

        #region Object

        public static string ColorToHtml(Color color, bool includeHashtag)
        {
            // Writes RRGGBBAA with alpha last: half-transparent red gives "#FF000080".
            return $"{(includeHashtag ? "#" : Str.Empty)}{color.R:X2}{color.G:X2}{color.B:X2}{color.A:X2}";
        }

        /// <param name="htmlColor">With or without the #.</param>
        public static bool HtmlToColor(string htmlColor, out Color c)
        {
            // Alpha defaults to 255, so a 6-digit value is opaque.
            int a = 255, r = 0, g = 0, b = 0;
            bool converted = false;
            if (htmlColor.StartsWith("#"))
                htmlColor = htmlColor.Substring(1);
            // Only 6 or 8 hex digits are accepted; any other length leaves converted false and
            // returns Color.Empty.
            if (htmlColor.Length == 6 || htmlColor.Length == 8)
            {
                converted = int.TryParse(htmlColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out r);
                converted &= int.TryParse(htmlColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber, null, out g);
                converted &= int.TryParse(htmlColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out b);
            }
            // The last pair is alpha, matching ColorToHtml: "FF000080" gives alpha 128 with red
            // 255.
            if (htmlColor.Length == 8)
                converted &= int.TryParse(htmlColor.Substring(6, 2), System.Globalization.NumberStyles.HexNumber, null, out a);
            c = converted ? Color.FromArgb(a, r, g, b) : Color.Empty;
            return converted;
        }

        public static byte[] ObjectToBytes(object obj)
        {
            // obj and everything it references must be serializable, or Serialize throws.
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(ms, obj);
            return ms.ToArray();
        }

        /// <summary>
        /// Rebuilds only plain values: strings, numbers, chars, bools, decimals, dates, time spans,
        /// Guids and arrays of them. Any other type named in the bytes throws, so data from a file or
        /// stream cannot make the formatter build objects that run code.
        /// </summary>
        public static object BytesToObject(byte[] arr)
        {
            MemoryStream ms = new MemoryStream(arr);
            // The binder limits which types the stream may name.
            BinaryFormatter bf = new BinaryFormatter() { Binder = new ValueBinder() };
            ms.Position = 0L;
            return bf.Deserialize(ms);
        }

        sealed class ValueBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Looks only in the assembly that defines int and ignores assemblyName; a name not
                // found there gives null and ends in the exception.
                Type t = typeof(int).Assembly.GetType(typeName, false);
                if (t != null && (t.IsPrimitive || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(TimeSpan) || t == typeof(Guid))) return t;
                throw new SerializationException("Type not allowed: " + typeName);
            }
        }

        /// <summary>
        /// https://stackoverflow.com/questions/2623761/marshaling-a-byte-to-struct
        /// </summary>
        public static byte[] RawSerialize(object anyObj)
        {
            // anyObj must have a marshalable layout. The size is its unmanaged size, which can
            // differ from its managed size.
            int rawsize = Marshal.SizeOf(anyObj);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            // fDeleteOld is false because the buffer is freshly allocated and holds nothing to
            // free.
            Marshal.StructureToPtr(anyObj, buffer, false);
            byte[] rawdata = new byte[rawsize];
            Marshal.Copy(buffer, rawdata, 0, rawsize);
            Marshal.FreeHGlobal(buffer);
            return rawdata;
        }

        /// <summary>
        /// https://stackoverflow.com/questions/2623761/marshaling-a-byte-to-struct
        /// </summary>
        public static object RawDeSerialize(byte[] rawData, Type anyType)
        {
            int rawsize = Marshal.SizeOf(anyType);
            // Input shorter than the struct's unmanaged size returns null; longer input is read
            // only up to that size.
            if (rawsize > rawData.Length)
                return null;
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(rawData, 0, buffer, rawsize);
            var retobj = Marshal.PtrToStructure(buffer, anyType);
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
        #endregion Object
    }
}
