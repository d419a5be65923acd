using System;
using System.Windows.Forms;

namespace EEPROMPROG {
    public partial class ViewForm : Form {
        private TextBox tbView;

        public ViewForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Show the buffer's dump, one line per row
        /// </summary>
        /// <param name="text">lines ended by '\n'</param>
        public void SetTextData(string text) {
            tbView.Text = text.Replace("\n", "\r\n");
        }
    }
}
