/*
 * Reads or writes the whole chip over the serial link in blocks of up to 16 bytes. Each block
 * sends a 5-byte header of command, address type, address high byte, address low byte and count,
 * followed by the data when writing, then waits for an answer ending in 'K'. The port stays open
 * for one whole transfer. Any failure returns false and leaves its reason in ErrorText.
 */
using System;
using System.Windows.Forms;

namespace EEPROMPROG {
    /// <summary>
    /// Reads and writes the EEPROM in the programmer's socket, 16 bytes a block
    /// </summary>
    class device : Protocol {
        private const int BLOCK = 16;
        private byte type;
        private int size;
        private bool aborted;
        private string errorText = string.Empty;
        public string ErrorText { get { return errorText; } }

        /// <param name="portName">serial port of the programmer</param>
        /// <param name="type">address type from I2C.txt: 1 or 2 word-address bytes</param>
        /// <param name="size">size of the chip in bytes</param>
        public device(string portName, byte type, int size) : base(portName, 1) {
            this.type = type;
            this.size = size;
        }

        /// <summary>
        /// Stop a running Read or Write before its next block
        /// </summary>
        public void Abort() {
            aborted = true;
        }

        public bool Read(out byte[] data, ProgressBar progress) {
            data = new byte[size];
            return Transfer((byte)'R', data, progress);
        }

        public bool Write(byte[] data, ProgressBar progress) {
            return Transfer((byte)'W', data, progress);
        }

        private bool Transfer(byte command, byte[] data, ProgressBar progress) {
            progress.Maximum = size;
            progress.Value = 0;
            try {
                port.Open();
                for (int adress = 0; adress < size; adress += BLOCK) {
                    if (aborted) {
                        errorText = "Aborted by user at address 0x" + adress.ToString("X4");
                        return false;
                    }
                    // Only the last block can be shorter: on a 100-byte chip the block at 96 gets
                    // Math.Min(16, 4) = 4.
                    int count = Math.Min(BLOCK, size - adress);
                    // The address travels as two bytes, for example 0x1230 as 0x12 then 0x30.
                    port.Write(new byte[] { command, type, (byte)(adress >> 8), (byte)adress, (byte)count }, 0, 5);
                    if (command == 'W') {
                        port.Write(data, adress, count);
                    }
                    // 'R' answers count bytes and 'K', 'W' answers 'K'; both answer 'E' alone on failure
                    byte[] answer = new byte[command == 'R' ? count + 1 : 1];
                    int got = 0;
                    try {
                        while (got < answer.Length) {
                            // A single Read may return fewer bytes than asked, so it loops until
                            // the answer is full.
                            got += port.Read(answer, got, answer.Length - got);
                        }
                    }
                    catch (TimeoutException) {
                        // A refused read sends only 'E' and then times out; that case falls
                        // through to the 'K' check below.
                        if (got != 1 || answer[0] != 'E') {
                            errorText = "The programmer on " + port.PortName + " does not answer";
                            return false;
                        }
                    }
                    // answer[got - 1] is the last byte received: the trailing status, or the lone
                    // 'E'.
                    if (answer[got - 1] != 'K') {
                        errorText = "The chip refused the block at address 0x" + adress.ToString("X4");
                        return false;
                    }
                    if (command == 'R') {
                        Array.Copy(answer, 0, data, adress, count);
                    }
                    progress.Value = adress + count;
                    // Lets pending UI events, such as a call to Abort, run between blocks.
                    Application.DoEvents();
                }
                return true;
            }
            catch (Exception er) {
                errorText = er.Message;
                return false;
            }
            finally {
                // Runs on every exit, including abort and errors.
                port.Close();
            }
        }
    }
}
