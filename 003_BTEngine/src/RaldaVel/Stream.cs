/*
 * Serialises values into one byte array and reads them back in the same order. Writes append at
 * mEndIndex and grow the array through AddMem when space runs out. Reads consume from mStartIndex,
 * so the unread bytes always lie between the two cursors. Integers are packed little-endian by
 * hand. Strings, arrays and nested streams carry a two-byte length prefix, which the matching pop
 * reads with PeekUInt16 before checking bounds. A failed pop moves neither cursor and returns 0,
 * false, or the value given back by MyDebug.PopException instead of data.
 */
namespace RaldaVel
{
    using System;
    using System.Text;

    /// <summary>数据传输流(纯C#,不依赖于Unity引擎)</summary>
    public class Stream
    {
        /// <summary>
        /// Shared message for every rejected push and every pop that runs past mEndIndex.
        /// </summary>
        private const string popErrorLog = "流中没有足够内存";
        /// <summary>
        /// Read cursor: the index of the next byte a Pop or Peek returns. Only pops advance it, and
        /// Clear resets it to zero.
        /// </summary>
        public int mStartIndex;
        /// <summary>
        /// Write cursor: one past the last written byte. Pushes advance it, and every pop checks
        /// against it rather than against the array length.
        /// </summary>
        public int mEndIndex;
        /// <summary>
        /// Backing storage. It is public so PushStream can copy another stream's unread bytes
        /// directly. Its length is capacity, not content; count gives the content.
        /// </summary>
        public byte[] mBuffer;

        public Stream()
        {
            // The default capacity is 32 bytes, and pushes grow it when needed.
            this.mBuffer = new byte[32];
        }
        public Stream(int defSize)
        {
            // Zero or negative sizes fall back to 32, so the new Stream(0) in PopStream still gets
            // a usable array.
            this.mBuffer = new byte[(defSize <= 0) ? 32 : defSize];
        }

        /// <summary>
        /// Number of bytes written but not yet popped. For example, after pushing an int and
        /// popping a short it is 2.
        /// </summary>
        public int count { get { return this.mEndIndex - this.mStartIndex; } }
        //push stream
        public void PushInt8(bool value)
        {
            // A single byte needs only one free slot, so equality with the length is the
            // full-buffer test. Growth doubles the capacity.
            if (this.mEndIndex == this.mBuffer.Length)
            {
                this.AddMem(this.mBuffer.Length << 1);
            }
            // Booleans are stored as 1 or 0.
            this.mBuffer[this.mEndIndex++] = (byte)(value ? 1 : 0);
        }
        public void PushInt8(sbyte value)
        {
            if (this.mEndIndex == this.mBuffer.Length)
            {
                this.AddMem(this.mBuffer.Length << 1);
            }
            this.mBuffer[this.mEndIndex++] = (byte)value;
        }
        public void PushInt16(short value)
        {
            if (this.mEndIndex + 2 > this.mBuffer.Length)
            {
                this.AddMem((this.mBuffer.Length << 1) + 2);
            }
            // Low byte first: 0x1234 is written as 0x34 then 0x12, which matches the read order in
            // PopInt16.
            this.mBuffer[this.mEndIndex++] = (byte)value;
            this.mBuffer[this.mEndIndex++] = (byte)(value >> (0x08));
        }
        public void PushInt32(int value)
        {
            if (this.mEndIndex + 4 > this.mBuffer.Length)
            {
                this.AddMem((this.mBuffer.Length << 1) + 4);
            }
            // Little-endian: 0x01020304 lands as 04 03 02 01. The cast to byte keeps only the low
            // eight bits of each shifted value.
            this.mBuffer[this.mEndIndex++] = (byte)value;
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x08);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x10);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x18);
        }
        public void PushInt64(long value)
        {
            if (this.mEndIndex + 8 > this.mBuffer.Length)
            {
                this.AddMem((this.mBuffer.Length << 1) + 8);
            }
            this.mBuffer[this.mEndIndex++] = (byte)value;
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x08);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x10);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x18);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x20);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x28);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x30);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x38);
        }
        public void PushUInt8(byte value)
        {
            if (this.mEndIndex == this.mBuffer.Length)
            {
                this.AddMem(this.mBuffer.Length << 1);
            }
            this.mBuffer[this.mEndIndex++] = value;
        }
        public void PushUInt16(ushort value)
        {
            if (this.mEndIndex + 2 > this.mBuffer.Length)
            {
                this.AddMem((this.mBuffer.Length << 1) + 2);
            }
            this.mBuffer[this.mEndIndex++] = (byte)value;
            this.mBuffer[this.mEndIndex++] = (byte)(value >> (0x08));
        }
        public void PushUInt32(uint value)
        {
            if (this.mEndIndex + 4 > this.mBuffer.Length)
            {
                this.AddMem((this.mBuffer.Length << 1) + 4);
            }
            this.mBuffer[this.mEndIndex++] = (byte)value;
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x08);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x10);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x18);
        }
        public void PushUInt64(ulong value)
        {
            if (this.mEndIndex + 8 > this.mBuffer.Length)
            {
                this.AddMem((this.mBuffer.Length << 1) + 8);
            }
            this.mBuffer[this.mEndIndex++] = (byte)value;
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x08);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x10);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x18);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x20);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x28);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x30);
            this.mBuffer[this.mEndIndex++] = (byte)(value >> 0x38);
        }
        public void PushFloat(float value)
        {
            if (this.mEndIndex + 4 > this.mBuffer.Length)
            {
                this.AddMem((this.mBuffer.Length << 1) + 4);
            }
            // BitConverter uses the machine's byte order, so floats are not explicitly
            // little-endian like the integers. PopFloat reads them back with the same convention.
            Array.Copy(BitConverter.GetBytes(value), 0, this.mBuffer, this.mEndIndex, 4);
            this.mEndIndex += 4;
        }
        public void PushString(string value)
        {
            // The default form writes a two-byte length prefix so PopString() can find where the
            // text ends.
            PushString(value, true);
        }
        public void PushString(string value, bool addLen)
        {
            // The prefix counts UTF-8 bytes, not characters, so "é" adds 2 to it.
            byte[] temp = Encoding.UTF8.GetBytes(value);
            if (addLen) { PushUInt16((ushort)temp.Length); }
            if (this.mEndIndex + temp.Length > this.mBuffer.Length)
            {
                // Growing to twice the old capacity plus the string length always makes room. For
                // example, capacity 32, end 30 and 10 new bytes give a new capacity of 84.
                this.AddMem((this.mBuffer.Length + temp.Length) << 1);
            }
            Array.Copy(temp, 0, this.mBuffer, this.mEndIndex, temp.Length);
            this.mEndIndex += temp.Length;
        }
        //pop stream
        public bool PopBool()
        {
            if (this.mStartIndex >= this.mEndIndex)
            {
                MyDebug.Log(popErrorLog);
                return false;
            }
            // Any non-zero byte reads as true.
            return ((sbyte)this.mBuffer[this.mStartIndex++] != 0);
        }
        public sbyte PopInt8()
        {
            if (this.mStartIndex >= this.mEndIndex)
            {
                MyDebug.Log(popErrorLog);
                return 0;
            }
            return (sbyte)this.mBuffer[this.mStartIndex++];
        }
        public short PopInt16()
        {
            if (this.mStartIndex + 2 > this.mEndIndex)
            {
                MyDebug.Log(popErrorLog);
                return 0;
            }
            // C# evaluates operands left to right, so the first increment reads the low byte.
            // Bytes FF FF sum to 65535, which the cast to short turns into -1.
            return (short)(this.mBuffer[this.mStartIndex++] + (this.mBuffer[this.mStartIndex++] << 8));
        }
        public int PopInt32()
        {
            if (this.mStartIndex + 4 > this.mEndIndex)
            {
                MyDebug.LogError(popErrorLog);
                return 0;
            }
            // The top byte shifted by 24 can reach the sign bit, and the unchecked sum still gives
            // the two's-complement value. For example, FF FF FF FF gives 255 + 65280 + 16711680 -
            // 16777216 = -1.
            return (int)(this.mBuffer[this.mStartIndex++]
                + (this.mBuffer[this.mStartIndex++] << 8)
                + (this.mBuffer[this.mStartIndex++] << 0x10)
                + (this.mBuffer[this.mStartIndex++] << 0x18));
        }
        public long PopInt64()
        {
            if (this.mStartIndex + 8 > this.mEndIndex)
            {
                MyDebug.Log(popErrorLog);
                return 0L;
            }
            // Each higher byte is cast to long before shifting. An int shift uses only the low
            // five bits of its count, so shifts of 32 and above would wrap.
            return (this.mBuffer[this.mStartIndex++]
                + ((long)this.mBuffer[this.mStartIndex++] << 0x8)
                + ((long)this.mBuffer[this.mStartIndex++] << 0x10)
                + ((long)this.mBuffer[this.mStartIndex++] << 0x18)
                + ((long)this.mBuffer[this.mStartIndex++] << 0x20)
                + ((long)this.mBuffer[this.mStartIndex++] << 0x28)
                + ((long)this.mBuffer[this.mStartIndex++] << 0x30)
                + ((long)this.mBuffer[this.mStartIndex++] << 0x38));
        }
        public byte PopUInt8()
        {
            if (this.mStartIndex >= this.mEndIndex)
            {
                // The fallback value comes from MyDebug.PopException, which is given 0 and the
                // message. The cursor is not moved.
                return MyDebug.PopException<byte>(0, popErrorLog);
            }
            return this.mBuffer[this.mStartIndex++];
        }
        public ushort PopUInt16()
        {
            if (this.mStartIndex + 2 > this.mEndIndex)
            {
                return MyDebug.PopException<byte>(0, popErrorLog);
            }
            return (ushort)(this.mBuffer[this.mStartIndex++] + (this.mBuffer[this.mStartIndex++] << 0x8));
        }
        public uint PopUInt32()
        {
            if (this.mStartIndex + 4 > this.mEndIndex)
            {
                return MyDebug.PopException<byte>(0, popErrorLog);
            }
            // The first three bytes fit in an int without reaching the sign bit. Only the top byte
            // needs a uint cast before its shift by 24.
            return (uint)(this.mBuffer[this.mStartIndex++]
                + (this.mBuffer[this.mStartIndex++] << 0x8)
                + (this.mBuffer[this.mStartIndex++] << 0x10))
                + ((uint)this.mBuffer[this.mStartIndex++] << 0x18);
        }
        public ulong PopUInt64()
        {
            if (this.mStartIndex + 8 > this.mEndIndex)
            {
                return MyDebug.PopException<byte>(0, popErrorLog);
            }
            return (this.mBuffer[this.mStartIndex++]
                + ((ulong)this.mBuffer[this.mStartIndex++] << 0x8)
                + ((ulong)this.mBuffer[this.mStartIndex++] << 0x10)
                + ((ulong)this.mBuffer[this.mStartIndex++] << 0x18)
                + ((ulong)this.mBuffer[this.mStartIndex++] << 0x20)
                + ((ulong)this.mBuffer[this.mStartIndex++] << 0x28)
                + ((ulong)this.mBuffer[this.mStartIndex++] << 0x30)
                + ((ulong)this.mBuffer[this.mStartIndex++] << 0x38));
        }
        public float PopFloat()
        {
            if (this.mStartIndex + 4 > this.mEndIndex)
            {
                return MyDebug.PopException<float>(0.0f, popErrorLog);
            }
            // ToSingle reads four bytes at the cursor in machine byte order, mirroring GetBytes in
            // PushFloat.
            var ret = BitConverter.ToSingle(this.mBuffer, mStartIndex);
            this.mStartIndex += 4;
            return ret;
        }
        public string PopString()
        {
            // The prefix is peeked, not popped, so a failed bounds check leaves the cursor at the
            // prefix.
            ushort length = this.PeekUInt16();
            // The bounds include the two prefix bytes. For example, cursor 0, end 5 and a prefix
            // of 4 fail because 0 + 2 + 4 > 5.
            if (this.mStartIndex + 2 + length > this.mEndIndex)
            {
                return MyDebug.PopException<string>(null, popErrorLog);
            }
            int tmp = this.mStartIndex + 2;
            // The cursor moves past both prefix and text before decoding, while tmp keeps the
            // start of the text.
            this.mStartIndex = tmp + length;
            string value = Encoding.UTF8.GetString(this.mBuffer, tmp, length);
            // NUL characters are removed, so fields padded with zero bytes decode to their text
            // alone.
            value = value.Replace("\0", string.Empty);
            return value;
        }
        /// <summary>
        /// Reads exactly popLen bytes with no prefix. A zero length returns an empty string without
        /// touching the cursor.
        /// </summary>
        public string PopString(ushort popLen)
        {
            if (popLen == 0)
            {
                return string.Empty;
            }
            ushort length = popLen;
            if (this.mStartIndex + length > this.mEndIndex)
            {
                return MyDebug.PopException<string>(null, popErrorLog);
            }
            int tmp = this.mStartIndex;
            this.mStartIndex += length;
            string value = Encoding.UTF8.GetString(this.mBuffer, tmp, length);
            value = value.Replace("\0", string.Empty);
            return value;
        }
        //peek stream
        public byte PeekUInt8()
        {
            if (this.mStartIndex >= this.mEndIndex)
            {
                return MyDebug.PopException<byte>(0, popErrorLog);
            }
            return this.mBuffer[this.mStartIndex];
        }
        /// <summary>
        /// Peeks never move the cursor, which lets PopString, PopArray and PopStream inspect their
        /// length prefix before committing.
        /// </summary>
        public ushort PeekUInt16()
        {
            if (this.mStartIndex + 2 > this.mEndIndex)
            {
                return MyDebug.PopException<ushort>(0, popErrorLog);
            }
            return (ushort)(this.mBuffer[this.mStartIndex] + (this.mBuffer[this.mStartIndex + 1] << 0x8));
        }
        public uint PeekUInt32()
        {
            if (this.mStartIndex + 4 > this.mEndIndex)
            {
                return MyDebug.PopException<uint>(0, popErrorLog);
            }
            // Every byte is cast to uint before shifting, so no signed intermediate is formed.
            return (uint)this.mBuffer[this.mStartIndex]
                + ((uint)this.mBuffer[this.mStartIndex + 1] << 0x8)
                + ((uint)this.mBuffer[this.mStartIndex + 2] << 0x10)
                + ((uint)this.mBuffer[this.mStartIndex + 3] << 0x18);
        }
        //push byte[] buffer
        public void PushArray(byte[] buffer, bool addLen, int offset, int size)
        {
            // An invalid range is logged and ignored, so nothing is pushed, not even the length
            // prefix.
            if (offset < 0 || size < 0 || buffer.Length < offset + size)
            {
                MyDebug.Log(popErrorLog);
                return;
            }
            if (addLen) { PushUInt16((ushort)size); }
            if (this.mEndIndex + size > this.mBuffer.Length)
            {
                // Addition binds tighter than shift, so this is (capacity + size) * 2, which
                // always leaves room for size more bytes.
                this.AddMem(this.mBuffer.Length + size << 1);
            }
            Array.Copy(buffer, offset, this.mBuffer, this.mEndIndex, size);
            this.mEndIndex += size;
        }
        /// <summary>
        /// Whole-array form, where addLen chooses whether a prefix is written.
        /// </summary>
        public void PushArray(byte[] buffer, bool addLen) { this.PushArray(buffer, addLen, 0, buffer.Length); }
        /// <summary>
        /// The range form always writes the length prefix.
        /// </summary>
        public void PushArray(byte[] buffer, int offset, int size) { this.PushArray(buffer, true, offset, size); }
        public void PushArray(byte[] buffer) { this.PushArray(buffer, 0, buffer.Length); }
        /// <summary>
        /// Returns a fresh array, so later pushes or Clear on this stream do not change it.
        /// </summary>
        public byte[] PopArray()
        {
            ushort length = PeekUInt16();
            if (this.mStartIndex + 2 + length > this.mEndIndex)
            {
                return MyDebug.PopException<byte[]>(null, popErrorLog);
            }
            byte[] buffer = new byte[length];
            // mStartIndex += 2 both skips the prefix and yields the source index for the copy. The
            // next line then steps over the payload.
            Array.Copy(this.mBuffer, mStartIndex += 2, buffer, 0, length);
            this.mStartIndex += length;
            return buffer;
        }
        //popArray With buffer len
        public byte[] PopArray(int arrayLen)
        {
            // Zero returns an empty array rather than the fallback, so an empty read is
            // distinguishable from a bounds failure.
            if (arrayLen == 0)
            {
                return new byte[0];
            }
            if (this.mStartIndex + arrayLen > this.mEndIndex)
            {
                return MyDebug.PopException<byte[]>(null, popErrorLog);
            }
            byte[] buffer = new byte[arrayLen];
            Array.Copy(this.mBuffer, this.mStartIndex, buffer, 0, arrayLen);
            this.mStartIndex += arrayLen;
            return buffer;
        }

        //push stream
        public void PushStream(Stream buffer)
        {
            if (buffer == null)
            {
                MyDebug.Log(popErrorLog);
                return;
            }
            // Only the other stream's unread bytes are copied, and its cursors are left as they
            // were.
            int size = buffer.count;
            // PopStream peeks this prefix to learn the nested length.
            PushUInt16((ushort)size);
            if (this.mEndIndex + size > this.mBuffer.Length)
            {
                this.AddMem(this.mBuffer.Length + size << 1);
            }
            Array.Copy(buffer.mBuffer, buffer.mStartIndex, this.mBuffer, this.mEndIndex, size);
            this.mEndIndex += size;
        }
        //pop stream
        public Stream PopStream()
        {
            int size = PeekUInt16();
            // startIndex is where this cursor lands after the prefix and payload. It serves as
            // both the bounds limit and the new read position.
            int startIndex = this.mStartIndex + 2 + size;
            if (startIndex > this.mEndIndex)
            {
                return MyDebug.PopException<Stream>(null, popErrorLog);
            }
            // The result owns an array sized to the payload, with read cursor 0 and write cursor
            // size, so its count equals size.
            Stream stream = new Stream(size);
            stream.mEndIndex = size;
            Array.Copy(this.mBuffer, this.mStartIndex + 2, stream.mBuffer, 0, size);
            this.mStartIndex = startIndex;
            return stream;
        }
        /// <summary>
        /// Only the cursors reset. The array keeps its capacity and old bytes, which later pushes
        /// overwrite.
        /// </summary>
        public void Clear() { this.mEndIndex = this.mStartIndex = 0; }
        /// <summary>
        /// Array.Resize copies the existing bytes into a new array of the given size and swaps the
        /// reference. The cursors are unaffected.
        /// </summary>
        private void AddMem(int size) { Array.Resize(ref this.mBuffer, size); }
    }
}
