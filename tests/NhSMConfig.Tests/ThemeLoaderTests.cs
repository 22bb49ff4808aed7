/*
 * Tests ThemeLoader's table that maps hardware IDs to themes: IsAssociated matches an ID that
 * contains a listed entry in any letter case, an association with no IDs matches nothing, and when
 * several entries match one device the first one in ThemesAssociation supplies the theme name.
 */
using System.Linq;
using Xunit;

namespace NhSMConfig.Tests
{
    public class ThemeLoaderTests
    {
        [Fact]
        public void IsAssociatedIsACaseInsensitiveSubstringMatch()
        {
            ThemeLoader.HardwareThemeAssociation strix = ThemeLoader.ThemesAssociation[3];

            Assert.True(strix.IsAssociated("usb\\vid_0b05&pid_1801&mi_00"));
            // The product code differs from the one above, so upper case alone does not make this
            // match.
            Assert.False(strix.IsAssociated("USB\\VID_0B05&PID_1901"));
        }

        [Fact]
        public void EmptyIdListIsNeverAssociated()
        {
            var association = new ThemeLoader.HardwareThemeAssociation(new string[0], "AnyTheme");

            Assert.False(association.IsAssociated("HDAUDIO\\FUNC_01&VEN_10EC"));
        }

        [Fact]
        public void TableOrderDecidesForADeviceThatTwoEntriesMatch()
        {
            const string device = "HDAUDIO\\FUNC_01&VEN_10EC&DEV_0900&SUBSYS_10438653&REV_1000";

            // Two entries match this ID, so First depends on table order.
            Assert.Equal(2, ThemeLoader.ThemesAssociation.Count(a => a.IsAssociated(device)));
            Assert.Equal("Briveria2Theme", ThemeLoader.ThemesAssociation.First(a => a.IsAssociated(device)).ThemeName);
        }
    }
}
