// Stand-in for the FX2-based instruments (Z#, FOX, the SP2 family, and the unprogrammed FX2
// boards), part of the CyUSB stand-in. Memory: boot-eeprom.bin, the USB boot EEPROM that
// CyFX2Device.LoadEEPROM writes an .iic image into.
namespace CyUSB
{
    internal class SimulatedFX2 : SimulatedDevice
    {
        public SimulatedFX2(string folder)
            : base(folder)
        {
        }

        protected override bool IsInEndpoint(int endpoint)
        {
            return (endpoint & 1) == 0;
        }

        protected override bool Receive(int endpoint, byte[] data)
        {
            return false;
        }
    }
}
