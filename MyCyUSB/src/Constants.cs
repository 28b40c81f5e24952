namespace MyCyUSB
{
    public class Constants
    {
        /// <summary>
        /// Vendor IDs the host can match against a connected device's USB vendor field. The values
        /// are fixed by the device firmware, so changing one here stops that device from being
        /// recognised.
        /// </summary>
        public const ushort VenderID_OLD = 0x547;        // ARM Prototype
        public const ushort VenderID_CYUSB = 0x4B4;  //Cypress shared Vendor Id
        public const ushort VenderID_ARM = 0x3EB;  //ARM Vendor Id
        public const ushort VenderID_OBRITRA = 0x239B;  //Obritra India Manufacturing Vendor ID

        /// <summary>
        /// Product IDs rise in steps of 16. WCalibCtrl reports itself with ProductID_PP1.
        /// </summary>
        public const ushort ProductID_SP2 = 16;  //Four Channel Source Product
        public const ushort ProductID_ZSharp = 32;  //Z# Product
        public const ushort ProductID_ZCon = 48;  //ZConnect V2L2 Product
        public const ushort ProductID_ED2 = 64;   //ED2 Device
        public const ushort ProductID_SP5 = 80;   //SP5 Device
        public const ushort ProductID_MP2 = 96;   //MP2 Device
        public const ushort ProductID_MP5 = 112;   //MP5 Device
        public const ushort ProductID_SP1 = 128;   //SP1 Device
        public const ushort ProductID_MP1 = 144;   //MP1 Device
        public const ushort ProductID_FOX = 256;   //FOX Device
        public const ushort ProductID_BP2 = 272;   //BP2 Device
        public const ushort ProductID_BP5 = 288;   //BP5 Device
        public const ushort ProductID_PP1 = 304;   //PP1 Device
        public const ushort ProductID_WC = 320;   //WC Device
        public const ushort ProductID_OLD = 8193;  //  Dummy Product, ARM Passive Load

        /// <summary>
        /// Hardware revision codes for the FOX device, numbered from zero.
        /// </summary>
        public const ushort Fox_Rev1_0 = 0x0;   //  Dalbero Rev 1.0
        public const ushort Fox_Rev2_0 = 0x1;   //  Dalbero Rev 2.0
        public const ushort Fox_Rev3_0 = 0x2;   //  Dalbero Rev 3.0


    }
}
