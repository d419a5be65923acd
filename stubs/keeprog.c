/* Stand-in for the KEEProg programmer (a device), for running KEEProg without one.
 * It holds one 64 KB EEPROM in its socket, filled with 0xFF at start and kept while it runs.
 * It reads commands on standard input and answers on standard output; stubs/start puts it
 * on the pseudo-terminal /dev/ttyUSB9 with socat. The commands:
 *   '?'                                -> "KEEProg 1.0\n"
 *   'R' type addrHi addrLo count       -> count data bytes, then 'K'; or 'E' alone
 *   'W' type addrHi addrLo count data  -> 'K' once the data is written; or 'E'
 * type 1 has one word-address byte (up to 2 KB), type 2 two (up to 64 KB); count is 1 to 16. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

static unsigned char rom[65536];

static int get(void) {
    unsigned char c;
    return read(0, &c, 1) == 1 ? c : EOF;
}

int main(void) {
    unsigned char buf[257];
    int cmd;
    memset(rom, 0xFF, sizeof rom);
    while ((cmd = get()) != EOF) {
        if (cmd == '?') {
            write(1, "KEEProg 1.0\n", 12);
            continue;
        }
        if (cmd != 'R' && cmd != 'W')
            continue;
        int type = get(), hi = get(), lo = get(), count = get();
        if (type == EOF || hi == EOF || lo == EOF || count == EOF)
            return 0;
        for (int i = 0; cmd == 'W' && i < count; i++) {
            int c = get();
            if (c == EOF)
                return 0;
            buf[i] = c;
        }
        long addr = hi << 8 | lo, reach = type == 1 ? 2048 : type == 2 ? 65536 : 0;
        if (count < 1 || count > 16 || addr + count > reach) {
            write(1, "E", 1);
        } else if (cmd == 'W') {
            memcpy(rom + addr, buf, count);
            usleep(5000); /* the chip's write time */
            write(1, "K", 1);
        } else {
            memcpy(buf, rom + addr, count);
            buf[count] = 'K';
            write(1, buf, count + 1);
        }
    }
    return 0;
}
