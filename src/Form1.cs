/*
 * Drives a serial EEPROM programmer from a single window. On load it probes every serial port for
 * a programmer, builds the device menus from a backtick-separated list in I2C.txt, and restores
 * the last chosen device from a settings file. Choosing a device name sets DEVTYPE and DEVSIZE,
 * which every Read, Write and Verify passes to a new device object. The shared BinHex buffer holds
 * the data: a device read fills it, and an opened file loads into it. Save, View, Write and Verify
 * all use it. Buttons are disabled during each device operation and turned back on afterwards;
 * only Abort stays usable, through devInstance.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace EEPROMPROG {
    public partial class Form1 : Form {
        #region variables
        private System.ComponentModel.IContainer components;
        private Label label1;
        private ComboBox cbPorts;
        private Button btnAbout;
        private Button btnReadBIN;
        private Button btnWriteBIN;
        private ProgressBar progressBar1;
        private ComboBox cbDevices;
        private ComboBox cbDevSpec;
        private Label label3;
        private Label label2;
        private Button btnVerify;
        private Button btnAbort;
        private Button btnLoad;
        private Button btnSave;
        private TextBox tbFileName;
        private ToolTip toolTip1;
        private Button btnView;

        /// <summary>
        /// Relative name here; Form1_Load prefixes it with the application folder, so it must run
        /// before LoadDevice or SaveDevice use it.
        /// </summary>
        private string SETTINGSFILENAME = "data.pak";
        /// <summary>
        /// Path of the last file opened successfully; empty until then. btnWriteBIN_Click reloads
        /// the buffer from it before every write.
        /// </summary>
        private string FILENAME = string.Empty;

        /// <summary>
        /// Raw lines of I2C.txt, kept so both combo box handlers can look up fields again; stays
        /// null if that file is absent.
        /// </summary>
        private string[] devlist;
        private byte DEVTYPE;
        private int DEVSIZE;
        /// <summary>
        /// True only while Form1_Load runs, so selections made by LoadDevice do not write the
        /// settings file back.
        /// </summary>
        private bool loading;

        private BinHex buffer = new BinHex();
        #endregion

        /// <summary>
        /// Set only for the length of a Read, Write or Verify call, so btnAbort_Click has a target
        /// only then.
        /// </summary>
        private device devInstance;

        //Dispose
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public Form1() {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e) {
            loading = true;

            // Done once here; the settings file then lives next to the executable whatever the
            // working directory is.
            SETTINGSFILENAME = Application.StartupPath + "\\" + SETTINGSFILENAME;

            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
            cbPorts.Items.Clear();
            foreach(string port in ports) {
                cbPorts.Items.Add(port);
            }

            // May select a port, but DisableBtns below turns the Read button off again; only a
            // restored device selection enables it.
            FindPROG();

            LoadMenu();

            DisableBtns();
            EnableCB();

            // Must follow LoadMenu, because LoadDevice can only select entries that the menu
            // already holds.
            LoadDevice();

            loading = false;
            this.Text = "KEEProg version " + version.Version();

        }

        private void FindPROG() {
            Protocol proto;
            string result;

            // Ports are tried in list order and the first whose reply starts with "KEEProg" is
            // selected; a port that throws, such as one already in use, is skipped silently.
            for(int ind = 0; ind < cbPorts.Items.Count; ind++) {
                try {
                    proto = new Protocol(cbPorts.Items[ind].ToString(), 1);
                    result = proto.IsConnected();
                    if(!string.IsNullOrEmpty(result) && result.StartsWith("KEEProg")) {
                        cbPorts.SelectedIndex = ind;
                        break;
                    }
                }
                catch(Exception) {
                }
            }

        }

        private void DisableBtns() {
            btnLoad.Enabled = false;
            btnSave.Enabled = false;
            btnView.Enabled = false;
            btnReadBIN.Enabled = false;
            btnWriteBIN.Enabled = false;
            btnVerify.Enabled = false;
            btnAbort.Enabled = false;
            System.Threading.Thread.Sleep(10);
        }

        /// <summary>
        /// Only Load and Read are re-enabled here; callers enable Save, View, Write and Verify
        /// themselves once there is buffer data.
        /// </summary>
        private void EnableBtns() {
            btnLoad.Enabled = true;
            if (cbPorts.SelectedIndex != -1) {
                btnReadBIN.Enabled = true;
            }
            else {
                btnReadBIN.Enabled = false;
            }
        }

        private void EnableCB() {
            cbPorts.Enabled = true;
            cbDevices.Enabled = true;
            cbDevSpec.Enabled = true;
        }

        private void DisableCB() {
            cbPorts.Enabled = false;
            cbDevices.Enabled = false;
            cbDevSpec.Enabled = false;
        }



        #region UI

        private void btnAbout_Click(object sender, EventArgs e) {
            string device = string.Empty;

            // With no port selected the About dialog opens with an empty device string instead of
            // querying hardware.
            if (cbPorts.SelectedIndex != -1) {
                Protocol proto = new Protocol(cbPorts.Items[cbPorts.SelectedIndex].ToString(), 1);
                device = proto.IsConnected();
            }

            AboutForm frm = new AboutForm();
            frm.Device = device;
            frm.ShowDialog();
            frm.Dispose();
        }

        #region read
        private void btnReadBIN_Click(object sender, EventArgs e) {
            DisableBtns();
            DisableCB();
            btnAbort.Enabled = true;

            try {
                // Throws if no port is selected, since SelectedItem is then null; the catch below
                // reports it and the buttons are still restored.
                device proto = new device(cbPorts.SelectedItem.ToString(), DEVTYPE, DEVSIZE);
                devInstance = proto;
                byte[] data;
                if (!proto.Read(out data, progressBar1)) {
                    MessageBox.Show(proto.ErrorText, "Error!");
                }
                else {
                    // The buffer is replaced only on success; a failed or aborted read leaves the
                    // previous contents in place.
                    buffer.Data = data;
                    MessageBox.Show("Read completed successfully");
                }
                GC.Collect();

                devInstance = null;
            }
            catch(Exception er) {
                MessageBox.Show(er.Message, "Error!");
            }

            // Save, Verify, View and Write are enabled even after a failed read, so they act on
            // whatever the buffer held before.
            EnableCB();
            EnableBtns();
            btnSave.Enabled = true;
            btnVerify.Enabled = true;
            btnView.Enabled = true;
            btnWriteBIN.Enabled = true;
            btnAbort.Enabled = false;
        }
        #endregion

        #region write
        private void btnWriteBIN_Click(object sender, EventArgs e) {
            // A file opened earlier overrides the buffer, so data just read from a device is
            // replaced by the file contents before writing.
            if (!string.IsNullOrEmpty(FILENAME)) {
                buffer.LoadFile(FILENAME);
            }

            DisableBtns();
            DisableCB();
            btnAbort.Enabled = true;

            // A buffer whose Length already equals DEVSIZE skips both calls; otherwise EnlargeTo
            // or CopyFrom is called with DEVSIZE as the target.
            if (buffer.Length < DEVSIZE) {
                buffer.EnlargeTo(DEVSIZE);
            }

            if (buffer.Length > DEVSIZE) {
                buffer.CopyFrom(buffer, 0, DEVSIZE);
            }

            // Repaints the disabled buttons before the blocking write begins.
            this.Refresh();

            try {
                device proto = new device(cbPorts.SelectedItem.ToString(), DEVTYPE, DEVSIZE);
                devInstance = proto;
                if (!proto.Write(buffer.Data, progressBar1)) {
                    MessageBox.Show(proto.ErrorText, "Error!");
                }
                else {
                    MessageBox.Show("Write completed successfully");
                }

                devInstance = null;
            }
            catch(Exception er) {
                MessageBox.Show(er.Message, "Error!");
            }

            EnableCB();
            EnableBtns();
            btnAbort.Enabled = false;


            btnSave.Enabled = true;
            btnVerify.Enabled = true;
            btnView.Enabled = true;
            btnWriteBIN.Enabled = true;
        }
        #endregion




        #endregion



        #region Menu

        private void LoadMenu() {
            // Resolved against the current working directory, not the application folder, unlike
            // the settings file.
            if (!File.Exists("I2C.txt")) {
                return;
            }

            cbDevices.Items.Clear();
            StreamReader file = new StreamReader("I2C.txt");
            string text = file.ReadToEnd();
            file.Close();
            file.Dispose();

            text = text.Trim();
            // Each line needs at least five backtick-separated fields; for example A`B`C`3`256
            // adds B to cbDevices, and choosing B then C later gives DEVTYPE 3 and DEVSIZE 256.
            // Field 0 is never read.
            devlist = text.Split('\n');
            string[] vs;
            string dev, spec, type, size;
            foreach (string line in devlist) {
                vs = line.Split('`');
                dev = vs[1];
                spec = vs[2];
                type = vs[3];
                size = vs[4];
                // Several lines may share a device type, so it is added only once.
                if (cbDevices.Items.IndexOf(dev) == -1) {
                    cbDevices.Items.Add(dev);
                }
            }
        }

        private void cbDevices_SelectedIndexChanged(object sender, EventArgs e) {
            if (cbDevices.SelectedIndex != -1) {
                cbDevSpec.Items.Clear();
                string[] vs;
                string dev, spec, type, size;
                foreach (string line in devlist) {
                    vs = line.Split('`');
                    dev = vs[1];
                    if (cbDevices.SelectedItem.ToString() == dev) {
                        spec = vs[2];
                        type = vs[3];
                        size = vs[4];
                        if (cbDevSpec.Items.IndexOf(spec) == -1) {
                            cbDevSpec.Items.Add(spec);
                        }
                    }
                    // Clearing the name selection leaves DEVTYPE and DEVSIZE at their earlier
                    // values until a name is chosen again.
                    cbDevSpec.SelectedIndex = -1;
                    cbDevSpec.Text = "";
                }
                // Forces a fresh name choice before any device action;
                // cbDevSpec_SelectedIndexChanged re-enables the buttons.
                DisableBtns();
            }
        }

        private void cbDevSpec_SelectedIndexChanged(object sender, EventArgs e) {
            if (cbDevSpec.SelectedIndex != -1) {
                string[] vs;
                string dev, spec, type, size;
                foreach (string line in devlist) {
                    vs = line.Split('`');
                    dev = vs[1];
                    spec = vs[2];
                    type = vs[3];
                    size = vs[4];
                    // If several lines match, the last one wins; if none match, DEVTYPE and
                    // DEVSIZE keep their old values.
                    if (dev == cbDevices.SelectedItem.ToString() && spec == cbDevSpec.SelectedItem.ToString()) {
                        // A field that fails to parse sets the value to 0. The size field may end
                        // in a carriage return on CRLF files, and int.TryParse's default style
                        // accepts trailing whitespace.
                        byte.TryParse(type, out DEVTYPE);
                        int.TryParse(size, out DEVSIZE);
                    }
                }

                if (!loading) {
                    SaveDevice();
                }

                EnableBtns();
            }
        }

        /// <summary>
        /// Setting SelectedIndex here fires the combo box handlers, so a DeviceType line must come
        /// before DeviceName: choosing the type is what fills cbDevSpec. SaveDevice writes them in
        /// that order.
        /// </summary>
        private void LoadDevice() {
            if (!File.Exists(SETTINGSFILENAME)) {
                return;
            }

            StreamReader data = new StreamReader(SETTINGSFILENAME);
            while (!data.EndOfStream) {
                string str = data.ReadLine();
                str = str.Trim();
                if (string.IsNullOrEmpty(str)) {
                    continue;
                }
                // Lines starting with ';' are comments; keys other than the two below are ignored.
                if (str[0] == ';') {
                    continue;
                }

                if (str.Contains("=")) {
                    // Only the text between the first and second '=' is used as the value.
                    string[] vs = str.Split('=');
                    switch (vs[0]) {
                        case "DeviceType":
                            if (cbDevices.Items.IndexOf(vs[1]) > -1) {
                                cbDevices.SelectedIndex = cbDevices.Items.IndexOf(vs[1]);
                            }
                            break;
                        case "DeviceName":
                            if (cbDevSpec.Items.IndexOf(vs[1]) > -1) {
                                cbDevSpec.SelectedIndex = cbDevSpec.Items.IndexOf(vs[1]);
                            }
                            break;
                    }
                }
            }

            data.Close();
            data.Dispose();
        }

        private void SaveDevice() {
            // Overwrites the whole file with just the two keys, so any comments or other lines in
            // it are lost.
            StreamWriter data = new StreamWriter(SETTINGSFILENAME, false);
            data.WriteLine("DeviceType=" + cbDevices.SelectedItem.ToString());
            data.WriteLine("DeviceName=" + cbDevSpec.SelectedItem.ToString());
            data.Close();
            data.Dispose();
        }

        #endregion



        private void Form1_DoubleClick(object sender, EventArgs e) {
        }

        private void tbFileName_TextChanged(object sender, EventArgs e) {
            toolTip1.ToolTipTitle = tbFileName.Text;
        }

        private void btnLoad_Click(object sender, EventArgs e) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = "*.bin";
            dialog.Filter = "BIN Files|*.bin|Intel HEX Files|*.hex|Motorola S19 Files|*.s19";
            dialog.Title = "Select file name";
            if (dialog.ShowDialog() == DialogResult.OK) {
                // Keeps the previous file name so it can be restored if the new file fails to load
                // or the user declines an oversized file.
                string fname = FILENAME;
                FILENAME = dialog.FileName;
                if (!buffer.LoadFile(FILENAME)) {
                    MessageBox.Show("Cannot open file " + FILENAME + "!", "Error!");
                    FILENAME = fname;
                    // With no earlier file to fall back to, the handler stops here and leaves the
                    // button states unchanged.
                    if (fname == string.Empty) {
                        return;
                    }
                    buffer.LoadFile(fname);
                }
                if (buffer.Length > DEVSIZE) {
                    // Answering No reloads the earlier file; with none, the oversized data stays
                    // in the buffer and is then handled by the size check below.
                    if (MessageBox.Show("Data in file is bigger than selected device memory!\n Countinue anyway?", "Quastion", MessageBoxButtons.YesNo) != DialogResult.Yes) {
                        FILENAME = fname;
                        if (fname != string.Empty) {
                            buffer.LoadFile(fname);
                        }
                    }
                    else {
                        buffer.CopyFrom(buffer, 0, DEVSIZE);
                    }
                }
                // Smaller files are extended to DEVSIZE, so View and Verify work on the full
                // device size.
                if (buffer.Length < DEVSIZE) {
                    buffer.EnlargeTo(DEVSIZE);
                }
                tbFileName.Text = FILENAME;
                if (FILENAME != string.Empty) {
                    btnSave.Enabled = true;
                    btnView.Enabled = true;
                    // Write and Verify need a port; Save and View need only the loaded file.
                    if (cbPorts.SelectedIndex != -1) {
                        btnWriteBIN.Enabled = true;
                        btnVerify.Enabled = true;
                    }
                    else {
                        btnWriteBIN.Enabled = false;
                        btnVerify.Enabled = false;
                    }
                }
            }
        }

        private void btnView_Click(object sender, EventArgs e) {
            if (buffer == null || buffer.Length == 0) {
                MessageBox.Show("First open file or read device memory!");
                return;
            }

            ViewForm viewForm = new ViewForm();
            // DEVSIZE is 0 before any device name is parsed; the whole buffer is then shown
            // instead.
            int len = DEVSIZE;
            if (len == 0) {
                len = buffer.Length;
            }
            viewForm.SetTextData(buffer.View(len));
            viewForm.ShowDialog();
            viewForm.Dispose();
        }

        private void btnSave_Click(object sender, EventArgs e) {
            if (buffer == null || buffer.Length == 0) {
                MessageBox.Show("First read device memory!");
                return;
            }

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.DefaultExt = "*.bin";
            dialog.Filter = "BIN Files|*.bin|Intel HEX Files|*.hex|Motorola S19 Files|*.s19";
            dialog.Title = "Select file name";
            // Proposes the last opened file, so saving can overwrite it.
            if (FILENAME != string.Empty) {
                dialog.FileName = FILENAME;
            }
            if (dialog.ShowDialog() == DialogResult.OK) {
                buffer.SaveFile(dialog.FileName);
            }
        }

        private void btnVerify_Click(object sender, EventArgs e) {
            DisableBtns();
            DisableCB();
            btnAbort.Enabled = true;

            try {
                byte[] tbuf;
                device proto = new device(cbPorts.SelectedItem.ToString(), DEVTYPE, DEVSIZE);
                devInstance = proto;
                if (!proto.Read(out tbuf, progressBar1)) {
                    MessageBox.Show(proto.ErrorText, "Error!");
                }
                else {
                    // Compares the buffer with a fresh device read of DEVSIZE bytes; the buffer
                    // itself is not changed.
                    if (buffer.Compare(tbuf)) {
                        MessageBox.Show("Verify completed successfully");
                    }
                    else {
                        MessageBox.Show("Buffer and device are DIFERENT!");
                    }
                }
                proto = null;
                devInstance = null;
            }
            catch(Exception er) {
                // Shows the full exception text, including the stack trace, unlike Read and Write,
                // which show only the message.
                MessageBox.Show(er.ToString(), "Error!");
            }

            EnableCB();
            EnableBtns();
            btnAbort.Enabled = false;

            btnSave.Enabled = true;
            btnVerify.Enabled = true;
            btnView.Enabled = true;
            btnWriteBIN.Enabled = true;
        }

        private void btnAbort_Click(object sender, EventArgs e) {
            // Outside a running operation devInstance is null and the click does nothing.
            if (devInstance != null) {
                devInstance.Abort();
            }
        }

        private void cbPorts_SelectedIndexChanged(object sender, EventArgs e) {
            // Only enables Read; clearing the selection does not disable it.
            if (cbPorts.SelectedIndex > -1) {
                btnReadBIN.Enabled = true;
            }
        }
    }

    class version {
        /// <summary>
        /// Appended to the window title at the end of Form1_Load.
        /// </summary>
        public static string Version() {
            return "0.3c";
        }
    }
}
