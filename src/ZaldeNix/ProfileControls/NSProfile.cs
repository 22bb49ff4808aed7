using System;
using NahimicSettingsControlLib;

namespace ZaldeNix.ProfileControls
{
    /// <summary>
    /// A profile as the list shows it. Two wrappers of the same profile are different items.
    /// </summary>
    public class NSProfile
    {
        public NSProfile(INSProfile profile)
        {
            INSProfile = profile;
        }

        public INSProfile INSProfile { get; private set; }

        public Guid ID
        {
            get
            {
                Guid id;
                INSProfile.GetId(out id);
                return id;
            }
        }

        public override string ToString()
        {
            string name;
            INSProfile.GetName(out name);
            return name;
        }
    }
}
