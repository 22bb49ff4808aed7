/*
 * Loads the application's theme and holds a table that pairs hardware id fragments with theme
 * names. LoadAssociatedTheme passes one fixed theme name to AlleVel.LoadTheme. A
 * HardwareThemeAssociation matches an id when the id contains any one of its fragments, ignoring
 * case.
 */
using System;
using System.Linq;
using System.Windows;

namespace NhSMConfig
{
    class ThemeLoader
    {
        public static String tempFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\nhBriveriaU7Camo1.1.0";

        public static void LoadAssociatedTheme(ResourceDictionary control)
        {
            // The theme name is fixed here. AlleVel.LoadTheme throws ThemeNotFoundException on
            // any load failure, and this call does not catch it.
            AlleVel.AlleVel.LoadTheme(control, "BriveriaU5SITheme");
        }

        public struct HardwareThemeAssociation
        {
            /// <summary>
            /// The field is private, so an entry's fragments can be set only through the
            /// constructor.
            /// </summary>
            private string[] HardwareIds;
            public string ThemeName;

            public HardwareThemeAssociation(string[] hardwareIds, string themeName)
            {
                HardwareIds = hardwareIds;
                ThemeName = themeName;
            }

            /// <summary>
            /// Returns true at the first fragment found and false when none match; for example,
            /// USB\VID_0B05&amp;PID_1801 contains the fragment usb\vid_0b05&amp;pid_180, so it
            /// matches.
            /// </summary>
            public bool IsAssociated(string hardwareId)
            {
                for (int i = 0; i < HardwareIds.Count(); i++)
                {
                    // CHeck if the hardwareid is find in the string hardware id
                    if (hardwareId.ToLower().Contains(HardwareIds[i].ToLower()))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// The fragments overlap: any id that contains the Briveria2Theme fragment also contains
        /// the BriveriaROG2Theme one, so which theme a caller picks depends on the order in which
        /// it checks the entries.
        /// </summary>
        public static HardwareThemeAssociation[] ThemesAssociation =
        {
            new HardwareThemeAssociation(
                new string[] { "SUBSYS_1043185D", "SUBSYS_10431CED" },
                "BriveriaNBTheme"
            ),

            new HardwareThemeAssociation(
                new string[] { "HDAUDIO\\FUNC_01&VEN_10EC&DEV_0900&SUBSYS_10438653" },
                "Briveria2Theme"
            ),

            new HardwareThemeAssociation(
                new string[] { "HDAUDIO\\FUNC_01&VEN_10EC" },
                "BriveriaROG2Theme"
            ),

            new HardwareThemeAssociation(
                new string[] { "USB\\VID_0B05&PID_180" },
                "BriveriaStrixTheme"
            )
        };
    }
}
