/*
 * Acts as a client of a separate calibration server process. It opens a named shared memory block,
 * reads a header and one status record per channel from it, and talks back only by posting window
 * messages to the server window handle found in that header. ConnectServer must succeed first,
 * because it maps the memory and sets serverHWnd, which later messages use. ConnectCalib then
 * selects one channel, item and range, OutputDcs and DisableDcs send values on that channel, and
 * DisConnectCalib and DisconnectServer undo the two stages in turn.
 */
using System;
using System.Runtime.InteropServices;

namespace MyCyUSB
{
    class WCalibServerIf
    {
        #region PInvoke

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr OpenFileMapping(FileRights dwDesiredAccess,
                                                        [MarshalAs(UnmanagedType.Bool)] Boolean bInheritHandle,
                                                        String lpName);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject,
                                        FileRights dwDesiredAccess,
                                        UInt32 dwFileOffsetHigh,
                                        UInt32 dwFileOffsetLow,
                                        UInt32 dwNumberOfBytesToMap);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool UnmapViewOfFile(IntPtr hFileMappingObject);
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int PostMessage(
            IntPtr hwnd,
            int wMsg,
            int wParam,
            int lParam);

        private enum FileProtection : uint
        {
            ReadOnly = 0x2,
            ReadWrite = 0x4
        }
        private enum FileRights : uint
        {
            Read = 0x0004,
            Write = 0x0002,
            ReadWrite = Read | Write
        }
        private const int WM_CHAR = 0x0105;

        #endregion

        /// <summary>
        /// Copy of the shared memory contents, refilled from the mapped view by ConnectServer and
        /// by every GetChannelStatus call.
        /// </summary>
        private WCalibServerSMHead smHead;
        private IntPtr serverHandle;
        private IntPtr serverMap;
        private IntPtr serverHWnd;
        /// <summary>
        /// -1 means no channel is selected; OutputDcs and DisableDcs send nothing while it holds
        /// -1.
        /// </summary>
        private int channelNo;
        private ushort calibItem;
        private ushort calibRange;
        
        public WCalibServerIf()
        {
            serverHandle = IntPtr.Zero;
            serverMap = IntPtr.Zero;
            serverHWnd = IntPtr.Zero;
            channelNo = -1;
            // 999 marks item and range as not yet chosen, so a first ConnectCalib sees them as
            // changed unless it passes 999.
            calibItem = 999;
            calibRange = 999;
        }

        public bool ConnectServer(IntPtr Handle)
        {
            int pos;

            // A second call while the mapping is open returns true without posting WM_CONNECT
            // again.
            if (serverHandle != IntPtr.Zero)
                return true;

            serverHandle = OpenFileMapping(FileRights.ReadWrite, false, "Wbcs Shared Memory");
            if (serverHandle == IntPtr.Zero)
                return false;

            serverMap = MapViewOfFile(serverHandle, FileRights.ReadWrite, 0, 0, 0);
            pos = 0;
            // The header sits at offset 0, and the channel records follow it back to back, each
            // one advancing pos by its marshalled size.
            smHead.smHeader = (WCalibServerHeader)Marshal.PtrToStructure((IntPtr)((int)serverMap + pos), smHead.smHeader.GetType());
            pos += Marshal.SizeOf(smHead.smHeader.GetType());
            // The array has 256 slots, so the loop relies on the header's Channels count being at
            // most 256.
            smHead.sm = new WCalibServerSM[256];
            for (int i = 0; i < smHead.smHeader.Channels; i++)
            {
                smHead.sm[i] = (WCalibServerSM)Marshal.PtrToStructure((IntPtr)((int)serverMap + pos), typeof(WCalibServerSM));
                pos += Marshal.SizeOf(smHead.sm[i].GetType());
            }
            // A zero window handle means there is no server to message, so the mapping just opened
            // is released again.
            serverHWnd = (IntPtr)smHead.smHeader.ServerHWND;
            if (serverHWnd == IntPtr.Zero)
            {
                DisconnectServer();
                return false;
            }

            // The caller's window handle is passed in wParam.
            PostMessage(serverHWnd, (int)ServerUserMsg.WM_CONNECT, (int)Handle, 0);
            return true;
        }

        public void DisconnectServer()
        {
            if (serverHandle != IntPtr.Zero)
            {
                UnmapViewOfFile(serverMap);
                serverMap = IntPtr.Zero;
                CloseHandle(serverHandle);
                serverHandle = IntPtr.Zero;
            }
            // This runs after the handle check, so a server window is told even when no mapping is
            // open.
            if (serverHWnd != IntPtr.Zero)
                PostMessage(serverHWnd, (int)ServerUserMsg.WM_DISCONNECT, 0, 0);
        }

        public bool ConnectCalib(int Chno, ushort CalibItem, ushort CalibRange)
        {
            WCalibCtrlMsgFrm calibInfo;
            bool connectFlag = false;

            if(serverHWnd == IntPtr.Zero)
                return false;

            // Changing channel ends the previous channel's calibration first, which also resets
            // channelNo to -1 before the status check below.
            if (Chno != channelNo)
            {//接続済みのチャネルを切ってから新しいチャネルと接続する
                if (channelNo != -1)
                    DisConnectCalib();
                connectFlag = true;
            }

            if (calibItem != CalibItem)
                connectFlag = true;

            if (calibRange != CalibRange)
                connectFlag = true;

            //すでに同じチャネルと接続済みならなにもしない
            if (connectFlag == false)
                return true;

            // The channel's status is read from the server now. A refused start stores nothing,
            // so a repeat call with the same values asks again.
            TestStatus status = GetChannelStatus(Chno);
            // A channel number at or above the header's count yields Error, which is neither of
            // these, so the start goes ahead.
            if (status == TestStatus.Test)
                return false;
            if (status == TestStatus.Reserve)
                return false;

            // The selection is stored only after the status check passes.
            calibItem = CalibItem;
            calibRange = CalibRange;
            channelNo = Chno;

            calibInfo.lParam = 0;
            calibInfo.chNo = 0;
            calibInfo.calibInfo = 0;
            calibInfo.value = 0;

            // Example: item 5 and range 3 give calibInfo 0x05 | 0x30 = 0x35. A range above 15
            // keeps only its low four bits, so 18 becomes 2.
            calibInfo.chNo = (byte)Chno;

            //キャリブレーションするデータアイテム指定
            calibInfo.calibInfo |= (byte)(calibItem & 0x07);      //b0-b2 キャリブレーションアイテム

            //キャリブレーションする計測レンジ指定
            calibInfo.calibInfo |= (byte)((calibRange & 0x0F) << 4);   //b4-b7 計測レンジ

            //キャリブレーション開始
            PostMessage(serverHWnd, (int)ServerUserMsg.WM_CALIBSTART, channelNo, calibInfo.lParam);
            return true;
        }

        public void DisConnectCalib()
        {
            if (serverHWnd == IntPtr.Zero)
                return;
            // calibItem and calibRange are kept, but channelNo -1 makes the next ConnectCalib
            // start again anyway.
            if (channelNo == -1) return;    //未接続

            PostMessage(serverHWnd, (int)ServerUserMsg.WM_CALIBEND, channelNo, 0);
            channelNo = -1;
        }

        //デジタル値で出力
        public void OutputDcs(ushort CalibItem, ushort CalibRange, ushort digiVal, bool enable)
        {
            WCalibCtrlMsgFrm msg;

            msg.lParam = 0;
            msg.chNo = 0;
            msg.calibInfo = 0;
            msg.value = 0;

            if (channelNo == -1) return;                    //未接続

            msg.chNo = (byte)channelNo;                          //キャリブレーションするチャネル番号 
            //キャリブレーションするデータアイテム指定
            msg.calibInfo = 0;
            // The channel comes from the stored selection, while item and range come from the
            // arguments, so they can differ from what ConnectCalib sent.
            msg.calibInfo |= (byte)(CalibItem & 0x07);       //b0-b2 キャリブレーションアイテム

            //キャリブレーションする計測レンジ指定
            msg.calibInfo |= (byte)((CalibRange & 0x0F) << 4);   //b4-b7 計測レンジ

            msg.value = digiVal;

            // Bit 3 carries the enable flag. With item 5, range 3 and enable set, calibInfo is
            // 0x3D.
            if(enable) msg.calibInfo |= (byte)0x08;
            
            //たまたま呼び出し元がDigitalOut時。再キャリブのとき使うので。。。X
            calibRange = CalibRange;

            // The range argument was just stored in calibRange, but calibItem was not, so a later
            // DisableDcs pairs the new range with the item from ConnectCalib.
            PostMessage(serverHWnd, (int)ServerUserMsg.WM_CALIBDIGITALOUT, channelNo, msg.lParam);
        }

        //アナログ出力OFF
        public void DisableDcs()
        {
            WCalibCtrlMsgFrm msg;

            msg.lParam = 0;
            msg.chNo = 0;
            msg.calibInfo = 0;
            msg.value = 0;

            if (channelNo == -1) return;                    //未接続

            msg.chNo = (byte)channelNo;                          //キャリブレーションするチャネル番号 
            //キャリブレーションするデータアイテム指定
            msg.calibInfo = 0;
            // Built from the stored selection, not from arguments.
            msg.calibInfo |= (byte)(calibItem & 0x07);       

	        msg.calibInfo |= (byte)((calibRange & 0x0F) << 4);   

            msg.value = 0x7FFF;
	        PostMessage( serverHWnd, (int)ServerUserMsg.WM_CALIBDIGITALOUT, channelNo, msg.lParam );
    }

        public TestStatus GetChannelStatus(int nChannel)
        {
            int pos = 0;
            // Rereads the whole mapped view on each call, so the status reflects what the server
            // last wrote there. It therefore depends on the mapping made by ConnectServer.
            smHead.smHeader = (WCalibServerHeader)Marshal.PtrToStructure((IntPtr)((int)serverMap + pos), smHead.smHeader.GetType());
            pos += Marshal.SizeOf(smHead.smHeader.GetType());
            smHead.sm = new WCalibServerSM[256];
            for (int i = 0; i < smHead.smHeader.Channels; i++)
            {
                smHead.sm[i] = (WCalibServerSM)Marshal.PtrToStructure((IntPtr)((int)serverMap + pos), typeof(WCalibServerSM));
                pos += Marshal.SizeOf(smHead.sm[i].GetType());
            }
            // Example: with 4 channels, channel 3 returns its record and channel 4 returns Error.
            if (smHead.smHeader.Channels > nChannel)
                return smHead.sm[nChannel].testStatus;

            return TestStatus.Error;
        }

        public void ExitServer()
        {
            // Only posts the message; the mapping and handle stay open until DisconnectServer.
            PostMessage(serverHWnd, (int)ServerUserMsg.WM_CLOSE, 0, 0);
        }


    }//end of class WCalibServerIf
}
