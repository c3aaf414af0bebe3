/*
 * Checks how Version parses, prints, compares and masks its four parts, and that VersionedMethod
 * matches versions while ignoring the build part.
 */
using Bellanor.Core;
using Xunit;

namespace Bellanor.Core.Tests
{
    public class VersionTests
    {
        [Fact]
        public void ParseFormatCompareAndMask()
        {
            var version = new Version("1.2.3.4");

            Assert.Equal(0x01020304u, version.AsUInt);
            Assert.Equal("1.2.3.4", version.ToString());
            // In the format string x, y and z stand for major, minor and release.
            Assert.Equal("v1.2-3", version.ToString("vx.y-z"));
            Assert.Equal(new uint[] { 1, 2, 3, 4 }, new[] { version.Major, version.Minor, version.Release, version.Build });
            // A non-numeric part reads as 0, a comma also separates parts, and absent parts are 0.
            Assert.Equal("2.0.5.0", new Version("2.x.5").AsString);
            Assert.Equal("1.2.0.0", ((Version)"1,2").AsString);
            Assert.Equal("1.2.3.0", version.Mask(Version.MASK_NO_BUILD).AsString);
            // Parts keep only their low byte: 300 becomes 44, since 300 - 256 = 44.
            Assert.Equal("1.44.0.0", new Version(new short[] { 1, 300 }).AsString);
            // Parts compare as numbers, so 1.10 is above 1.9.
            Assert.True(version > new Version("1.2.3") && new Version("1.10") > new Version("1.9"));
            Assert.True(version == new Version(0x01020304u));
            Assert.Equal(0, version.CompareTo(new Version("1.2.3.4")));
        }

        [Fact]
        public void VersionedMethodIgnoresTheBuildPart()
        {
            var method = new VersionedMethod("1.2.3.4");

            // A different build still matches, but a different release does not.
            Assert.True(method.CanUseVersion(new Version("1.2.3.9")));
            Assert.False(method.CanUseVersion(new Version("1.2.4.4")));
        }
    }
}
