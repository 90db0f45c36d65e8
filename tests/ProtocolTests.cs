using Cheetah_VPN_Windows.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cheetah_VPN_Windows.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void EncryptionIsAes256CbcWithThePlaceholderKeyAndMd5IsLowerHex()
        {
            // The cipher text that openssl enc -aes-256-cbc gives for "hello" with the same key and IV.
            Assert.Equal("0sSOYJXNew3un5CeiLIcLw==", Encrypt.EncryptString("hello", "ENCRYPTION_KEY_PLACEHOLDER_32CHR", "IV_PREFIX_000000"));
            Assert.Equal("hello", Encrypt.Decrypt("0sSOYJXNew3un5CeiLIcLw==", "ENCRYPTION_KEY_PLACEHOLDER_32CHR", "IV_PREFIX_000000"));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Encrypt.MD5Hash("abc"));
        }
    }
}
