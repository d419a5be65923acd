/*
 * About box that shows the program version and, through the Device property, whatever text the
 * caller puts in the device label.
 */
using System;
using System.Windows.Forms;

namespace EEPROMPROG {
    public partial class AboutForm : Form {
        private Label lblVersion;
        private Label lblDevice;
        private Button btnOK;

        /// <summary>
        /// The programmer's answer, empty when no programmer answered
        /// </summary>
        public string Device { get { return lblDevice.Text; } set { lblDevice.Text = value; } }

        public AboutForm() {
            InitializeComponent();
            // InitializeComponent must run first, because it creates the labels written here and
            // by Device.
            lblVersion.Text = "KEEProg version " + version.Version();
        }
    }
}
