// The wire helpers: RaldaVel.Stream, TextProtocol, RaldaVel.EncryptControl, RaldaVel.GEvent on made-up values.
using System;
using System.Text;
using RaldaVel;
using Xunit;

/// <summary>
/// Every test feeds the helpers literal values and checks exact bytes or round trips, so any change
/// to a wire layout fails an equality here.
/// </summary>
public class WireTests
{
    [Fact]
    public void StreamRoundTripsEveryWidthStringArrayAndNestedStream()
    {
        RaldaVel.Stream inner = new RaldaVel.Stream();
        inner.PushInt32(-5);
        // Though built with 0, the stream goes on to take all 56 bytes pushed below.
        RaldaVel.Stream s = new RaldaVel.Stream(0);
        s.PushInt8(true);
        s.PushInt8((sbyte)-100);
        s.PushInt16(short.MinValue);
        s.PushInt32(-123456789);
        s.PushInt64(long.MinValue + 7);
        s.PushUInt8(200);
        s.PushUInt16(ushort.MaxValue);
        s.PushUInt32(0xF0E0D0C0);
        s.PushUInt64(ulong.MaxValue - 3);
        s.PushFloat(-2.5f);
        s.PushString("héllo");
        s.PushArray(new byte[] { 9, 8, 7 }, 1, 2);
        s.PushStream(inner);
        s.PushString("ab\0", false);
        // Strings, arrays and nested streams carry a 2-byte length before their bytes: "héllo" is
        // 2 + 6 UTF-8 bytes, the slice from index 1 is 2 + 2, the inner stream 2 + 4, and the last
        // string, pushed without a prefix, is its 3 raw bytes. That gives 35 fixed-width bytes + 8
        // + 4 + 6 + 3 = 56; count holds the bytes not yet popped.
        Assert.Equal(1 + 1 + 2 + 4 + 8 + 1 + 2 + 4 + 8 + 4 + 8 + 4 + 6 + 3, s.count);

        Assert.True(s.PopBool());
        Assert.Equal(-100, s.PopInt8());
        Assert.Equal(short.MinValue, s.PopInt16());
        Assert.Equal(-123456789, s.PopInt32());
        Assert.Equal(long.MinValue + 7, s.PopInt64());
        // A peek does not move the read position, so the next pop still returns 200.
        Assert.Equal(200, s.PeekUInt8());
        Assert.Equal(200, s.PopUInt8());
        // The read is little-endian and spans two values: FF FF from ushort.MaxValue, then C0 D0
        // from 0xF0E0D0C0, which read together as 0xD0C0FFFF.
        Assert.Equal(0xD0C0FFFFu, s.PeekUInt32());
        Assert.Equal(ushort.MaxValue, s.PopUInt16());
        Assert.Equal(0xF0E0D0C0, s.PopUInt32());
        Assert.Equal(ulong.MaxValue - 3, s.PopUInt64());
        Assert.Equal(-2.5f, s.PopFloat());
        // The length prefix counts UTF-8 bytes, so it is 6 for the 5 characters of "héllo".
        Assert.Equal(6, s.PeekUInt16());
        Assert.Equal("héllo", s.PopString());
        Assert.Equal(new byte[] { 8, 7 }, s.PopArray());
        Assert.Equal(-5, s.PopStream().PopInt32());
        // The fixed-length read takes exactly 3 bytes, and the trailing NUL is dropped from the
        // result.
        Assert.Equal("ab", s.PopString(3));
        Assert.Equal(0, s.count);

        // A pop past the end gives the fallback and moves nothing.
        s.PushUInt8(1);
        Assert.Equal(0, s.PopInt32());
        Assert.Null(s.PopString());
        Assert.Equal(1, s.count);
    }

    [Fact]
    public void TextProtocolTagsEachValue()
    {
        TextProtocol p = new TextProtocol("ab");
        p.push(5);
        p.push(1.5f);
        p.push("é");
        // Each value is a tag byte (0 for int, 1 for float, 2 for string) followed by an int32 in
        // little-endian order. A string puts its UTF-8 byte length there and then its bytes. The
        // constructor's "ab" goes first as 2,2,0,0,0,'a','b'; 1.5f is 0x3FC00000, written as
        // 0,0,C0,3F; "é" is C3 A9 behind a length of 2.
        byte[] expected = new byte[] { 2, 2, 0, 0, 0, (byte)'a', (byte)'b', 0, 5, 0, 0, 0, 1, 0, 0, 0xC0, 0x3F, 2, 2, 0, 0, 0, 0xC3, 0xA9 };
        // mOffset is the write position, and mData may be longer than that, so only the written
        // prefix is compared.
        Assert.Equal(expected.Length, p.mOffset);
        Assert.Equal(expected, p.mData[..p.mOffset]);
    }

    [Fact]
    public void EncryptControlDecodeUndoesEncrypt()
    {
        foreach (int serial in new[] { 0, 5, 12345, -7 })
        {
            EncryptControl c = new EncryptControl(serial);
            byte[] all = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                all[i] = (byte)i;
                Assert.Equal((byte)i, c.Decode(c.Encrypt((byte)i)));
            }
            c.Encrypt(all);
            // Encrypting all 256 values gives 256 distinct bytes, so the byte mapping is
            // one-to-one.
            Assert.Equal(256, new System.Collections.Generic.HashSet<byte>(all).Count);
            // Only the given span is decoded: indexes 1 and 254 return to their values, while
            // index 0 keeps its encrypted byte.
            c.Decode(all, 1, 254);
            Assert.Equal((byte)1, all[1]);
            Assert.Equal((byte)254, all[254]);
            Assert.Equal(c.Encrypt((byte)0), all[0]);
            Assert.Equal(-3, EncryptControl.DecodeInt(serial, EncryptControl.EncryptInt(serial, -3)));
        }
        // This pins one exact output, so any change to the int encoding fails here.
        Assert.Equal(17755, EncryptControl.EncryptInt(12345, 100));
    }

    [Fact]
    public void GEventCallsListenersOfItsKeyAndTypes()
    {
        StringBuilder log = new StringBuilder();
        VoidDelegate<int> a = v => log.Append("a" + v);
        VoidDelegate<int> b = v => log.Append("b" + v);
        // Listeners are held on the static GEvent by key, so a key used only by this test keeps
        // its listeners apart from every other test's.
        GEvent.AddListener("wire.k", a);
        GEvent.AddListener("wire.k", b);
        GEvent.AddListener<string, string, int>("wire.k", (x, y) => log.Append(x + y));
        // An int invoke reaches only the two int listeners, in the order they were added, which
        // appends a1b1.
        GEvent.Invoke("wire.k", 1);
        // A string-and-int invoke reaches only the two-argument listener, which appends s2.
        GEvent.Invoke("wire.k", "s", 2);
        GEvent.RemoveListener("wire.k", a);
        GEvent.Invoke("wire.k", 3);
        GEvent.RemoveListener("wire.k", b);
        // No listener is left on this key and the other key has none, so these two invokes append
        // nothing.
        GEvent.Invoke("wire.k", 4);
        GEvent.Invoke("wire.other", 5);
        Assert.Equal("a1b1s2b3", log.ToString());
    }
}
