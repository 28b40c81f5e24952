/*
 * Two application-scoped message strings read through ApplicationSettingsBase; their defaults come
 * from the attributes, and being application-scoped with only getters, they are read-only here.
 */
namespace MyCyUSB.Properties
{
    /// <summary>
    /// The program's application settings.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("The VISA library is not found. Install the VISA driver to use the multimeter.")]
        public string strNotFoundVisaLib
        {
            // The indexer key must equal the property name, which the settings base uses to find
            // the value.
            get { return (string)this["strNotFoundVisaLib"]; }
        }

        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("The calibration file has changed. Do you want to save it?")]
        public string strFileNotSaved
        {
            get { return (string)this["strFileNotSaved"]; }
        }
    }
}
