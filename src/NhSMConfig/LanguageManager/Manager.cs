/*
 * Loads localized string dictionaries into a WPF ResourceDictionary and keeps them in step with a
 * COM language service. InitializeUILanguage registers this object for notifications, then merges
 * English first and the current language on top, so keys missing from a translation fall back to
 * English. Later language switches arrive through LanguageChanged, which merges the new language
 * and raises LanguageChangedEvent. UninitializeUILanguage unregisters the object and lets
 * initialization run again.
 */
using System;
using System.Windows;

namespace LanguageManager
{
    public class Manager : LanguageManagerCOMLib.ILanguageNotificationClient
    {
        public enum LocalizationResourceType
        {
            LocalizationFileGenerated,
            DefaultMVSLocalizationFiles,
        }

        private ResourceDictionary resources;
        private LanguageManagerCOMLib.ILanguageManager languageManagerCOM;
        private bool isInitialized;

        public event EventHandler LanguageChangedEvent;
        private LocalizationResourceType locType;

        /// <summary>
        /// The parameterless constructor leaves locType at its default value,
        /// LocalizationFileGenerated.
        /// </summary>
        public Manager()
        {
        }

        public Manager(LocalizationResourceType locType)
        {
            this.locType = locType;
        }

        public void InitializeUILanguage(ResourceDictionary resources)
        {
            // A second call before UninitializeUILanguage throws, which prevents a second
            // registration with the COM service.
            if (isInitialized)
            {
                throw new Exception("LanguageManager Already iniatialized!");
            }

            this.resources = resources;
            languageManagerCOM = new LanguageManagerCOMLib.LanguageManagerCOMClass();
            languageManagerCOM.RegisterNotificationClient(this);

            // Get the current language before loading english resources.
            LanguageManagerCOMLib.ENhLanguage language = default(LanguageManagerCOMLib.ENhLanguage);
            languageManagerCOM.GetNhLanguage(ref language);

            // Loading English resources
            LoadResources(resources, LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_EN);
            // Only search for localization if the current language is not English.
            if (language != LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_EN)
            {
                LoadResources(resources, language);
            }

            isInitialized = true;
        }

        public void UninitializeUILanguage()
        {
            languageManagerCOM.UnregisterNotificationClient(this);
            isInitialized = false;
        }

        public void SetNhLanguage(LanguageManagerCOMLib.ENhLanguage lang)
        {
            if (languageManagerCOM != null)
            {
                languageManagerCOM.SetNhLanguage(lang);
            }
        }

        public void LanguageChanged(LanguageManagerCOMLib.ENhLanguage eLanguage)
        {
            // Each change adds one more merged dictionary. WPF resolves a key from the last-added
            // dictionary that contains it, so the newest language wins.
            LoadResources(resources, eLanguage);

            if (LanguageChangedEvent != null)
            {
                LanguageChangedEvent(this, new EventArgs());
            }
        }

        private void LoadResources(ResourceDictionary destResources, LanguageManagerCOMLib.ENhLanguage eLang)
        {
            ResourceDictionary rd = new ResourceDictionary();
            Language lang = new Language(eLang);

            string path = null;

            // Get the right path
            if (locType == LocalizationResourceType.LocalizationFileGenerated)
            {
                // For example, German gives Localization\Localization.de-DE.xaml in this mode and
                // Localization\de-DE\LocalizationDictionary.de-DE.xaml in the
                // DefaultMVSLocalizationFiles mode.
                path = @"Localization\Localization." + lang.CodeName + ".xaml";
            }
            else if (locType == LocalizationResourceType.DefaultMVSLocalizationFiles)
            {
                path = @"Localization\" + lang.CodeName + @"\LocalizationDictionary." + lang.CodeName + ".xaml";
            }

            String resource = "pack://application:,,,/" + typeof(Manager).Assembly.GetName().Name + ";component/" + path;
            Uri uri = new Uri(resource);

            // A missing file fails when Source is set. The error is shown in a message box and the
            // dictionary is not merged, so the dictionaries merged earlier still supply the
            // strings.
            try
            {
                rd.Source = uri;
                destResources.MergedDictionaries.Add(rd);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
    }


}
