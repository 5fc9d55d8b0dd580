/*
 * Parses an Intel HEX file into a flash-image byte array padded with 0xFF and sends it, one byte
 * per call, over a serial port chosen on the form. Connect toggles the port open (8 data bits, no
 * parity, one stop bit, at the chosen baud) or closed and records this in isOpen. Open fills
 * DataBuf and shows it as a hex dump. Write sends the buffer only when isOpen is set and DataBuf
 * is not null, so Connect and Open may be done in either order before Write. Scan rebuilds the
 * port list the constructor first fills.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

namespace SoftAVRLoader
{
    public partial class Form1 : Form
    {
        // Переменные
        SerialPort port = new SerialPort();
        /// <summary>
        /// Set only after port.Open() returns in ConnectBTN_Click and cleared by its close branch;
        /// WriteBTN_Click checks it before sending.
        /// </summary>
        bool isOpen = false;
        /// <summary>
        /// Sized from Flash Size; stays null until a HEX file parses with no exception and is set
        /// back to null when parsing fails, which blocks Write.
        /// </summary>
        byte[] DataBuf = null;   // Входной массив данных
        /// <summary>
        /// Kept between clicks, so a cancelled dialog leaves the previously chosen file in use.
        /// </summary>
        string filePath;
        string[] ports;
        OpenFileDialog openFile = new OpenFileDialog();

        


        public Form1()
        {
            InitializeComponent();
            // Names found at startup; ScanBTN_Click repeats this after clearing the list.
            ports = SerialPort.GetPortNames();
            foreach (string portName in ports)
                PortCB.Items.Add(portName);
            openFile.Filter = "IntelHEX Files(*.hex)|*.hex";

        }

        private void ConnectBTN_Click(object sender, EventArgs e)
        {
            string portName = PortCB.Text;

            if (!isOpen)
            {
                try
                {
                    if (string.IsNullOrEmpty(PortCB.Text))
                        MessageBox.Show("Не выбран номер COM порта");

                    else
                    {
                        // Convert.ToInt32 throws on a non-numeric baud entry; the catch below
                        // reports that as a port error, and isOpen stays false because it is set
                        // only after Open returns.
                        int speed = Convert.ToInt32(BaudCB.Text);
                        port.PortName = portName; // Имя порта
                        port.BaudRate = speed;    // Скорость обмена
                        port.DataBits = 8;        // 8 бит
                        port.Parity = Parity.None; // Без контроля чётности
                        port.StopBits = StopBits.One; // 1 стоп бит
                        // Both timeouts are in milliseconds; the write timeout applies to each
                        // Write call, which in WriteBTN_Click carries a single byte.
                        port.ReadTimeout = 1000; // timeout на чтение
                        port.WriteTimeout = 10000; // timeout на отправку

                        port.Open(); // открывает сериал порт

                        // Reached only when Open did not throw, so the flag, the green button and
                        // the status text all describe an open port.
                        isOpen = true; // Открыли порт
                        ConnectBTN.BackColor = Color.LightGreen;
                        ConnectBTN.Text = "Disconnect";
                        ConsoleLB.Text = "Порт открыт";

                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Ошибка открытия COM порта");
                }
            }

            else
            {
                port.Dispose(); // Освобождаем порт
                port.Close(); // Закрываем порт
                isOpen = false; // Флаг порт закрыт
                ConnectBTN.BackColor = Color.LightGray;
                ConnectBTN.Text = "Connect";
                ConsoleLB.Text = "Порт закрыт";
            }
        }

        private void ScanBTN_Click(object sender, EventArgs e)
        {
            // Clearing first keeps names from the constructor or earlier scans from appearing
            // twice.
            PortCB.Items.Clear();
            ports = SerialPort.GetPortNames();
            foreach (string portName in ports)
                PortCB.Items.Add(portName);
        }

        private void OpenBTN_Click(object sender, EventArgs e)
        {
            // When the dialog is cancelled filePath keeps its earlier value, so the previous file
            // is parsed again; the return below happens only when no file has been chosen yet.
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                filePath = openFile.FileName;
            }

            if (string.IsNullOrEmpty(filePath))
                return;

            // Every address no record writes stays 0xFF, so gaps between records are sent as 0xFF.
            int fsize = Convert.ToInt32(FsizeCB.Text);
            DataBuf = new byte[fsize];
            for (int i = 0; i<DataBuf.Length; i++)
            {
                DataBuf[i] = 0xFF;
            }
            string line;
            int baseAddr = 0;
            StreamReader file = new StreamReader(filePath);
            try
            {
                // Each line is read as ':' then byte count at 1-2, address at 3-6, record type at
                // 7-8 and data from 9.
                while ((line = file.ReadLine()) != null)
                {
                    // Data records (type 00) are placed at their 16-bit offset plus the base from the
                    // last extended segment (02) or linear (04) address record; others are skipped.
                    if (line.Substring(7, 2) == "02")
                        baseAddr = (strToByte(line.Substring(9, 2)) << 8 | strToByte(line.Substring(11, 2))) << 4;
                    // For example, a type 04 record with data 0001 gives base 0x10000 (65536),
                    // which is past every listed Flash Size, so the next data record throws and
                    // lands in the catch.
                    if (line.Substring(7, 2) == "04")
                        baseAddr = (strToByte(line.Substring(9, 2)) << 8 | strToByte(line.Substring(11, 2))) << 16;
                    if (line.Substring(7, 2) == "00")
                    {
                        // For example, ":10010000..." gives numb 0x10 = 16 and addr 0x00 | 0x01 <<
                        // 8 = 0x0100, so 16 bytes fill DataBuf[base + 0x100] through DataBuf[base
                        // + 0x10F].
                        byte numb = strToByte(line.Substring(1, 2));
                        int addr = strToByte(line.Substring(5, 2));
                        addr |= strToByte(line.Substring(3, 2)) << 8;
                        // Keeps only the 2 * numb data characters and drops the checksum that
                        // follows, so the loop below indexes the data from 0.
                        line = line.Substring(9, numb * 2);
                        for (int i = 0; i < numb; i++)
                        {
                            DataBuf[baseAddr + addr + i] = strToByte(line.Substring(i * 2, 2));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A short line or a record past Flash Size leaves no image to write.
                DataBuf = null;
                ConsoleLB.Text = "Ошибка открытия HEX файла";
                return;
            }
            finally
            {
                // Runs on success and on the catch's early return, so the reader is closed on both
                // paths.
                file.Close();
            }
            ConsoleLB.Text = "Файл открыт успешно";
            // The dump shows the whole buffer, 0xFF padding included.
            print_array(DataBuf);
        }

        private void WriteBTN_Click(object sender, EventArgs e)
        {
            if (isOpen && DataBuf != null)
            {
                ConsoleLB.Text = "Загрузка...";
                // Sends the entire buffer, padding included, so the byte count always equals the
                // Flash Size used when the file was opened.
                for (int i = 0; i<DataBuf.Length; i++)
                {
                    port.Write(DataBuf, i, 1);
                }
                ConsoleLB.Text = "Загрузка завершена";
            }
            else
            {
                ConsoleLB.Text = "Порт закрыт или не выбран HEX";
            }
        }

        /// <summary>
        /// Reads the low nibble from data[1] and then ORs in the high nibble from data[0]; both
        /// letter cases are accepted and any other character counts as F. Example: "3a" gives 0x0A,
        /// then 0x0A | 0x30 = 0x3A. The string needs at least two characters, or indexing throws.
        /// </summary>
        private static byte strToByte(string data)
        {
            byte temp = 0;
            switch (data[1])
            {
                case ('0'):
                    temp = 0x00;
                    break;
                case ('1'):
                    temp = 0x01;
                    break;
                case ('2'):
                    temp = 0x02;
                    break;
                case ('3'):
                    temp = 0x03;
                    break;
                case ('4'):
                    temp = 0x04;
                    break;
                case ('5'):
                    temp = 0x05;
                    break;
                case ('6'):
                    temp = 0x06;
                    break;
                case ('7'):
                    temp = 0x07;
                    break;
                case ('8'):
                    temp = 0x08;
                    break;
                case ('9'):
                    temp = 0x09;
                    break;
                case ('a'):
                    temp = 0x0A;
                    break;
                case ('A'):
                    temp = 0x0A;
                    break;
                case ('b'):
                    temp = 0x0B;
                    break;
                case ('B'):
                    temp = 0x0B;
                    break;
                case ('c'):
                    temp = 0x0C;
                    break;
                case ('C'):
                    temp = 0x0C;
                    break;
                case ('d'):
                    temp = 0x0D;
                    break;
                case ('D'):
                    temp = 0x0D;
                    break;
                case ('e'):
                    temp = 0x0E;
                    break;
                case ('E'):
                    temp = 0x0E;
                    break;
                case ('f'):
                    temp = 0x0F;
                    break;
                case ('F'):
                    temp = 0x0F;
                    break;
                default:
                    temp = 0x0F;
                    break;
            }
            switch (data[0])
            {
                case ('0'):
                    temp |= 0x00;
                    break;
                case ('1'):
                    temp |= 0x10;
                    break;
                case ('2'):
                    temp |= 0x20;
                    break;
                case ('3'):
                    temp |= 0x30;
                    break;
                case ('4'):
                    temp |= 0x40;
                    break;
                case ('5'):
                    temp |= 0x50;
                    break;
                case ('6'):
                    temp |= 0x60;
                    break;
                case ('7'):
                    temp |= 0x70;
                    break;
                case ('8'):
                    temp |= 0x80;
                    break;
                case ('9'):
                    temp |= 0x90;
                    break;
                case ('a'):
                    temp |= 0xA0;
                    break;
                case ('A'):
                    temp |= 0xA0;
                    break;
                case ('b'):
                    temp |= 0xB0;
                    break;
                case ('B'):
                    temp |= 0xB0;
                    break;
                case ('c'):
                    temp |= 0xC0;
                    break;
                case ('C'):
                    temp |= 0xC0;
                    break;
                case ('d'):
                    temp |= 0xD0;
                    break;
                case ('D'):
                    temp |= 0xD0;
                    break;
                case ('e'):
                    temp |= 0xE0;
                    break;
                case ('E'):
                    temp |= 0xE0;
                    break;
                case ('f'):
                    temp |= 0xF0;
                    break;
                case ('F'):
                    temp |= 0xF0;
                    break;
                default:
                    temp |= 0xF0;
                    break;
            }
            return temp;
        }
        /// <summary>
        /// Turns a byte back into two uppercase hex digits; each nibble value from 0 to 15 has a
        /// case, so the result always has two characters. str starts as null, and concatenating
        /// null with a string yields that string. Example: 0xA5 gives "A5".
        /// </summary>
        private static string hbyteToString(byte data)
        {
            string str = null;
            switch (data & 0xF0)
            {
                case (0x00):
                    str += "0";
                    break;
                case (0x10):
                    str += "1";
                    break;
                case (0x20):
                    str += "2";
                    break;
                case (0x30):
                    str += "3";
                    break;
                case (0x40):
                    str += "4";
                    break;
                case (0x50):
                    str += "5";
                    break;
                case (0x60):
                    str += "6";
                    break;
                case (0x70):
                    str += "7";
                    break;
                case (0x80):
                    str += "8";
                    break;
                case (0x90):
                    str += "9";
                    break;
                case (0xA0):
                    str += "A";
                    break;
                case (0xB0):
                    str += "B";
                    break;
                case (0xC0):
                    str += "C";
                    break;
                case (0xD0):
                    str += "D";
                    break;
                case (0xE0):
                    str += "E";
                    break;
                case (0xF0):
                    str += "F";
                    break;
            }
            switch (data & 0x0F)
            {
                case (0x00):
                    str += "0";
                    break;
                case (0x01):
                    str += "1";
                    break;
                case (0x02):
                    str += "2";
                    break;
                case (0x03):
                    str += "3";
                    break;
                case (0x04):
                    str += "4";
                    break;
                case (0x05):
                    str += "5";
                    break;
                case (0x06):
                    str += "6";
                    break;
                case (0x07):
                    str += "7";
                    break;
                case (0x08):
                    str += "8";
                    break;
                case (0x09):
                    str += "9";
                    break;
                case (0x0A):
                    str += "A";
                    break;
                case (0x0B):
                    str += "B";
                    break;
                case (0x0C):
                    str += "C";
                    break;
                case (0x0D):
                    str += "D";
                    break;
                case (0x0E):
                    str += "E";
                    break;
                case (0x0F):
                    str += "F";
                    break;
            }
            return str;
        }
        /// <summary>
        /// Writes a 16-bytes-per-row dump into a new temporary file, shows it in HexTB, then
        /// deletes the file.
        /// </summary>
        private void print_array(byte[] arr)
        {
            string tempPath = Path.GetTempFileName();
            StreamWriter Temp = new StreamWriter(tempPath);
            // The header already ends in \r\n and WriteLine adds another, so a blank line follows
            // it.
            string line = "OFFSET   00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F\r\n";
            Temp.WriteLine(line);
            // Each row reads arr[i] through arr[i + 15], so the length must be a multiple of 16,
            // which each listed Flash Size is.
            for (int i = 0; i<arr.Length; i+=16)
            {
                // The offset is "0" followed by three bytes in hex; for example i = 0x1230 gives
                // "0001230".
                line = "0";
                line += hbyteToString(Convert.ToByte((i >> 16) & 0xFF));
                line += hbyteToString(Convert.ToByte((i >> 8) & 0xFF));
                line += hbyteToString(Convert.ToByte((i >> 0) & 0xFF));
                line += "  ";
                for (int j = 0; j<16; j++)
                {
                    line += hbyteToString(arr[i + j]);
                    line += " ";
                }
                Temp.WriteLine(line);
            }
            Temp.Close();
            string val = File.ReadAllText(tempPath);
            // From a thread other than the UI thread, the text is set through Invoke; when called
            // from OpenBTN_Click it takes the direct branch.
            if (HexTB.InvokeRequired)
                HexTB.Invoke(new MethodInvoker(delegate { HexTB.Text = val; }));
            else
                HexTB.Text = val;
            File.Delete(tempPath);
        }

        

    }
}
