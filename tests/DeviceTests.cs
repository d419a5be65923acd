/*
 * Runs device and Protocol over a serial port: a full 32768-byte write and read must give back the
 * same bytes and fill the progress bar, and each failed call must return false and explain itself
 * in ErrorText.
 */
using System.Linq;
using System.Windows.Forms;
using EEPROMPROG;
using Xunit;

// Through device and Protocol against the stand-in programmer on /dev/ttyUSB9.
public class DeviceTests {
    const string Port = "/dev/ttyUSB9";

    [Fact]
    public void A_24C256_written_reads_back_the_same() {
        // Adding i/16 keeps the pattern from repeating every 256 addresses, e.g. i=0 gives 0 but
        // i=256 gives 272, stored as 16.
        byte[] data = Enumerable.Range(0, 32768).Select(i => (byte)(i / 16 + i)).ToArray();
        ProgressBar progress = new ProgressBar();

        Assert.True(new device(Port, 2, 32768).Write(data, progress));
        Assert.Equal(32768, progress.Value);
        byte[] read;
        Assert.True(new device(Port, 2, 32768).Read(out read, progress));
        Assert.Equal(data, read);
    }

    [Fact]
    public void Failures_say_why() {
        byte[] data;
        device beyond = new device(Port, 1, 4096);
        Assert.False(beyond.Read(out data, new ProgressBar()));
        Assert.Equal("The chip refused the block at address 0x0800", beyond.ErrorText);

        // /dev/ptmx opens a new pseudo-terminal that nothing answers on
        device silent = new device("/dev/ptmx", 1, 256);
        Assert.False(silent.Read(out data, new ProgressBar()));
        Assert.Equal("The programmer on /dev/ptmx does not answer", silent.ErrorText);

        Assert.Equal(string.Empty, new Protocol("/dev/ttyUSB8", 1).IsConnected());
    }
}
