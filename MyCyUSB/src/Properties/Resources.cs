/*
 * Fixed English message strings for update-server, connection and calibration-information
 * messages; each property returns a literal, so no resource lookup or culture choice takes part.
 */
namespace MyCyUSB.Properties
{
    /// <summary>
    /// The program's message strings.
    /// </summary>
    internal static class Resources
    {
        internal static string Main_NOTCONN_UPSERVER
        {
            get { return "Cannot connect to the update server."; }
        }

        internal static string WCalib_TEXT_NOT_CONNECTED
        {
            get { return "Not connected"; }
        }

        internal static string WCalib_TEXT_NO_CALIBINFO_INDEVICE
        {
            get { return "There is no calibration information in the device."; }
        }
    }
}
