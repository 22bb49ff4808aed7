/*
 * A list entry that holds one setting id, and an observable collection of such entries.
 */
using System.Collections.ObjectModel;
using NahimicSettingsControlLib;

namespace ZaldeNix
{
    public class NahimicSettingEntry
    {
        public ENahimicSetting NSetting { get; set; }
    }

    public class NahimicSettingEntryList : ObservableCollection<NahimicSettingEntry>
    {
    }
}
