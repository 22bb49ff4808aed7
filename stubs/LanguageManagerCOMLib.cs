// Stand-in for the outside COM library LanguageManagerCOMLib, the language service. It keeps the
// user's language for every instance (English until set) and tells each registered client when it
// is set.
using System.Collections.Generic;

namespace LanguageManagerCOMLib
{
    public enum ENhLanguage
    {
        E_NH_LANGUAGE_EN,
        E_NH_LANGUAGE_FR,
        E_NH_LANGUAGE_DE,
        E_NH_LANGUAGE_CH,
        E_NH_LANGUAGE_TW,
        E_NH_LANGUAGE_IT,
        E_NH_LANGUAGE_JP,
        E_NH_LANGUAGE_KR,
        E_NH_LANGUAGE_RU,
        E_NH_LANGUAGE_PL,
        E_NH_LANGUAGE_PT,
        E_NH_LANGUAGE_SPA,
        E_NH_LANGUAGE_DK,
        E_NH_LANGUAGE_NL,
        E_NH_LANGUAGE_HU,
        E_NH_LANGUAGE_RO,
        E_NH_LANGUAGE_SI,
        E_NH_LANGUAGE_SW,
        E_NH_LANGUAGE_TU,
        E_NH_LANGUAGE_UA,
        E_NH_LANGUAGE_ARABIC,
    }

    public interface ILanguageNotificationClient
    {
        void LanguageChanged(ENhLanguage eLanguage);
    }

    public interface ILanguageManager
    {
        void RegisterNotificationClient(ILanguageNotificationClient client);
        void UnregisterNotificationClient(ILanguageNotificationClient client);
        void GetNhLanguage(ref ENhLanguage eLanguage);
        void SetNhLanguage(ENhLanguage eLanguage);
    }

    public class LanguageManagerCOMClass : ILanguageManager
    {
        static ENhLanguage s_language = ENhLanguage.E_NH_LANGUAGE_EN;
        static readonly List<ILanguageNotificationClient> s_clients = new List<ILanguageNotificationClient>();

        public void RegisterNotificationClient(ILanguageNotificationClient client)
        {
            s_clients.Add(client);
        }

        public void UnregisterNotificationClient(ILanguageNotificationClient client)
        {
            s_clients.Remove(client);
        }

        public void GetNhLanguage(ref ENhLanguage eLanguage)
        {
            eLanguage = s_language;
        }

        public void SetNhLanguage(ENhLanguage eLanguage)
        {
            s_language = eLanguage;
            // A copy, so a client may register or unregister while it is told.
            foreach (ILanguageNotificationClient client in s_clients.ToArray())
            {
                client.LanguageChanged(eLanguage);
            }
        }
    }
}
