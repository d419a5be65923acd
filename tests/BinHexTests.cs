using System.IO;
using System.Linq;
using EEPROMPROG;
using Xunit;

public class BinHexTests {
    [Theory]
    [InlineData(".bin", 32768)]
    [InlineData(".hex", 0x18000)]
    [InlineData(".s19", 32768)]
    [InlineData("", 32768)]
    [InlineData(".hex", 16)]
    public void A_buffer_saved_opens_again_to_the_same_bytes(string extension, int length) {
        BinHex saved = new BinHex();
        // Adding i / 256 keeps blocks of 256 from repeating: byte 256 is 1, byte 0 is 0, so a
        // shifted block fails.
        saved.Data = Enumerable.Range(0, length).Select(i => (byte)(i * 7 + i / 256)).ToArray();
        string name = Path.Combine(Path.GetTempPath(), "keeprog-" + length + extension);

        Assert.True(saved.SaveFile(name));
        BinHex opened = new BinHex();
        // Another program reads the file meanwhile, so it can't be opened for writing,
        // as with a read-only file (which root, who runs the tests, may still write).
        using (File.OpenRead(name)) {
            Assert.True(opened.LoadFile(name));
        }
        Assert.Equal(saved.Data, opened.Data);
    }
}
