using System;
using System.IO.Ports;

namespace EEPROMPROG {
    /// <summary>
    /// Serial link to the KEEProg programmer: 115200 baud, 8N1, no handshake
    /// </summary>
    class Protocol {
        protected SerialPort port;

        /// <param name="portName">serial port of the programmer</param>
        /// <param name="timeout">seconds to wait for a reply</param>
        public Protocol(string portName, int timeout) {
            port = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
            port.Handshake = Handshake.None;
            port.ReadTimeout = timeout * 1000;
            port.WriteTimeout = timeout * 1000;
        }

        /// <summary>
        /// Ask the programmer for its name and firmware version
        /// </summary>
        /// <returns>the programmer's answer, empty when nothing answers</returns>
        public string IsConnected() {
            try {
                port.Open();
                port.Write("?");
                return port.ReadLine().Trim();
            }
            catch (Exception) {
                return string.Empty;
            }
            finally {
                port.Close();
            }
        }
    }
}
