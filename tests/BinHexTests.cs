using System.IO;
using System.Linq;
using EEPROMPROG;
using Xunit;

public class BinHexTests {
    [Theory]
    [InlineData(".bin")]
    [InlineData(".hex")]
    [InlineData(".s19")]
    public void A_24C256_buffer_saved_opens_again_to_the_same_bytes(string extension) {
        BinHex saved = new BinHex();
        saved.Data = Enumerable.Range(0, 32768).Select(i => (byte)(i * 7 + i / 256)).ToArray();
        string name = Path.Combine(Path.GetTempPath(), "keeprog-24C256" + extension);

        Assert.True(saved.SaveFile(name));
        BinHex opened = new BinHex();
        Assert.True(opened.LoadFile(name));
        Assert.Equal(saved.Data, opened.Data);
    }
}
