/*
 * Drives Form1 as a user would, reaching its private controls and fields by reflection: each test
 * opens the form, picks a chip, clicks buttons and checks the texts, buffer and progress that
 * follow. Click answers the modal dialogs a button opens from a timer that keeps ticking inside
 * their message loop. Test files are written with BinHex. Parallel runs are off because the tests
 * share one programmer port, and a chip chosen in one form comes back at the next start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EEPROMPROG;
using Xunit;

// The tests share the stand-in programmer on /dev/ttyUSB9: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WindowTests {
    const BindingFlags Inside = BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// Private nested type that hosts file dialogs; Click uses it to tell a file dialog from a
    /// message box and to reach the FileDialog behind it.
    /// </summary>
    static readonly Type FileDialogForm = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic);

    static T Get<T>(Form1 form, string name) {
        return (T)typeof(Form1).GetField(name, Inside).GetValue(form);
    }

    static Form1 Start() {
        Form1 form = new Form1();
        form.Show();
        return form;
    }

    /// <summary>
    /// The family goes first, because the chip can only be selected once cbDevSpec lists it, as it
    /// does after a family is chosen.
    /// </summary>
    static Form1 Choose(string type, string name) {
        Form1 form = Start();
        Get<ComboBox>(form, "cbDevices").SelectedItem = type;
        Get<ComboBox>(form, "cbDevSpec").SelectedItem = name;
        return form;
    }

    /// <summary>
    /// Bytes count up from first and wrap through the byte cast, e.g. first 7 and length 100 give 7
    /// to 106; first and length go into the name so different contents get different files.
    /// </summary>
    static string File(string extension, int length, byte first) {
        BinHex file = new BinHex();
        file.Data = Enumerable.Range(first, length).Select(i => (byte)i).ToArray();
        string name = Path.Combine(Path.GetTempPath(), "keeprog-" + first + "-" + length + extension);
        Assert.True(file.SaveFile(name));
        return name;
    }

    // Clicks the button and answers each dialog that opens meanwhile: a file dialog with fileName,
    // any other with Yes. Returns what the message boxes say and what the other dialogs show.
    static List<string> Click(Form1 form, string button, string fileName = null) {
        List<string> shown = new List<string>();
        // A modal dialog opened by the click runs its own message loop, so this timer ticks while
        // the dialog waits and can answer it.
        Timer timer = new Timer();
        timer.Interval = 50;
        timer.Tick += delegate {
            // ToList copies the open forms first, since answering a dialog closes it and changes
            // Application.OpenForms.
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) {
                FieldInfo text = dialog.GetType().GetField("msgbox_text", Inside);
                // A file dialog gets fileName typed in and its open or save button pressed, and is
                // left out of the returned texts.
                if (FileDialogForm.IsInstanceOfType(dialog)) {
                    FileDialog files = (FileDialog)FileDialogForm.GetField("owner", Inside).GetValue(dialog);
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Inside).GetValue(files)).Text = fileName;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", Inside).GetValue(files)).PerformClick();
                    continue;
                }
                // A message box keeps its text in a private field; any other dialog, such as
                // About, is described by its controls' texts joined by newlines.
                shown.Add(text != null ? (string)text.GetValue(dialog)
                    : string.Join("\n", dialog.Controls.Cast<Control>().Select(c => c.Text)));
                dialog.DialogResult = DialogResult.Yes;
            }
        };
        timer.Start();
        Get<Button>(form, button).PerformClick();
        timer.Dispose();
        return shown;
    }

    [Fact]
    public void Start_lists_the_ports_and_selects_the_programmer() {
        Form1 form = Start();
        Assert.Equal("KEEProg version 0.3c", form.Text);
        Assert.Equal("/dev/ttyUSB9", Get<ComboBox>(form, "cbPorts").SelectedItem);
        form.Close();
    }

    [Fact]
    public void Chosen_device_is_listed_enables_open_and_comes_back_at_the_next_start() {
        Form1 form = Choose("24C32-24C256", "24C64");
        Assert.Equal(2, Get<ComboBox>(form, "cbDevices").Items.Count);
        Assert.Equal(new[] { "24C32", "24C64", "24C128", "24C256" }, Get<ComboBox>(form, "cbDevSpec").Items.Cast<string>());
        Assert.True(Get<Button>(form, "btnLoad").Enabled);
        form.Close();

        form = Start();
        Assert.Equal("24C64", Get<ComboBox>(form, "cbDevSpec").SelectedItem);
        // 24C64 holds 8192 bytes, so the restored chip also sets the size the form works with.
        Assert.Equal(8192, Get<int>(form, "DEVSIZE"));
        form.Close();
    }

    [Fact]
    public void Open_fits_the_file_to_the_chip_and_asks_before_cutting() {
        Form1 form = Choose("24C01-24C16", "24C02");
        BinHex buffer = Get<BinHex>(form, "buffer");
        string notHex = Path.Combine(Path.GetTempPath(), "keeprog-text.hex");
        System.IO.File.WriteAllText(notHex, "not a HEX file");

        Assert.Equal(new[] { "Cannot open file " + notHex + "!" }, Click(form, "btnLoad", notHex));
        // A 100-byte file in a 256-byte 24C02 is padded to the chip size with 0xFF: bytes 7 to 106
        // fill addresses 0 to 99, so address 99 holds 106.
        Assert.Empty(Click(form, "btnLoad", File(".bin", 100, 7)));
        Assert.Equal(256, buffer.Length);
        Assert.Equal(new byte[] { 7, 106, 0xFF }, new[] { buffer.Data[0], buffer.Data[99], buffer.Data[100] });

        // The 512-byte file is asked about, and the Yes that Click gives keeps the first 256
        // bytes: 1 to 255, then 256 wrapped to 0.
        List<string> asked = Click(form, "btnLoad", File(".s19", 512, 1));
        Assert.StartsWith("Data in file is bigger than selected device memory!", Assert.Single(asked));
        Assert.Equal(Enumerable.Range(1, 256).Select(i => (byte)i), buffer.Data);
        form.Close();
    }

    [Fact]
    public void Save_writes_the_buffer_in_the_chosen_format() {
        Form1 form = Choose("24C01-24C16", "24C02");
        Click(form, "btnLoad", File(".bin", 256, 3));
        string saved = Path.Combine(Path.GetTempPath(), "keeprog-saved.hex");
        System.IO.File.Delete(saved);

        Click(form, "btnSave", saved);

        BinHex file = new BinHex();
        Assert.True(file.LoadFile(saved));
        Assert.Equal(Get<BinHex>(form, "buffer").Data, file.Data);
        form.Close();
    }

    [Fact]
    public void Write_verify_read_and_view_go_through_the_programmer() {
        Form1 form = Choose("24C01-24C16", "24C02");
        Click(form, "btnLoad", File(".hex", 256, 0x41));

        Assert.Equal(new[] { "Write completed successfully" }, Click(form, "btnWriteBIN"));
        Assert.Equal(new[] { "Verify completed successfully" }, Click(form, "btnVerify"));
        // Loading other bytes first shows that Read replaces the buffer with the chip's 0x41
        // pattern, which View then dumps in hex and as characters.
        Click(form, "btnLoad", File(".bin", 256, 0x20));
        Assert.Equal(new[] { "Read completed successfully" }, Click(form, "btnReadBIN"));
        Assert.StartsWith("00000000: 41 42 43 44 45 46 47 48 - 49 4A 4B 4C 4D 4E 4F 50 ABCDEFGHIJKLMNOP\r\n",
            Assert.Single(Click(form, "btnView")));

        Click(form, "btnLoad", File(".bin", 256, 0x20));
        Assert.Equal(new[] { "Buffer and device are DIFERENT!" }, Click(form, "btnVerify"));
        form.Close();
    }

    [Fact]
    public void Abort_stops_a_write() {
        Form1 form = Choose("24C32-24C256", "24C256");
        Click(form, "btnLoad", File(".bin", 32768, 0));
        // Fires during the write that Click starts below and stops itself, so Abort is pressed
        // once; the progress bar must then be short of full.
        Timer abort = new Timer();
        abort.Interval = 300;
        abort.Tick += delegate {
            abort.Stop();
            Get<Button>(form, "btnAbort").PerformClick();
        };
        abort.Start();

        Assert.StartsWith("Aborted by user", Assert.Single(Click(form, "btnWriteBIN")));
        Assert.True(Get<ProgressBar>(form, "progressBar1").Value < 32768);
        form.Close();
    }

    [Fact]
    public void Read_from_a_vanished_port_says_why_and_view_then_asks_for_data() {
        Form1 form = Choose("24C01-24C16", "24C02");
        ComboBox ports = Get<ComboBox>(form, "cbPorts");
        ports.SelectedIndex = ports.Items.Add("/dev/ttyUSB8");

        // Only a non-empty message is required; the failed read leaves no data for View.
        Assert.NotEmpty(Assert.Single(Click(form, "btnReadBIN")));
        Assert.Equal(new[] { "First open file or read device memory!" }, Click(form, "btnView"));
        form.Close();
    }

    [Fact]
    public void About_shows_the_version_and_the_programmer() {
        Form1 form = Start();
        // About is not a message box, so Click returns its label texts, which hold both the
        // program's and the programmer's versions.
        string about = Assert.Single(Click(form, "btnAbout"));
        Assert.Contains("KEEProg version 0.3c", about);
        Assert.Contains("KEEProg 1.0", about);
        form.Close();
    }
}
