/*
 * Keeps a chip image as a byte array and converts it to and from Intel HEX, Motorola S-record
 * (.s19) and raw binary files, picking the format from the file extension in LoadFile and
 * SaveFile. Both text loaders make two passes: the first finds the highest end address to size the
 * buffer, which is then filled with 0xFF, and the second copies data records to their absolute
 * addresses, so gaps stay 0xFF. The savers walk the buffer from address 0 in 16-byte records with
 * computed checksums. Other public methods fill, enlarge, crop, compare and hex-dump the same
 * buffer, and the S-record routines append errors to Message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace EEPROMPROG
{
    /// <summary>
    /// Class helper for loading and saving HEX file
    /// DATA in this class is stored with an index of end adress - begin adress -1
    /// </summary>
    class BinHex
    {
        private string message = string.Empty;
        private byte[] data = null;
        /// <summary>
        /// The setter stores a clone, so later changes to the caller's array don't reach this
        /// buffer, while the getter hands out the live array itself; assigning null throws because
        /// Clone is called on it.
        /// </summary>
        public byte[] Data { get { return data; } set { data = value.Clone() as byte[]; } }
        /// <summary>
        /// Reports 0 while no buffer has been loaded or assigned, so callers can test for an empty
        /// image without a null check.
        /// </summary>
        public int Length { get { if (data != null) return data.Length; else return 0; } }
        /// <summary>
        /// Text is only appended by the S-record routines (an exception in LoadS19 replaces it),
        /// and nothing here clears it between loads.
        /// </summary>
        public string Message { get { return message; } }

        /// <summary>
        /// Read data count from the line
        /// </summary>
        /// <param name="line">HEX line</param>
        /// <returns>number of bytes in line</returns>
        private byte GetDataLen(string line)
        {
            // Lines reach these readers with the leading colon already removed, so the byte count
            // is the first two hex digits; for "10010000..." it is 0x10, 16 bytes.
            return byte.Parse(line.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// Read adress from HEX line
        /// </summary>
        /// <param name="line">HEX line</param>
        /// <returns>data begin address</returns>
        private int GetAdr(string line)
        {
            // Hex digits 2 to 5 are the 16-bit load offset, e.g. "0100" gives 256; LoadHex adds
            // the current base address to make it absolute.
            return int.Parse(line.Substring(2, 4), System.Globalization.NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// Read the base address that an extended segment (02) or linear (04) address record sets
        /// </summary>
        /// <param name="line">HEX line</param>
        /// <param name="current">base address before this line</param>
        /// <returns>base address for the data records that follow</returns>
        private int GetBaseAdr(string line, int current)
        {
            // Both record types keep their value in the four hex digits of the data field, which
            // starts at character 8.
            switch (GetRType(line))
            {
                // Type 02 holds a segment, shifted left 4: "1000" becomes base 0x10000.
                case 2: return int.Parse(line.Substring(8, 4), System.Globalization.NumberStyles.AllowHexSpecifier) << 4;
                // Type 04 holds the upper 16 address bits: "0001" also becomes base 0x10000.
                case 4: return int.Parse(line.Substring(8, 4), System.Globalization.NumberStyles.AllowHexSpecifier) << 16;
            }
            // Any other record leaves the base unchanged, so it carries forward to the data
            // records that follow.
            return current;
        }

        /// <summary>
        /// Read the record type
        /// </summary>
        /// <param name="line">HEX line</param>
        /// <returns>record type</returns>
        private byte GetRType(string line)
        {
            // Hex digits 6 and 7 hold the record type: 00 data, 01 end of file, 02 and 04 address
            // records.
            return byte.Parse(line.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// Read CRC from HEX line
        /// </summary>
        /// <param name="line">HEX line</param>
        /// <returns>CRC value</returns>
        private byte GetCRC(string line)
        {
            // The checksum is taken from the last two hex digits, whatever the count field says.
            return byte.Parse(line.Substring(line.Length-2), System.Globalization.NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// Read data array from HEX line
        /// </summary>
        /// <param name="line">HEX line</param>
        /// <returns>byte array</returns>
        private byte[] GetData(string line)
        {
            // Without its colon a record is 10 characters plus two per data byte (count 2, offset
            // 4, type 2, checksum 2), so a line of 10 characters or fewer has no data and yields
            // null.
            if (line.Length > 10)
            {
                // calculate length of array
                byte[] buf = new byte[(line.Length / 2) - 5];
                // The array size comes from the line length rather than the count field: a
                // 42-character line gives 42/2 - 5 = 16 bytes, read from character 8 and stopping
                // before the checksum.
                for (int i = 0; i < buf.Length; i++)
                {
                    buf[i] = byte.Parse(line.Substring(8 + (i * 2), 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                }
                return buf;
            }
            return null;
        }

        /// <summary>
        /// Check CRC of HEX line
        /// </summary>
        /// <param name="line">HEX line</param>
        /// <returns>TRUE if crc is ok</returns>
        private bool IsCRCOK(string line)
        {
            // Byte arithmetic wraps, so sum is the total of count, both offset bytes, type and
            // data, modulo 256.
            byte sum = 0;
            sum += this.GetDataLen(line);
            int adr = this.GetAdr(line);
            sum += (byte)(adr / 256);
            sum += (byte)(adr & 0xFF);
            sum += this.GetRType(line);
            byte[] buf = this.GetData(line);
            if (buf != null)
            {
                foreach (byte b in buf)
                {
                    sum += b;
                }
            }
            // The checksum is the two's complement of that sum; for the end record "00000001FF"
            // the sum is 1 and 0x100 - 1 = 0xFF matches. A sum of 0 gives 0x100, which the cast
            // turns into 0.
            sum = (byte)(0x100 - sum);
            return sum == this.GetCRC(line);
        }

        /// <summary>
        /// Read data from HEX file
        /// </summary>
        /// <param name="filename">file name to read data</param>
        /// <returns>TRUE if file load is success</returns>
        private bool LoadHex(string filename)
        {
            bool result = true;
            StreamReader sr;
            string file;
            try
            {
                // The whole file is read at once; line breaks are then stripped so records are
                // separated by their colons alone, and uppercasing leaves the hex values
                // unchanged.
                sr = new StreamReader(filename);
                file = sr.ReadToEnd();
                sr.Close();
                file = file.Replace("\n", "");
                file = file.Replace("\r", "");
                file = file.Trim();
                file = file.ToUpper();
                // An empty file makes this index throw, which the catch turns into false; a file
                // not starting with a colon is rejected directly.
                if (file[0] != ':')
                    return false;
                file = file.Substring(1);
                // After dropping the first colon, splitting on ':' gives one string per record
                // with no colon, the form the Get helpers expect.
                string[] lines = file.Split(':');
                Int32 maxSegment = 0;
                byte maxSegmentLen = 0;
                int baseAdr = 0;
                // This pass stops before the final record and looks for the record with the
                // highest absolute start; the buffer must reach that start plus its byte count.
                // Because of "<=", a later record at the same start replaces the remembered
                // length.
                for (int l = 0; l < lines.Length - 1; l++)
                {
                    // finding max segment and its len
                    baseAdr = GetBaseAdr(lines[l], baseAdr);
                    // Address records are handled in file order, so each offset is made absolute
                    // with the most recent 02 or 04 value.
                    Int32 adress = baseAdr + GetAdr(lines[l]);
                    byte dLen = GetDataLen(lines[l]);
                    if (maxSegment <= adress)
                    {
                        maxSegment = adress;
                        maxSegmentLen = dLen;
                    }
                }
                // Example: if the highest record starts at 0x1FF0 with 16 bytes, the buffer is
                // 0x2000 bytes. this.data is replaced here, before any record is copied, so a
                // later failure leaves a partly filled buffer.
                int dataLength = maxSegment + maxSegmentLen;
                this.data = new byte[dataLength];
                // data filling by 0xFF
                for (int i = 0; i < data.Length; i++)
                {
                    // Every address that no data record covers keeps this 0xFF.
                    data[i] = 0xFF;
                }
                // The base is reset so the second pass tracks 02 and 04 records from the start
                // exactly as the first pass did.
                baseAdr = 0;
                for (int l = 0; l < lines.Length; l++)
                {
                    // finding data records with good crc
                    byte type = GetRType(lines[l]);
                    baseAdr = GetBaseAdr(lines[l], baseAdr);
                    // Data records whose checksum fails are skipped without any error, leaving
                    // 0xFF at their addresses; a record reaching past the buffer makes CopyTo
                    // throw, ending the load with false.
                    if ((type == 0)&&(IsCRCOK(lines[l])))
                    {
                        Int32 adress = baseAdr + GetAdr(lines[l]);
                        byte[] buf = GetData(lines[l]);
                        buf.CopyTo(data, adress);
                    }
                    // The overall result depends only on the last record: it must be a type 01 end
                    // record with a valid checksum, otherwise false is returned even though data
                    // was copied.
                    if (l + 1 == lines.Length)
                    {
                        // last line check
                        if ((type == 1) && (IsCRCOK(lines[l])))
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
            }
            catch
            {
                // Any parse, file or copy exception lands here; no text is put in Message for HEX
                // files.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Store data to the HEX file
        /// </summary>
        /// <param name="filename">file name to save</param>
        /// <returns>TRUE if save is OK</returns>
        private bool SaveHex(string filename)
        {
            bool result = true;
            try
            {
                // The existing file is overwritten, since append is false.
                StreamWriter sw = new StreamWriter(filename, false);
                Int32 adress = 0;
                // Records cover the whole buffer starting at 0; a null buffer throws inside the
                // try and yields false.
                while(adress < data.Length)
                {
                    // Because every record is 16 bytes from 0, address lands exactly on each 64 KB
                    // boundary, where an 04 record with the upper 16 bits is written before the
                    // data; none is written below 0x10000.
                    if ((adress > 0) && ((adress & 0xFFFF) == 0))
                    {
                        // extended linear address record for the next 64 KB
                        byte eCrc = (byte)(0x100 - (6 + (adress >> 24) + ((adress >> 16) & 0xFF)));
                        // Its checksum adds 02+00+00+04 = 6 to the two upper address bytes: at
                        // 0x10000 that is 6+0+1 = 7, so the record reads ":020000040001F9".
                        sw.Write(":02000004" + (adress >> 16).ToString("X4") + eCrc.ToString("X2") + "\r\n");
                    }
                    string line = ":";
                    // add data count
                    byte dCount = 0x10;
                    // Only the final record can be shorter: 40 bytes give records of 16, 16 and 8.
                    if(adress + dCount > data.Length)
                        dCount = (byte)(data.Length - adress);
                    line += dCount.ToString("X2");
                    // add offset
                    line += (adress & 0xFFFF).ToString("X4");
                    // set record type
                    line += "00";
                    //calculate CRC
                    byte crc = (byte)(dCount + (adress / 256) + (adress & 0xFF));
                    // The offset field holds only the low 16 bits; the checksum seed uses
                    // adress/256, but after the byte cast only bits 8 to 15 count, so it agrees
                    // with that offset. Type 00 adds nothing.
                    for (int i = 0; i < dCount; i++)
                    {
                        crc += data[adress + i];
                        line += data[adress + i].ToString("X2");
                    }
                    // Two's complement of the sum, as IsCRCOK expects when the file is read back.
                    crc = (byte)(0x100 - crc);
                    line += crc.ToString("X2") + '\r' + '\n';
                    sw.Write(line);
                    adress += dCount;

                }
                // The end-of-file record is written without a trailing line break.
                sw.Write(":00000001FF");
                sw.Close();
            }
            catch
            {
                // Failure to create or write the file, or a null buffer, ends with false and no
                // Message text.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Read data from BIN file
        /// </summary>
        /// <param name="filename">file name to read data</param>
        /// <returns>TRUE if file load is success</returns>
        private bool LoadBin(string filename)
        {
            bool result = true;
            try
            {
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                // The buffer is sized to the file length and the bytes are taken from offset 0
                // with no address translation.
                data = new byte[fs.Length];
                fs.Read(data, 0, data.Length);
                fs.Close();
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Store data to the BIN file
        /// </summary>
        /// <param name="filename">file name to save</param>
        /// <returns>TRUE if save is OK</returns>
        private bool SaveBin(string filename)
        {
            bool result = true;
            try
            {
                // FileMode.Create replaces any existing file, so the file ends up holding exactly
                // Length bytes.
                FileStream fs = new FileStream(filename, FileMode.Create);
                fs.Write(data, 0, data.Length);
                fs.Close();
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Read data from file
        /// </summary>
        /// <param name="filename">file name to read data</param>
        /// <returns>TRUE if file load is success</returns>
        public bool LoadFile(string filename)
        {
            // The extension test is case-insensitive; anything other than .hex or .s19, including
            // no extension, is treated as raw binary.
            string fext = Path.GetExtension(filename);
            fext = fext.ToLower();
            bool result = true;
            switch (fext)
            {
                case ".hex": result = this.LoadHex(filename); break;
                case ".s19": result = this.LoadS19(filename); break;
                default: result = this.LoadBin(filename); break;
            }
            return result;
        }

        /// <summary>
        /// Store data to the file
        /// </summary>
        /// <param name="filename">file name to save</param>
        /// <returns>TRUE if save is OK</returns>
        public bool SaveFile(string filename)
        {
            // Same extension rule as LoadFile, so a file saved here is read back in the same
            // format.
            string fext = Path.GetExtension(filename);
            fext = fext.ToLower();
            bool result = true;
            switch (fext)
            {
                case ".hex": result = this.SaveHex(filename); break;
                case ".s19": result = this.SaveS19(filename); break;
                default: result = this.SaveBin(filename); break;
            }
            return result;
        }


        /// <summary>
        /// Method allow to fill data buffer with one value
        /// </summary>
        /// <param name="value">value to fill</param>
        public void FillBuffer(byte value)
        {
            // Needs a loaded buffer; with none, data.Length throws.
            for (int i = 0; i < data.Length; i++)
                data[i] = value;
        }

        /// <summary>
        /// Method allow to fill data buffer with one value
        /// </summary>
        /// <param name="value">value to fill</param>
        public void FillBuffer(UInt16 value)
        {
            // The value is written high byte first: 0x1234 gives 12 34 12 34 ...
            for (int i = 0; i < data.Length / 2; i++)
            {
                data[i * 2] = (byte)((value >> 8) & 0xFF);
                data[i * 2 + 1] = (byte)(value & 0xFF);
            }
            // For an odd length the last byte gets the high byte only, so 5 bytes of 0x1234 become
            // 12 34 12 34 12.
            if ((data.Length & 0x01) == 0x01)
                data[data.Length - 1] = (byte)((value >> 8) & 0xFF);
        }

        /// <summary>
        /// Enlarge destination buffer in case we need to program bigger chip
        /// </summary>
        /// <param name="size">new size</param>
        public void EnlargeTo(int size)
        {
            // The size must be at least the current Length, otherwise CopyTo throws; the old
            // contents stay at the start and the new tail reads 0xFF. Example: 2048 bytes enlarged
            // to 4096 leave bytes 2048 to 4095 at 0xFF.
            byte[] newData = new byte[size];
            for (int i = 0; i < size; i++)
            {
                newData[i] = 0xFF;
            }
            this.data.CopyTo(newData, 0);
            this.data = newData;
            // A full collection is forced right after the old array is dropped.
            System.GC.Collect();
        }

        /// <summary>
        /// Copy part of smaller buffer into bigger one
        /// </summary>
        /// <param name="source">source buffer</param>
        /// <param name="fromIndex">from</param>
        /// <param name="count">count</param>
        public void CopyFrom(BinHex source, int fromIndex, int count)
        {
            // Returns without change when the source is shorter than count; fromIndex is not
            // checked, so fromIndex + count beyond the source throws IndexOutOfRangeException.
            if (source.Length < count)
                return;
            byte[] buf = new byte[count];
            for (int i = 0; i < count; i++)
                buf[i] = source.Data[fromIndex + i];
            // The buffer is replaced, not filled: after copying 4096 bytes from index 4096 of an
            // 8192-byte source, Length is 4096 and it holds the source's upper half.
            this.data = buf;
            System.GC.Collect();
        }

        /// <summary>
        /// Compare to loaded data
        /// </summary>
        /// <param name="buf">buffer of data to compare</param>
        /// <returns>true if are data same</returns>
        public bool Compare(byte[] buf)
        {
            // Different lengths count as unequal without looking at contents.
            if (this.data.Length != buf.Length)
                return false;
            bool result = true;
            int pos = 0;
            // The loop stops at the first differing byte, so result turns false as soon as one
            // byte differs.
            while ((result) && (pos < buf.Length))
            {
                result = (this.data[pos] == buf[pos]);
                pos++;
            }
            return result;
        }

        /// <summary>
        /// Format loaded data in buffer as string to view
        /// </summary>
        /// <returns>string view</returns>
        public string View()
        {
            StringBuilder sb = new StringBuilder();
            Int32 adress = 0;
            // Each row shows up to 16 bytes: an 8-digit hex address, a colon, the hex bytes with "
            // -" after the eighth, then the same bytes as characters.
            while (adress < data.Length)
            {
                byte dCount = 0x10;
                if (adress + dCount > data.Length)
                    dCount = (byte)(data.Length - adress);
                sb.Append(adress.ToString("X8"));
                sb.Append(":");
                for (int i = 0; i < dCount; i++)
                {
                    sb.Append(' ');
                    sb.Append(data[adress + i].ToString("X2"));
                    if (i == 7)
                        sb.Append(" -");
                }
                // A short last row is padded with three spaces per missing byte so the character
                // column lines up with full rows.
                for (int i = dCount; i < 16; i++)
                {
                    sb.Append("   ");
                }
                sb.Append(" ");
                for (int i = 0; i < dCount; i++)
                {
                    // Control bytes below 32 print as '.', and every other byte is cast straight
                    // to a char.
                    if (data[adress + i] < 32)
                        sb.Append('.');
                    else
                        sb.Append((char)data[adress + i]);
                }
                for (int i = dCount; i < 16; i++)
                {
                    sb.Append(' ');
                }
                sb.Append('\n');
                adress += dCount;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Format loaded data in buffer as string to view
        /// </summary>
        /// <returns>string view</returns>
        public string View(int size)
        {
            StringBuilder sb = new StringBuilder();
            Int32 adress = 0;
            // The row loop stops at size, clamped to Length, but each row's count is limited only
            // by Length, so rows stay whole: size 20 with 64 loaded bytes shows rows at 0 and 16,
            // 32 bytes in all.
            if (size > data.Length)
                size = data.Length;
            while (adress < size)
            {
                byte dCount = 0x10;
                if (adress + dCount > data.Length)
                    dCount = (byte)(data.Length - adress);
                sb.Append(adress.ToString("X8"));
                sb.Append(":");
                for (int i = 0; i < dCount; i++)
                {
                    sb.Append(' ');
                    sb.Append(data[adress + i].ToString("X2"));
                    if (i == 7)
                        sb.Append(" -");
                }
                for (int i = dCount; i < 16; i++)
                {
                    sb.Append("   ");
                }
                sb.Append(" ");
                for (int i = 0; i < dCount; i++)
                {
                    if (data[adress + i] < 32)
                        sb.Append('.');
                    else
                        sb.Append((char)data[adress + i]);
                }
                for (int i = dCount; i < 16; i++)
                {
                    sb.Append(' ');
                }
                sb.Append('\n');
                adress += dCount;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Checks one S-record line: the count field must match the characters that remain, and the
        /// count byte, each following byte but the last, and the last (checksum) byte must add up
        /// to 0xFF. "S9030000FC" passes: 03 + 00 + 00 = 3 and 3 + 0xFC = 0xFF.
        /// </summary>
        private bool SCRCOK(string line)
        {
            // Type and count are cut off so line holds only address, data and checksum, which the
            // count measures in bytes.
            line = line.Substring(2);
            string cBytes = line.Substring(0, 2);
            int btc;
            // If the count isn't hex, TryParse leaves btc at 0 and the length test below fails for
            // any non-empty remainder.
            int.TryParse(cBytes, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out btc);
            line = line.Substring(2);
            // first test count of bytes in line
            if (line.Length != btc << 1)
            {
                this.message += "Count field and Count of bytes are different in line " + line + "\n";
                return false;
            }
            // The sum starts with the count byte and then adds address and data bytes, modulo 256.
            byte checksum = (byte)(btc & 0xFF);
            // calculate checksum
            for (int i = 0; i < btc - 1; i++)
            {
                string temp = line.Substring(i * 2, 2);
                byte val = 0;
                try{
                    val = byte.Parse(temp, System.Globalization.NumberStyles.AllowHexSpecifier);
                    checksum = (byte)(checksum + val);
                }
                catch(Exception ex)
                {
                    this.message += ex.Message + "\nCannot parse byte " + temp + " in line " + line + "\n";
                    return false;
                }
            }
            // final test crc with last byte
            string fByte = line.Substring(line.Length - 2);
            byte crcc = 0;
            try
            {
                crcc = byte.Parse(fByte, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch
            {
                this.message += "Bad CRC byte in line " + line + "\n";
                return false;
            }

            // Added as ints, the total is 0xFF only when the checksum is the ones' complement of
            // the sum; a mismatch returns false without adding to Message.
            return (checksum + crcc) == 0xFF;
  

        }

        /// <summary>
        /// The address starts after the type and count, at character 4; this reads 4 hex digits, as
        /// in S1, S5 and S9 records. On bad digits it notes the line in Message and returns 0.
        /// </summary>
        private int SGetAddress2(string line)
        {
            string cBytes = line.Substring(4, 4);
            int value = 0;
            try
            {
                value = int.Parse(cBytes, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch
            {
                this.message += "Bad address field in line " + line + "\n";
            }
            return value;
        }

        /// <summary>
        /// Same as SGetAddress2 but with 6 hex digits, the 24-bit address of S2 records.
        /// </summary>
        private int SGetAddress3(string line)
        {
            string cBytes = line.Substring(4, 6);
            int value = 0;
            try
            {
                value = int.Parse(cBytes, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch
            {
                this.message += "Bad address field in line " + line + "\n";
            }
            return value;
        }

        /// <summary>
        /// Same again with 8 hex digits, the 32-bit address of S3 records.
        /// </summary>
        private int SGetAddress4(string line)
        {
            string cBytes = line.Substring(4, 8);
            int value = 0;
            try
            {
                value = int.Parse(cBytes, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch
            {
                this.message += "Bad address field in line " + line + "\n";
            }
            return value;
        }

        private void SFillData(int address, string bytes)
        {
            // Each pair of hex digits goes to the next address, so "A0B1" at 0x100 writes 0xA0 at
            // 0x100 and 0xB1 at 0x101. An empty string writes nothing; an unparsable pair stores
            // 0, because TryParse sets its output to 0 on failure.
            for (int i = 0; i < bytes.Length >> 1; i++)
            {
                string text = bytes.Substring(i << 1, 2);
                byte.TryParse(text, System.Globalization.NumberStyles.AllowHexSpecifier,System.Globalization.CultureInfo.InvariantCulture, out this.data[address + i]);
            }
        }

        /// <summary>
        /// Reads the file twice through one reader: the first pass checks every line's checksum,
        /// finds the highest end address and counts data records, and the second fills a 0xFF
        /// buffer from the data records. Returns false if any line fails the checksum, if the last
        /// line is not S7, S8 or S9, or if anything throws.
        /// </summary>
        private bool LoadS19(string filename)
        {
            try
            {
                int dataLength = 0, readLines = 0;
                string line = string.Empty;
                StreamReader sr = new StreamReader(filename);
                while (!sr.EndOfStream)
                {
                    // read and recognize structure of the file
                    line = sr.ReadLine();
                    // Each line is taken as the two-character type followed by the count; a blank
                    // line makes Substring throw, ending the load with false.
                    string mtype = line.Substring(0, 2);
                    // count of bytes in line
                    string cBytes = line.Substring(2, 2);
                    int btc;
                    int.TryParse(cBytes, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out btc);
                    Int32 address = 0;
                    
                    // Every line, the S0 header included, must pass the checksum; the first
                    // failure aborts the load before the buffer is touched.
                    if (!SCRCOK(line))
                    {
                        return false;
                    }
                    switch (mtype)
                    {
                        case "S0": break;
                        case "S1":
                            {
                                address = SGetAddress2(line);
                                // The count includes the address bytes and the checksum byte, so
                                // data bytes = count - address bytes - 1: minus 3 for S1, 4 for
                                // S2, 5 for S3. An S1 line with count 0x13 at 0x0100 holds 16
                                // bytes, ending at 0x0110.
                                btc -= 3;
                                if (dataLength < address + btc)
                                {
                                    dataLength = address + btc;
                                }
                                readLines++;
                            }
                            break;
                        case "S2":
                            {
                                address = SGetAddress3(line);
                                btc -= 4;
                                if (dataLength < address + btc)
                                {
                                    dataLength = address + btc;
                                }
                                readLines++;
                            }
                            break;
                        case "S3":
                            {
                                address = SGetAddress4(line);
                                btc -= 5;
                                if (dataLength < address + btc)
                                {
                                    dataLength = address + btc;
                                }
                                readLines++;
                            }
                            break;
                        case "S5":
                            {
                                // get the count of data lines
                                address = SGetAddress2(line);
                                // S5 holds a record count in its address field; a mismatch with
                                // the S1/S2/S3 lines read is only noted in Message and the load
                                // continues.
                                if (readLines != address)
                                {
                                    this.message += "S5:Count of data lines are diferent!\n";
                                }
                            }
                            break;
                    }
                }
                // line still holds the last line read, which must be a termination record.
                if ((!line.StartsWith("S9"))&&(!line.StartsWith("S8"))&&(!line.StartsWith("S7")))
                {
                    this.message += "Missing closing line!\n";
                    return false;
                }
                // Sized to the highest end address found; addresses no record covers keep 0xFF.
                this.data = new byte[dataLength];
                for (int i = 0; i < dataLength; i++)
                {
                    data[i] = 0xFF;
                }
                // The underlying stream is moved back to the start so the second pass reads the
                // same lines again.
                sr.BaseStream.Position = 0;
                // loads data
                while (!sr.EndOfStream)
                {
                    // read and recognize structure of the file
                    line = sr.ReadLine();
                    string mtype = line.Substring(0, 2);
                    // count of bytes in line
                    string cBytes = line.Substring(2, 2);
                    int btc;
                    int.TryParse(cBytes, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out btc);
                    Int32 address = 0;
                    string bytes = string.Empty;
                    // Header, count and termination records, and any other type, leave bytes
                    // empty, so SFillData writes nothing for them.
                    switch (mtype)
                    {
                        case "S0":
                        case "S5":
                            break;
                        case "S1":
                            {
                                address = SGetAddress2(line);
                                btc -= 3;
                                // Data starts after type, count and address: at character 8 for
                                // S1, 10 for S2, 12 for S3.
                                bytes = line.Substring(8, btc * 2);
                            }
                            break;
                        case "S2":
                            {
                                address = SGetAddress3(line);
                                btc -= 4;
                                bytes = line.Substring(10, btc * 2);
                            }
                            break;
                        case "S3":
                            {
                                address = SGetAddress4(line);
                                btc -= 5;
                                bytes = line.Substring(12, btc * 2);
                            }
                            break;
                    }
                    SFillData(address, bytes);
                }
                sr.Close();
                sr.Dispose();
            }
            catch (Exception e)
            {
                // Message is replaced here, not appended, dropping any earlier notes.
                this.message = e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes every buffer byte from address 0 in records of up to 16 bytes, then a termination
        /// record with start address 0. Returns false on an empty buffer or a file error, which is
        /// also added to Message.
        /// </summary>
        private bool SaveS19(string filename)
        {
            string rec1; // record 1
            string rec9; // record 9
            string frmt; // format for address
            int adrLen = 0;
            if (data.Length == 0)
            { 
                // no data
                return false;
            }
            // The address width follows the buffer size: up to 0x10000 bytes use S1 with 4 digits,
            // up to 0x1000000 S2 with 6, larger S3 with 8, each with its matching S9, S8 or S7 end
            // record.
            if (data.Length > 0xFFFFFF)
            {
                rec1 = "S3"; rec9 = "S7"; frmt = "X8"; adrLen = 4;
            }
            else if (data.Length > 0xFFFF)
            {
                rec1 = "S2"; rec9 = "S8"; frmt = "X6"; adrLen = 3;
            }
            else
            {
                rec1 = "S1"; rec9 = "S9"; frmt = "X4"; adrLen = 2;
            }
            int opcount = 0;
            StreamWriter SW;
            try
            {
                SW = new StreamWriter(filename, false);
            }
            catch (Exception ex)
            {
                this.message += ex.Message + "\n";
                return false;
            }
            int address = 0;
            while (address < data.Length)
            {
                int dataLen = 0x10;
                if (data.Length - address < dataLen)
                {
                    // data are not ended by 0x10 and we must count fill byte
                    dataLen = data.Length - address;
                }
                // Count = address bytes + data bytes + 1 checksum byte: a full S1 record is 2 + 16
                // + 1 = 0x13.
                byte byteCount = (byte)(adrLen + dataLen + 1);
                byte checksum = byteCount;
                // All four address bytes are added; with the narrower formats the upper ones are 0
                // because addresses stay below the buffer size, so they don't change the sum.
                checksum += (byte)(address & 0xFF);
                checksum += (byte)((address >> 8) & 0xFF);
                checksum += (byte)((address >> 16) & 0xFF);
                checksum += (byte)((address >> 24) & 0xFF);
                StringBuilder line = new StringBuilder(rec1);
                line.Append(byteCount.ToString("X2"));
                line.Append(address.ToString(frmt));
                for (int i = 0; i < dataLen; i++)
                {
                    checksum += data[address + i];
                    line.Append(data[address + i].ToString("X2"));
                }
                // Ones' complement of the sum, the form SCRCOK accepts: count, address, data and
                // checksum add up to 0xFF.
                checksum = (byte)(0xFF - checksum);
                line.Append(checksum.ToString("X2"));
                try
                {
                    SW.WriteLine(line.ToString());
                }
                catch (Exception ex)
                {
                    this.message += ex.Message + "\n";
                    SW.Close();
                    return false;
                }
                opcount++;
                address += dataLen;
            }
            // The end record carries only the address and checksum, so its count is address bytes
            // + 1, and its checksum is 0xFF minus that count because the address is 0: for S9 this
            // gives "S9030000FC".
            adrLen++;
            int startAddress = 0;
            string endRecord = rec9 + adrLen.ToString("X2") + startAddress.ToString(frmt);
            adrLen = 0xFF - adrLen;
            endRecord += adrLen.ToString("X2");
            SW.WriteLine(endRecord);
            SW.Close();
            SW.Dispose();
            return true;
        }
    }
}
