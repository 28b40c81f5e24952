/*
 * Builds two in-memory sets of USB 2.0 descriptors: one device, one device qualifier, one
 * configuration each for high and full speed, and string descriptors. Init writes first usbdscr
 * and then usbdscr_sp2, using the same values and the same order of steps; the only difference is
 * how the product string buffer is sized. Each configuration has one vendor-specific interface
 * with six bulk endpoints at the same addresses. Only the packet sizes differ between the two
 * speeds. Init also creates the endpoint arrays and string buffers it fills, so the descriptor
 * contents exist only after it has run, and each further call replaces them with new arrays.
 */
using MyLibrary;

namespace MyCyUSB
{
    /// <summary>
    /// Holds the descriptor constants and the two descriptor sets. Init is the only code here that
    /// fills them.
    /// </summary>
    public class UsbDescriptor {

        // Descriptor types as defined in USB specification.
        public const byte UsbDescriptorType_Device = 0x01;
        public const byte UsbDescriptorType_Configuration = 0x02;
        public const byte UsbDescriptorType_String = 0x03;
        public const byte UsbDescriptorType_Interface = 0x04;
        public const byte UsbDescriptorType_Endpoint = 0x05;
        public const byte UsbDescriptorType_DeviceQualifier = 0x06;

        // Endpoint types.
        public const byte UsbEndpointType_Control = 0x00;
        public const byte UsbEndpointType_Iso = 0x01;
        public const byte UsbEndpointType_Bulk = 0x02;
        public const byte UsbEndpointType_Int = 0x03;

        // Descriptor Fields
        public const ushort Usb200 = 0x0200;

        // Vendor ID
        public const ushort UsbVID_RendaVik = 0x2393;

        /// <summary>
        /// The first descriptor set. Its endpoint arrays and string buffers are allocated inside
        /// Init, so they are only populated after Init has run.
        /// </summary>
        public UsbDscr usbdscr;//描述符结构体
        /// <summary>
        /// The second descriptor set. Init fills it with the same field values as usbdscr. The
        /// exception is the product string buffer, whose length comes from that descriptor's own
        /// bLength instead of a literal.
        /// </summary>
        public UsbDscrSP2 usbdscr_sp2;//描述符结构体

        /// <summary>
        /// 初始化描述符
        /// </summary>
        public void Init()
        {
            //初始化描述符
            {
                // Both arrays are created before anything reads them, because the length
                // calculations below call Marshal.SizeOf on element 0. Indexing an array that does
                // not exist would throw. The length of six must match bNumEndpoints, the loop
                // bounds and the multiplier in wTotalLength.
                usbdscr.HSendpointDescriptor = new UsbEndpointDescriptor[6];
                usbdscr.endpointDescriptor = new UsbEndpointDescriptor[6];


                //Device HS Descriptor
                usbdscr.deviceDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.deviceDescriptor);
                usbdscr.deviceDescriptor.bDescriptorType = UsbDescriptorType_Device;
                usbdscr.deviceDescriptor.bcdUSB = Usb200;
                usbdscr.deviceDescriptor.bDeviceClass = 0x00;
                usbdscr.deviceDescriptor.bDeviceSubClass = 0x00;
                usbdscr.deviceDescriptor.bDeviceProtocol = 0x00;
                // Control endpoint 0 uses 64-byte packets. The qualifier's max_packet repeats this
                // value for the other speed.
                usbdscr.deviceDescriptor.bMaxPacketSize0 = 0x40;
                usbdscr.deviceDescriptor.idVendor = UsbVID_RendaVik;
                usbdscr.deviceDescriptor.idProduct = 0;
                usbdscr.deviceDescriptor.bcdDevice = 0x0000;
                //应USBCONSOLE需求进行配置，实际应根据多卡工作方式进行配置
                usbdscr.deviceDescriptor.iManufacturer = 0x01;//制造商
                usbdscr.deviceDescriptor.iProduct = 0x02;//产品
                usbdscr.deviceDescriptor.iSerialNumber = 0x03;//序列号
                // There is exactly one configuration. This matches the configuration descriptors'
                // bConfigurationValue of 1 and the qualifier's configs count of 1.
                usbdscr.deviceDescriptor.bNumConfigurations = 0x01;

                //Device Qualifier
                usbdscr.qualifierDescriptor.blength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.qualifierDescriptor);
                usbdscr.qualifierDescriptor.bDescriptorType = UsbDescriptorType_DeviceQualifier;
                usbdscr.qualifierDescriptor.specver = Usb200;
                usbdscr.qualifierDescriptor.dev_class = 0x00;
                usbdscr.qualifierDescriptor.sub_class = 0x00;
                usbdscr.qualifierDescriptor.protocol = 0x00;
                usbdscr.qualifierDescriptor.max_packet = 0x40;
                usbdscr.qualifierDescriptor.configs = 0x01;
                usbdscr.qualifierDescriptor.reserved0 = 0x00;

                //Configuration Descriptor-->HighSpeed
                usbdscr.HSconfigurationDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.HSconfigurationDescriptor);
                usbdscr.HSconfigurationDescriptor.bDescriptorType = UsbDescriptorType_Configuration;
                // The total length adds the configuration, the interface and six endpoint
                // descriptors. Because all endpoints share one struct type, the size of element 0
                // stands for each of them. For example, with the standard sizes of 9, 9 and 7
                // bytes, the total is 9 + 9 + 7 × 6 = 60.
                usbdscr.HSconfigurationDescriptor.wTotalLength = (byte)(System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.HSconfigurationDescriptor) + System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.HSinterfaceDescriptor) + (System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.HSendpointDescriptor[0]) * 6));
                usbdscr.HSconfigurationDescriptor.bNumInterfaces = 0x01;
                usbdscr.HSconfigurationDescriptor.bConfigurationValue = 0x01;
                usbdscr.HSconfigurationDescriptor.iConfiguration = 0x00;
                // 0xA0 sets bit 7, which the standard requires, and bit 5, which marks
                // remote-wakeup support. Bit 6 is clear, so the configuration is reported as
                // bus-powered.
                usbdscr.HSconfigurationDescriptor.bmAttributes = 0xA0;
                // MaxPower is counted in units of 2 mA, so 50 requests 100 mA from the bus.
                usbdscr.HSconfigurationDescriptor.MaxPower = 50;

                //Interface Descriptor-->HighSpeed
                usbdscr.HSinterfaceDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.HSinterfaceDescriptor);
                usbdscr.HSinterfaceDescriptor.bDescriptorType = UsbDescriptorType_Interface;
                usbdscr.HSinterfaceDescriptor.bInterfaceNumber = 0x00;
                usbdscr.HSinterfaceDescriptor.bAlternateSetting = 0x00;
                // This must stay equal to the number of entries filled in HSendpointDescriptor.
                // Changing it without changing the array, the loop and the factor of six in
                // wTotalLength would make the descriptor set inconsistent.
                usbdscr.HSinterfaceDescriptor.bNumEndpoints = 6;
                // 0xFF declares a vendor-specific interface class, and subclass 0 and protocol 0
                // leave it without further meaning.
                usbdscr.HSinterfaceDescriptor.bInterfaceClass = 0xFF;
                usbdscr.HSinterfaceDescriptor.bInterfaceSubClass = 0x00;
                usbdscr.HSinterfaceDescriptor.bInterfaceProtocol = 0x00;
                usbdscr.HSinterfaceDescriptor.iInterface = 0x00;



                //Endpoint Descriptor-->HighSpeed
                for (int i = 0; i < 6; i++)
                {
                    // Every endpoint's bLength uses the size of element 0. All six entries share
                    // that size because they have the same type.
                    usbdscr.HSendpointDescriptor[i].bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.HSendpointDescriptor[0]);
                    usbdscr.HSendpointDescriptor[i].bDescriptorType = UsbDescriptorType_Endpoint;
                    usbdscr.HSendpointDescriptor[i].bmAttributes = UsbEndpointType_Bulk;
                    usbdscr.HSendpointDescriptor[i].bInterval = 0x00;//仅iso和int有效
                    // The switch maps each array slot to an endpoint address, and bit 7 of the
                    // address marks an IN endpoint. Slot 0 is EP1 OUT, 1 is EP1 IN, 2 is EP2 OUT,
                    // 3 is EP4 OUT, 4 is EP6 IN and 5 is EP8 IN. The array order is the order in
                    // which the endpoints appear in the configuration.
                    switch (i)
                    {
                        // Endpoint 1 in both directions stays at 64-byte packets, even in the
                        // high-speed set.
                        case 0:
                            {
                                usbdscr.HSendpointDescriptor[i].bEndpointAddress = 0x01;
                                usbdscr.HSendpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 1:
                            {
                                usbdscr.HSendpointDescriptor[i].bEndpointAddress = 0x81;
                                usbdscr.HSendpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        // 512 bytes is the largest packet a high-speed bulk endpoint may use.
                        // Endpoints 2, 4, 6 and 8 use it.
                        case 2:
                            {
                                usbdscr.HSendpointDescriptor[i].bEndpointAddress = 0x02;
                                usbdscr.HSendpointDescriptor[i].wMaxPacketSize = 512;
                            }; break;
                        case 3:
                            {
                                usbdscr.HSendpointDescriptor[i].bEndpointAddress = 0x04;
                                usbdscr.HSendpointDescriptor[i].wMaxPacketSize = 512;
                            }; break;
                        case 4:
                            {
                                usbdscr.HSendpointDescriptor[i].bEndpointAddress = 0x86;
                                usbdscr.HSendpointDescriptor[i].wMaxPacketSize = 512;
                            }; break;
                        case 5:
                            {
                                usbdscr.HSendpointDescriptor[i].bEndpointAddress = 0x88;
                                usbdscr.HSendpointDescriptor[i].wMaxPacketSize = 512;
                            }; break;

                    }
                }




                // Configuration Descriptor
                usbdscr.configurationDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.configurationDescriptor);
                usbdscr.configurationDescriptor.bDescriptorType = UsbDescriptorType_Configuration;
                // The sum follows the same rule as the high-speed total, with
                // endpointDescriptor[0] giving the per-endpoint size. With 9, 9 and 7 bytes it is
                // again 60.
                usbdscr.configurationDescriptor.wTotalLength = (byte)(System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.configurationDescriptor) + System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.interfaceDescriptor) + (System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.endpointDescriptor[0]) * 6));
                usbdscr.configurationDescriptor.bNumInterfaces = 0x01;
                usbdscr.configurationDescriptor.bConfigurationValue = 0x01;
                usbdscr.configurationDescriptor.iConfiguration = 0x00;
                usbdscr.configurationDescriptor.bmAttributes = 0xA0;
                usbdscr.configurationDescriptor.MaxPower = 50;

                // Interface Descriptor
                usbdscr.interfaceDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.interfaceDescriptor);
                usbdscr.interfaceDescriptor.bDescriptorType = UsbDescriptorType_Interface;
                usbdscr.interfaceDescriptor.bInterfaceNumber = 0x00;
                usbdscr.interfaceDescriptor.bAlternateSetting = 0x00;
                usbdscr.interfaceDescriptor.bNumEndpoints = 6;
                usbdscr.interfaceDescriptor.bInterfaceClass = 0xFF;
                usbdscr.interfaceDescriptor.bInterfaceSubClass = 0x00;
                usbdscr.interfaceDescriptor.bInterfaceProtocol = 0x00;
                usbdscr.interfaceDescriptor.iInterface = 0x00;


                //Endpoint Descriptor-->FullSpeed
                for (int i = 0; i < 6; i++)
                {
                    // At full speed every endpoint is capped at 64 bytes, because that is the
                    // largest packet allowed for full-speed bulk endpoints.
                    usbdscr.endpointDescriptor[i].bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.endpointDescriptor[0]);
                    usbdscr.endpointDescriptor[i].bDescriptorType = UsbDescriptorType_Endpoint;
                    usbdscr.endpointDescriptor[i].bmAttributes = UsbEndpointType_Bulk;
                    usbdscr.endpointDescriptor[i].bInterval = 0x00;
                    // The addresses repeat the high-speed mapping slot for slot. The same endpoint
                    // numbers and directions therefore exist at either speed, and only
                    // wMaxPacketSize changes.
                    switch (i)
                    {
                        case 0:
                            {
                                usbdscr.endpointDescriptor[i].bEndpointAddress = 0x01;
                                usbdscr.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 1:
                            {
                                usbdscr.endpointDescriptor[i].bEndpointAddress = 0x81;
                                usbdscr.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 2:
                            {
                                usbdscr.endpointDescriptor[i].bEndpointAddress = 0x02;
                                usbdscr.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 3:
                            {
                                usbdscr.endpointDescriptor[i].bEndpointAddress = 0x04;
                                usbdscr.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 4:
                            {
                                usbdscr.endpointDescriptor[i].bEndpointAddress = 0x86;
                                usbdscr.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 5:
                            {
                                usbdscr.endpointDescriptor[i].bEndpointAddress = 0x88;
                                usbdscr.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                    }
                }

                // String Descriptor
                usbdscr.stringDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.stringDescriptor);
                usbdscr.stringDescriptor.bDescriptorType = UsbDescriptorType_String;
                // 0x0409 is the language ID for US English. It is the only language this
                // descriptor lists.
                usbdscr.stringDescriptor.cString = 0x0409;

                //字符串描述字数量要与length配置匹配，应根据产品信息进行更改
                usbdscr.ManufacturerstringDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.ManufacturerstringDescriptor);
                usbdscr.ManufacturerstringDescriptor.bDescriptorType = UsbDescriptorType_String;
                // The buffer has 18 elements, one for each character of str1. The copy loop below
                // fills it completely.
                usbdscr.ManufacturerstringDescriptor.cString = new ushort[18];
                // Each char is widened into a ushort slot, so the stored text consists of UTF-16
                // code units.
                char[] str1 = "RendaVik co., Ltd.".ToCharArray();
                // The trailing spaces make str2 exactly 11 characters long and str3 exactly 12.
                // Each then fills its buffer completely.
                char[] str2 = "Unknown    ".ToCharArray();
                char[] str3 = "Undefined   ".ToCharArray();
                // The loop is bounded by the string length, not the buffer length. A string longer
                // than its buffer would throw IndexOutOfRangeException, while a shorter one would
                // leave zero entries at the end.
                for (int i = 0; i < str1.Length; i++)
                {
                    usbdscr.ManufacturerstringDescriptor.cString[i] = str1[i];
                }

                usbdscr.ProductstringDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.ProductstringDescriptor);
                usbdscr.ProductstringDescriptor.bDescriptorType = UsbDescriptorType_String;
                // 11 elements, matching the 11 characters of str2.
                usbdscr.ProductstringDescriptor.cString = new ushort[11];
                for (int i = 0; i < str2.Length; i++)
                {
                    usbdscr.ProductstringDescriptor.cString[i] = str2[i];
                }

                usbdscr.SerialstringDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr.SerialstringDescriptor);
                usbdscr.SerialstringDescriptor.bDescriptorType = UsbDescriptorType_String;
                // 12 elements, matching the 12 characters of str3.
                usbdscr.SerialstringDescriptor.cString = new ushort[12];
                for (int i = 0; i < str3.Length; i++)
                {
                    usbdscr.SerialstringDescriptor.cString[i] = str3[i];
                }

                //offset to write custom data
                usbdscr.user = 0;


            }



            //初始化描述符
            {
                // The second set is built again from scratch. It gets its own new arrays, so it
                // shares no endpoint or string storage with usbdscr.
                usbdscr_sp2.HSendpointDescriptor = new UsbEndpointDescriptor[6];
                usbdscr_sp2.endpointDescriptor = new UsbEndpointDescriptor[6];


                //Device HS Descriptor
                usbdscr_sp2.deviceDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.deviceDescriptor);
                usbdscr_sp2.deviceDescriptor.bDescriptorType = UsbDescriptorType_Device;
                usbdscr_sp2.deviceDescriptor.bcdUSB = Usb200;
                usbdscr_sp2.deviceDescriptor.bDeviceClass = 0x00;
                usbdscr_sp2.deviceDescriptor.bDeviceSubClass = 0x00;
                usbdscr_sp2.deviceDescriptor.bDeviceProtocol = 0x00;
                usbdscr_sp2.deviceDescriptor.bMaxPacketSize0 = 0x40;
                usbdscr_sp2.deviceDescriptor.idVendor = UsbVID_RendaVik;
                usbdscr_sp2.deviceDescriptor.idProduct = 0;//USBCONSOLE
                usbdscr_sp2.deviceDescriptor.bcdDevice = 0x0000;
                //应USBCONSOLE需求进行配置，实际应根据多卡工作方式进行配置
                usbdscr_sp2.deviceDescriptor.iManufacturer = 0x01;//制造商
                usbdscr_sp2.deviceDescriptor.iProduct = 0x02;//产品
                usbdscr_sp2.deviceDescriptor.iSerialNumber = 0x03;//序列号
                usbdscr_sp2.deviceDescriptor.bNumConfigurations = 0x01;

                //Device Qualifier
                usbdscr_sp2.qualifierDescriptor.blength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.qualifierDescriptor);
                usbdscr_sp2.qualifierDescriptor.bDescriptorType = UsbDescriptorType_DeviceQualifier;
                usbdscr_sp2.qualifierDescriptor.specver = Usb200;
                usbdscr_sp2.qualifierDescriptor.dev_class = 0x00;
                usbdscr_sp2.qualifierDescriptor.sub_class = 0x00;
                usbdscr_sp2.qualifierDescriptor.protocol = 0x00;
                usbdscr_sp2.qualifierDescriptor.max_packet = 0x40;
                usbdscr_sp2.qualifierDescriptor.configs = 0x01;
                usbdscr_sp2.qualifierDescriptor.reserved0 = 0x00;

                //Configuration Descriptor-->HighSpeed
                usbdscr_sp2.HSconfigurationDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.HSconfigurationDescriptor);
                usbdscr_sp2.HSconfigurationDescriptor.bDescriptorType = UsbDescriptorType_Configuration;
                // The high-speed total length is the same sum as in the first set, computed from
                // this set's own structs.
                usbdscr_sp2.HSconfigurationDescriptor.wTotalLength = (byte)(System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.HSconfigurationDescriptor) + System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.HSinterfaceDescriptor) + (System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.HSendpointDescriptor[0]) * 6));
                usbdscr_sp2.HSconfigurationDescriptor.bNumInterfaces = 0x01;
                usbdscr_sp2.HSconfigurationDescriptor.bConfigurationValue = 0x01;
                usbdscr_sp2.HSconfigurationDescriptor.iConfiguration = 0x00;
                usbdscr_sp2.HSconfigurationDescriptor.bmAttributes = 0xA0;
                usbdscr_sp2.HSconfigurationDescriptor.MaxPower = 50;

                //Interface Descriptor-->HighSpeed
                usbdscr_sp2.HSinterfaceDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.HSinterfaceDescriptor);
                usbdscr_sp2.HSinterfaceDescriptor.bDescriptorType = UsbDescriptorType_Interface;
                usbdscr_sp2.HSinterfaceDescriptor.bInterfaceNumber = 0x00;
                usbdscr_sp2.HSinterfaceDescriptor.bAlternateSetting = 0x00;
                usbdscr_sp2.HSinterfaceDescriptor.bNumEndpoints = 6;
                usbdscr_sp2.HSinterfaceDescriptor.bInterfaceClass = 0xFF;
                usbdscr_sp2.HSinterfaceDescriptor.bInterfaceSubClass = 0x00;
                usbdscr_sp2.HSinterfaceDescriptor.bInterfaceProtocol = 0x00;
                usbdscr_sp2.HSinterfaceDescriptor.iInterface = 0x00;



                //Endpoint Descriptor-->HighSpeed
                for (int i = 0; i < 6; i++)
                {
                    // bLength again comes from the size of element 0, and all six entries get it.
                    usbdscr_sp2.HSendpointDescriptor[i].bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.HSendpointDescriptor[0]);
                    usbdscr_sp2.HSendpointDescriptor[i].bDescriptorType = UsbDescriptorType_Endpoint;
                    usbdscr_sp2.HSendpointDescriptor[i].bmAttributes = UsbEndpointType_Bulk;
                    usbdscr_sp2.HSendpointDescriptor[i].bInterval = 0x00;//仅iso和int有效
                    // The slot-to-address mapping and packet sizes are identical to the first
                    // set's high-speed endpoints.
                    switch (i)
                    {
                        case 0:
                            {
                                usbdscr_sp2.HSendpointDescriptor[i].bEndpointAddress = 0x01;
                                usbdscr_sp2.HSendpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 1:
                            {
                                usbdscr_sp2.HSendpointDescriptor[i].bEndpointAddress = 0x81;
                                usbdscr_sp2.HSendpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 2:
                            {
                                usbdscr_sp2.HSendpointDescriptor[i].bEndpointAddress = 0x02;
                                usbdscr_sp2.HSendpointDescriptor[i].wMaxPacketSize = 512;
                            }; break;
                        case 3:
                            {
                                usbdscr_sp2.HSendpointDescriptor[i].bEndpointAddress = 0x04;
                                usbdscr_sp2.HSendpointDescriptor[i].wMaxPacketSize = 512;
                            }; break;
                        case 4:
                            {
                                usbdscr_sp2.HSendpointDescriptor[i].bEndpointAddress = 0x86;
                                usbdscr_sp2.HSendpointDescriptor[i].wMaxPacketSize = 512;
                            }; break;
                        case 5:
                            {
                                usbdscr_sp2.HSendpointDescriptor[i].bEndpointAddress = 0x88;
                                usbdscr_sp2.HSendpointDescriptor[i].wMaxPacketSize = 512;
                            }; break;

                    }
                }




                // Configuration Descriptor
                usbdscr_sp2.configurationDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.configurationDescriptor);
                usbdscr_sp2.configurationDescriptor.bDescriptorType = UsbDescriptorType_Configuration;
                // The full-speed total repeats the configuration + interface + six-endpoint sum.
                usbdscr_sp2.configurationDescriptor.wTotalLength = (byte)(System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.configurationDescriptor) + System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.interfaceDescriptor) + (System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.endpointDescriptor[0]) * 6));
                usbdscr_sp2.configurationDescriptor.bNumInterfaces = 0x01;
                usbdscr_sp2.configurationDescriptor.bConfigurationValue = 0x01;
                usbdscr_sp2.configurationDescriptor.iConfiguration = 0x00;
                usbdscr_sp2.configurationDescriptor.bmAttributes = 0xA0;
                usbdscr_sp2.configurationDescriptor.MaxPower = 50;

                // Interface Descriptor
                usbdscr_sp2.interfaceDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.interfaceDescriptor);
                usbdscr_sp2.interfaceDescriptor.bDescriptorType = UsbDescriptorType_Interface;
                usbdscr_sp2.interfaceDescriptor.bInterfaceNumber = 0x00;
                usbdscr_sp2.interfaceDescriptor.bAlternateSetting = 0x00;
                usbdscr_sp2.interfaceDescriptor.bNumEndpoints = 6;
                usbdscr_sp2.interfaceDescriptor.bInterfaceClass = 0xFF;
                usbdscr_sp2.interfaceDescriptor.bInterfaceSubClass = 0x00;
                usbdscr_sp2.interfaceDescriptor.bInterfaceProtocol = 0x00;
                usbdscr_sp2.interfaceDescriptor.iInterface = 0x00;


                //Endpoint Descriptor-->FullSpeed
                for (int i = 0; i < 6; i++)
                {
                    usbdscr_sp2.endpointDescriptor[i].bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.endpointDescriptor[0]);
                    usbdscr_sp2.endpointDescriptor[i].bDescriptorType = UsbDescriptorType_Endpoint;
                    usbdscr_sp2.endpointDescriptor[i].bmAttributes = UsbEndpointType_Bulk;
                    usbdscr_sp2.endpointDescriptor[i].bInterval = 0x00;
                    // The full-speed addresses repeat the high-speed mapping, with every packet
                    // size set to 64.
                    switch (i)
                    {
                        case 0:
                            {
                                usbdscr_sp2.endpointDescriptor[i].bEndpointAddress = 0x01;
                                usbdscr_sp2.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 1:
                            {
                                usbdscr_sp2.endpointDescriptor[i].bEndpointAddress = 0x81;
                                usbdscr_sp2.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 2:
                            {
                                usbdscr_sp2.endpointDescriptor[i].bEndpointAddress = 0x02;
                                usbdscr_sp2.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 3:
                            {
                                usbdscr_sp2.endpointDescriptor[i].bEndpointAddress = 0x04;
                                usbdscr_sp2.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 4:
                            {
                                usbdscr_sp2.endpointDescriptor[i].bEndpointAddress = 0x86;
                                usbdscr_sp2.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                        case 5:
                            {
                                usbdscr_sp2.endpointDescriptor[i].bEndpointAddress = 0x88;
                                usbdscr_sp2.endpointDescriptor[i].wMaxPacketSize = 64;
                            }; break;
                    }
                }

                // String Descriptor
                usbdscr_sp2.stringDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.stringDescriptor);
                usbdscr_sp2.stringDescriptor.bDescriptorType = UsbDescriptorType_String;
                // This is the same US English language ID as in the first set.
                usbdscr_sp2.stringDescriptor.cString = 0x0409;

                //字符串描述字数量要与length配置匹配，应根据产品信息进行更改
                usbdscr_sp2.ManufacturerstringDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.ManufacturerstringDescriptor);
                usbdscr_sp2.ManufacturerstringDescriptor.bDescriptorType = UsbDescriptorType_String;
                // Again 18 elements, one for each character of str1.
                usbdscr_sp2.ManufacturerstringDescriptor.cString = new ushort[18];
                // These locals reuse the names from the first block. That compiles because each
                // pair of braces gives them a separate scope.
                char[] str1 = "RendaVik co., Ltd.".ToCharArray();
                char[] str2 = "Unknown    ".ToCharArray();
                char[] str3 = "Undefined   ".ToCharArray();
                for (int i = 0; i < str1.Length; i++)
                {
                    usbdscr_sp2.ManufacturerstringDescriptor.cString[i] = str1[i];
                }

                usbdscr_sp2.ProductstringDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.ProductstringDescriptor);
                usbdscr_sp2.ProductstringDescriptor.bDescriptorType = UsbDescriptorType_String;
                // The length of this buffer comes from the bLength computed just above rather than
                // from a fixed count. The loop then writes the 11 characters of str2, so bLength
                // must be at least 11. Any entries beyond index 10 stay 0.
                usbdscr_sp2.ProductstringDescriptor.cString = new ushort[usbdscr_sp2.ProductstringDescriptor.bLength];
                for (int i = 0; i < str2.Length; i++)
                {
                    usbdscr_sp2.ProductstringDescriptor.cString[i] = str2[i];
                }

                usbdscr_sp2.SerialstringDescriptor.bLength = (byte)System.Runtime.InteropServices.Marshal.SizeOf(usbdscr_sp2.SerialstringDescriptor);
                usbdscr_sp2.SerialstringDescriptor.bDescriptorType = UsbDescriptorType_String;
                // 12 elements, matching the 12 characters of str3.
                usbdscr_sp2.SerialstringDescriptor.cString = new ushort[12];
                for (int i = 0; i < str3.Length; i++)
                {
                    // The serial string is copied character by character, in the same way as in
                    // the first set.
                    usbdscr_sp2.SerialstringDescriptor.cString[i] = str3[i];
                }

                //offset to write custom data
                usbdscr_sp2.user = 0;


            }
        }
    }
}
