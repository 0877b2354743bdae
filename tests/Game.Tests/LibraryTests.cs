/*
 * Round-trips a nested map through BoxingPacker. Numbers and booleans may come back as boxed
 * values of another width, so each is read through Convert. Strings come back as raw UTF-8 bytes
 * rather than string. Truncated input raises FormatException, and an element it cannot write
 * raises NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MsgPack;
using Xunit;

// The MsgPack BoxingPacker library part.
public class LibraryTests
{
    [Fact]
    public void BoxingPackerRoundTripsAStringAloneAndInAMapAndRefusesTruncatedInput()
    {
        var packer = new BoxingPacker();
        // Keys are boxed ints, and the unpacked key type may not match, so the lookups below
        // compare through Convert.ToInt32 instead of by key equality.
        var map = new Dictionary<object, object> { { 1, 1234L }, { 2, new object[] { 7, true, 2.5 } }, { 3, "abc" } };
        byte[] bytes = packer.Pack(map);

        var back = (Dictionary<object, object>)packer.Unpack(bytes);
        Assert.Equal(3, back.Count);
        object score = back.First(kv => Convert.ToInt32(kv.Key) == 1).Value;
        var list = (object[])back.First(kv => Convert.ToInt32(kv.Key) == 2).Value;
        Assert.Equal(1234L, Convert.ToInt64(score));
        Assert.Equal(7, Convert.ToInt32(list[0]));
        Assert.Equal(true, list[1]);
        Assert.Equal(2.5, Convert.ToDouble(list[2]));
        Assert.Equal("abc", Encoding.UTF8.GetString((byte[])back.First(kv => Convert.ToInt32(kv.Key) == 3).Value));
        Assert.Equal("abc", Encoding.UTF8.GetString((byte[])packer.Unpack(packer.Pack("abc"))));   // strings come back raw

        Assert.Throws<FormatException>(() => packer.Unpack(bytes.Take(bytes.Length - 3).ToArray()));
        Assert.Throws<NotSupportedException>(() => packer.Pack(new object[] { 1, DateTime.Now }));   // nothing it cannot write is counted
    }
}
