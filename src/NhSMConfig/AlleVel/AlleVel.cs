/*
 * Merges a named theme's Theme.xaml, stored as a resource of this assembly, into a caller's
 * ResourceDictionary. LoadTheme builds the relative path and LoadResources turns it into a pack
 * URI. Setting Source loads the XAML, so a missing or broken theme fails at that step, and
 * LoadTheme turns any such failure into ThemeNotFoundException.
 */
using System;
using System.Xml.Schema;
using System.Reflection;
using System.Windows;

namespace AlleVel
{
    public class ThemeNotFoundException : Exception
    {
        public ThemeNotFoundException()
        { }

        public ThemeNotFoundException(string message)
            : base(message)
        { }

        public ThemeNotFoundException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    internal static class AlleVel
    {
        /// <summary>
        /// Returns true on success and never returns false, because every failure is rethrown as
        /// ThemeNotFoundException.
        /// </summary>
        public static bool LoadTheme(ResourceDictionary resources, string themeName)
        {
            try
            {
                LoadResources(resources, "AlleVel/" + themeName + "/Theme.xaml");
                return true;
            }
            catch
            {
                throw new ThemeNotFoundException("Theme " + themeName + " not found");
            }
        }

        private static void LoadResources(ResourceDictionary resources, String xamlResourceFile)
        {
            ResourceDictionary rd = new ResourceDictionary();

            String assemblyName = typeof(AlleVel).Assembly.GetName().Name;
            // The theme is looked up in this class's assembly, for example
            // "component/AlleVel/BriveriaU5SITheme/Theme.xaml".
            String resource = "pack://application:,,,/" + assemblyName + ";component/" + xamlResourceFile;
            Uri uri = new Uri(resource);

            rd.Source = uri;
            resources.MergedDictionaries.Add(rd);
        }
    }
}
