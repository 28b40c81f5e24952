using System;

using NationalInstruments.VisaNS;
using System.Windows.Forms;

namespace MyCyUSB
{
    /// <summary>
    /// Wraps one VISA message-based session to a multimeter. Open must succeed before any config,
    /// query or read call.
    /// </summary>
    class ag34410
    {   
        /// <summary>
        /// These are the only values SetConfig acts on. Any other index is ignored.
        /// </summary>
        public const uint CFG_IDX_VOLTDC = 0;
        public const uint CFG_IDX_AMPDC = 1;
		
        private NationalInstruments.VisaNS.ResourceManager rscMgr;
		private NationalInstruments.VisaNS.MessageBasedSession mbSession;

        ~ag34410()
        {

        }

        /// <summary>
        /// Search for the appropriate IO resources available on this machine. returns a string array
        /// </summary>
        public string[] ScanDevice()
        {
            rscMgr = NationalInstruments.VisaNS.ResourceManager.GetLocalManager();

            string[] strDevices;

            try
            {
                // The VISA pattern matches USB, GPIB, LAN (TCPIP) and serial (ASRL) instrument
                // resources. Callers must check for null, which means the VISA library was not
                // found.
                strDevices = rscMgr.FindResources("(USB|GPIB|TCPIP|ASRL)?*INSTR");
            }
            catch (System.DllNotFoundException)
            {
                MessageBox.Show(new Properties.Settings().strNotFoundVisaLib, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            return strDevices;
        }

        /// <summary>
        /// Tries to connect to the Dev - returns false if it can't otherwise true
        /// </summary>
        /// <param name="sDevice" type ="string">Device String</param>
        

        public bool Open(string sDevice)
        {
            bool bSuccess = true;
			// If the resource you specified in bad or the resource cannot be opened for some other reason

			/* If the opened reource is something other that message-based, like register-based or event-based, we cannot talk with it,
			 so lets cleanup and send a nice message */

            // A session opened before is closed first.
            if (mbSession != null)
            {
                mbSession.Dispose();
                mbSession = null;
            }
            try
            {
                // A resource that is not message-based makes this cast throw InvalidCastException.
                // The general catch turns that into false.
                mbSession = (MessageBasedSession)ResourceManager.GetLocalManager().Open(sDevice);
            }
            catch (System.DllNotFoundException)
            {
                MessageBox.Show("The VISA driver library cannot be found");
                return false;
            }
            catch (NationalInstruments.VisaNS.VisaException)
            {
                MessageBox.Show("Resource selected must be a message-based session");
                return false;
            }
            catch (System.Exception)
            {
                return false;
            }

            // use a default timeout of 1 sec

            mbSession.Timeout = 1000;

            return bSuccess;
        }

        /// <summary>
        /// Returns an empty string when there is no session or the query fails. CR and LF are
        /// removed from the reply.
        /// </summary>
        private string Query(string command)
        {
            string controllerResponse = "";

            if(mbSession == null)
            {
                return "";
            }
            
            try
            {
                controllerResponse = mbSession.Query(command);
            }
            catch(Exception)
            {
            }

            // strip line terminators from the response
            controllerResponse = ReplaceCommonEscapeSequences(controllerResponse);
            return controllerResponse;
        }


        /// <summary>
        /// Does nothing without a session. Write errors are shown to the user and not rethrown.
        /// </summary>
        private void Write(string command)
        {
            if (mbSession == null)
            {
                return;
            }
            try
            {
                mbSession.Write(command);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }


        private string ReplaceCommonEscapeSequences(string s)
        {
            return s.Replace("\n", "").Replace("\r", "");
        }


        /// <summary>
        /// Returns the raw reply with its terminators. Any error, including having no session,
        /// gives an empty string.
        /// </summary>
        public string GetIDN()
        {
            try
            {
                return mbSession.Query("*IDN?");
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Only selects the measurement function and reads nothing back.
        /// </summary>
        public void SetConfig(uint cfgidx)
        {
            switch (cfgidx)
            {
                case CFG_IDX_VOLTDC:
                    mbSession.Write(":CONF:VOLT:DC;");
                    break;
                case CFG_IDX_AMPDC:
                    mbSession.Write(":CONF:CURR:DC;");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the raw, unparsed reply. Errors such as the 1 s timeout set in Open reach the
        /// caller.
        /// </summary>
        public string ReadVoltDC()
        {
             return mbSession.Query(":MEAS:VOLT:DC?;");
        }

        public string ReadCurrDC()
        {
             return mbSession.Query(":MEAS:CURR:DC?;");
        }
    }
}
