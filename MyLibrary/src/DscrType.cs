namespace MyLibrary
{/// <summary>
/// Descriptor types defined by USB specification
/// </summary>
    public enum DscrType
    {
        /// <summary>
        /// This is not actual USB descriptor. Value just use for comparison purpose
        /// </summary>
        NONE = 0,

        /// <summary>
        /// Device descriptor
        /// </summary>
        DEVICE = 0x1,

        /// <summary>
        /// Configuration descriptor
        /// </summary>
        CONFIG = 0x2,

        /// <summary>
        /// String descriptor
        /// </summary>
        STRING = 0x3,

        /// <summary>
        /// Interface denspritors
        /// </summary>
        INTERFACE = 0x4,

        /// <summary>
        /// Endpoint descriptors
        /// </summary>
        ENDPOINT = 0x5,

        /// <summary>
        /// Device Qualifier descriptor: this descriptor is valid only for USB2.0 devices
        /// </summary>
        DEVQUAL = 0x6,

        /// <summary>
        /// OTHER speed configuration descriptor: this descriptor is valid only for USb2.0 device
        /// </summary>
        OSPEEDCFG = 0x07,

        /// <summary>
        /// Interface power descriptor
        /// </summary>
        INTERPOW = 0x08,
        /// <summary>
        /// These values come from later additions to the USB descriptor type list and carry no
        /// summaries here.
        /// </summary>
        OTG = 0x09,
        DEBUG = 0x0A,
        INTERASS = 0x0B
    }
}
