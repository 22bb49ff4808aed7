// Stand-in for the outside COM library SonicMapperProfileCOMDllLib, which opens the connection to
// the settings service and hands it to the profile components.
using NahimicSettingsControlLib;

namespace SonicMapperProfileCOMDllLib
{
    public class SonicMapperNahimicSettingsCOM
    {
        INSControl _nsControl;

        public void Initialize()
        {
            _nsControl = new NSControlClass();
        }

        public void GetNSInstance(out object nsControl)
        {
            nsControl = _nsControl;
        }

        public void Uninitialize()
        {
            _nsControl = null;
        }
    }

    public class SonicMapperEnhancerProfileCOM
    {
        INSControl _nsControl;

        public void SetNSInstance(INSControl nsControl)
        {
            _nsControl = nsControl;
        }
    }

    public class SonicMapperApplicationProfileCOM
    {
        INSControl _nsControl;

        public void SetNSInstance(INSControl nsControl)
        {
            _nsControl = nsControl;
        }
    }
}
