/*
 * Checks how ConnectToSharedFolder joins a server and a folder, and how SecString encrypts and
 * decrypts text.
 */
using MelmeNex;
using Xunit;

namespace MelmeNex.Tests
{
    public class SharedFolderAndSecStringTests
    {
        /// <summary>
        /// Doubled backslashes collapse to one, a missing one is added, a leading slash is kept as
        /// the only separator, and an empty folder leaves the server path as it is.
        /// </summary>
        [Theory]
        [InlineData(@"\\srv\", @"\share", @"\\srv\share")]
        [InlineData(@"\\srv", "share", @"\\srv\share")]
        [InlineData(@"\\srv", "/share", @"\\srv/share")]
        [InlineData(@"\\srv", "", @"\\srv")]
        public void GetServerPath_JoinsWithOneSeparator(string server, string folder, string expected)
        {
            Assert.Equal(expected, ConnectToSharedFolder.GetServerPath(server, folder));
        }

        [Fact]
        public void SecString_RoundTripsAndGivesEmptyForBadInput()
        {
            string sec = SecString.Encrypt("pa55 word");
            // Two encryptions of the same text differ, so each call gives fresh output.
            Assert.NotEqual(sec, SecString.Encrypt("pa55 word"));
            Assert.Equal("pa55 word", SecString.Decrypt(sec));

            Assert.Equal("", SecString.Decrypt(null));
            Assert.Equal("", SecString.Decrypt("ABC"));
            // Overwriting the characters at positions 40 and 41 with "00" gives "" too, just as
            // null and short input do.
            Assert.Equal("", SecString.Decrypt(sec.Substring(0, 40) + "00" + sec.Substring(42)));
        }
    }
}
