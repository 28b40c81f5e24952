/*
 * Three byte-sized device states numbered zero to two.
 */
namespace MyLibrary
{
    public enum eDeviceStatus : byte
    {
        READY = 0,
        CALIB = 1,
        TEST = 2
    }
}
