/*
 * Pins the key formats ParamEncoder reads and writes: plain numeric IDs, "param:key" pairs, keys
 * that can be either an ID or a GUID, and EvaluateKey's split at the first colon, along with the
 * malformed keys each method rejects.
 */
using System;
using MELDADEX.APP.BO;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class ParamEncoderTests
    {
        [Fact]
        public void KeysAreEncodedAndDecoded()
        {
            // ID 0 encodes to null, and null decodes back to 0.
            Assert.Null(ParamEncoder.EncodeKey(0));
            Assert.Equal(0, ParamEncoder.DecodeKey(ParamEncoder.EncodeKey(0)));
            Assert.Equal(42, ParamEncoder.DecodeKey(ParamEncoder.EncodeKey(42)));
            // A param is written before the key, joined by a colon; passing true gives the prefix
            // 0.
            Assert.Equal("1:42", ParamEncoder.EncodeKey("42", 1));
            Assert.Equal("0:k", ParamEncoder.EncodeKey("k", true));
            Assert.Equal("1:7", ParamEncoder.EncodeKey((object)7, 1));

            int id, param;
            // The two-part decode returns ID 42 and param 1; an empty string returns false without
            // throwing.
            Assert.True(ParamEncoder.DecodeKey("1:42", out id, out param));
            Assert.Equal(new[] { 42, 1 }, new[] { id, param });
            Assert.False(ParamEncoder.DecodeKey("", out id, out param));

            Guid guid = Guid.NewGuid();
            // A GUID string decodes to the GUID, a number to an int, and null to 0.
            Assert.Equal(guid, ParamEncoder.DecodeKeyIDOrSyncGuid(guid.ToString()));
            Assert.Equal(5, ParamEncoder.DecodeKeyIDOrSyncGuid("5"));
            Assert.Equal(0, ParamEncoder.DecodeKeyIDOrSyncGuid(null));

            string key;
            // EvaluateKey splits at the first colon only, so "1:a:b" gives 1 and "a:b"; with no
            // colon it returns null and the whole string.
            Assert.Equal(1, ParamEncoder.EvaluateKey("1:a:b", out key));
            Assert.Equal("a:b", key);
            Assert.Null(ParamEncoder.EvaluateKey("abc", out key));
            Assert.Equal("abc", key);
        }

        [Fact]
        public void MalformedKeysAreRefused()
        {
            int id, param;
            string key;

            Assert.Throws<ArgumentException>(() => ParamEncoder.DecodeKey("x"));
            // The two-part decode needs exactly two numeric parts: three parts, a letter, or a
            // bare number all throw ArgumentException.
            Assert.Throws<ArgumentException>(() => ParamEncoder.DecodeKey("1:2:3", out id, out param));
            Assert.Throws<ArgumentException>(() => ParamEncoder.DecodeKey("a:1", out id, out param));
            Assert.Throws<ArgumentException>(() => ParamEncoder.DecodeKey("42", out id, out param));
            Assert.Throws<ArgumentException>(() => ParamEncoder.DecodeKeyIDOrSyncGuid("nope"));
            // A prefix that is not numeric throws FormatException in EvaluateKey.
            Assert.Throws<FormatException>(() => ParamEncoder.EvaluateKey("x:1", out key));
        }
    }
}
