/*
 * Tests Form1 end to end on a live message loop. Each test gets a newly shown form and a temporary
 * HEX file written by the constructor. It clicks buttons by control name and checks the label, the
 * dump text box and the bytes the board's flash file received. Modal dialogs and message boxes
 * block the click that opens them, so Answer starts a WinForms timer first and handles the window
 * from inside that modal loop. Dispose closes a port left open before it disposes the form, so the
 * next test finds the board's port free.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The tests share one board and one display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoftAVRLoader.Tests
{
    /// <summary>
    /// Drives Form1 as a user does: shown, its buttons clicked by name, its dialogs answered.
    /// The board's port and flash file come from stubs/board.sh (BOARD_PORT, BOARD_FLASH).
    /// </summary>
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// Null when the variable is unset; only StartOpensTheWindowWithItsDefaults checks for
        /// that, and the other port tests pass it on as it is.
        /// </summary>
        static readonly string BoardPort = Environment.GetEnvironmentVariable("BOARD_PORT");
        static readonly string BoardFlash = Environment.GetEnvironmentVariable("BOARD_FLASH");
        // Data at 0x0000, 0x0123 (lower case) and the last two bytes of 8192; a type 03 record
        // after them that must be skipped, and the end-of-file record.
        static readonly string[] Records = { ":030000000C943429", ":04012300deadbeefa0", ":021FFE00A55AE2",
            ":0400000300003800C1", ":00000001FF" };
        /// <summary>
        /// Every test uses this one fixed name, which works because tests run one at a time.
        /// </summary>
        readonly string hexFile = Path.Combine(Path.GetTempPath(), "savrload-test.hex");
        readonly Form1 form = new Form1();

        public Form1Tests()
        {
            // The file is rewritten for each test, so a test that overwrites it does not change
            // what the next test opens.
            File.WriteAllLines(hexFile, Records);
            form.Show();
            // Pumps pending messages so the shown form has finished loading and laying out before
            // the first click.
            Application.DoEvents();
        }

        public void Dispose()
        {
            // The button only reads Disconnect while the port is open; clicking it in the Connect
            // state would try to open the port instead.
            if (Text("ConnectBTN") == "Disconnect")
                Click("ConnectBTN");
            form.Dispose();
            File.Delete(hexFile);
        }

        /// <summary>
        /// The Controls indexer searches only the form's direct children, so a name that is missing
        /// or nested in a container gives null and throws here.
        /// </summary>
        string Text(string name) => form.Controls[name].Text;
        void Set(string name, string text) => form.Controls[name].Text = text;
        void Click(string name) => ((Button)form.Controls[name]).PerformClick();

        /// <summary>
        /// Runs open() while a timer hands the first other window shown to answer(), and
        /// returns that window's text fields, its message among them.
        /// </summary>
        string Answer(Action open, Action<Form> answer)
        {
            // Stays null if no other window ever becomes visible, and the assertion at the end
            // then fails.
            string shown = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Ticks every 100 ms; a window that is not yet visible is simply looked for again
                // on the next tick.
                var window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
                if (window == null)
                    return;
                // Stopped before answering, so the same window is not handled a second time while
                // answer() pumps its own messages.
                timer.Stop();
                // A message box's text is not in a public control, so its private string fields
                // are read by reflection and joined with newlines for Assert.Contains.
                shown = string.Join("\n", window.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(window)));
                answer(window);
            };
            timer.Start();
            // Blocks inside the dialog's modal loop, which still delivers timer ticks, and returns
            // once answer has closed or accepted the window.
            open();
            timer.Dispose();
            Assert.NotNull(shown);
            return shown;
        }

        void OpenHex(string path) => Answer(() => Click("OpenBTN"), dialog =>
        {
            // Picks the editable file-name box by exact type and DropDown style, which skips
            // derived and drop-down-list combo boxes, then presses the dialog's accept button.
            dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox)
                && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            ((Button)dialog.AcceptButton).PerformClick();
        });

        /// <summary>
        /// Expected image for Records: 8192 bytes of 0xFF with the three data records copied to
        /// 0x0000, 0x0123 and 0x1FFE; the type 03 and end records add nothing.
        /// </summary>
        static byte[] Image()
        {
            var image = Enumerable.Repeat((byte)0xFF, 8192).ToArray();
            new byte[] { 0x0C, 0x94, 0x34 }.CopyTo(image, 0);
            new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }.CopyTo(image, 0x123);
            new byte[] { 0xA5, 0x5A }.CopyTo(image, 0x1FFE);
            return image;
        }

        void AssertDump(byte[] image)
        {
            // Strips CR and trailing spaces and drops blank lines, so line-ending and padding
            // differences don't fail the comparison.
            var rows = Text("HexTB").Split('\n').Select(l => l.TrimEnd('\r', ' ')).Where(l => l.Length > 0).ToArray();
            Assert.Equal("OFFSET   00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F", rows[0]);
            // A header plus one row per 16 bytes: 8192 bytes gives 1 + 512 = 513 rows.
            Assert.Equal(image.Length / 16 + 1, rows.Length);
            // Each row is the offset in seven upper-case hex digits, two spaces, then 16 bytes;
            // offset 0x120 gives "0000120  " followed by the bytes from 0x120 to 0x12F.
            for (int i = 0; i < image.Length; i += 16)
                Assert.Equal(i.ToString("X7") + "  " + BitConverter.ToString(image, i, 16).Replace('-', ' '), rows[1 + i / 16]);
        }

        /// <summary>What the board received after `from` bytes, once `count` have come or 10 s passed.</summary>
        static byte[] Received(long from, int count)
        {
            // Polls up to 100 times at 100 ms and stops early once the file has grown by count
            // bytes past from.
            for (int i = 0; i < 100 && new FileInfo(BoardFlash).Length < from + count; i++)
                Thread.Sleep(100);
            // Waits a little longer so that bytes arriving after count are also caught by the
            // equality and emptiness checks.
            Thread.Sleep(300);
            return File.ReadAllBytes(BoardFlash).Skip((int)from).ToArray();
        }

        [Fact]
        public void StartOpensTheWindowWithItsDefaults()
        {
            string[] present = SerialPort.GetPortNames();
            string title = null, baud = null, size = null;
            object[] ports = null;
            // Calls the entry point with no arguments, which runs its own message loop; closing
            // the main window ends that loop so Invoke returns.
            Answer(() => typeof(Form1).Assembly.EntryPoint.Invoke(null, null), main =>
            {
                title = main.Text;
                baud = main.Controls["BaudCB"].Text;
                size = main.Controls["FsizeCB"].Text;
                ports = ((ComboBox)main.Controls["PortCB"]).Items.Cast<object>().ToArray();
                main.Close();
            });
            Assert.Equal("SAVRLoad", title);
            Assert.Equal("115200", baud);
            Assert.Equal("8192", size);
            Assert.Equal(present, ports);
            if (BoardPort != null)
                Assert.Contains(BoardPort, ports);
        }

        [Fact]
        public void OpenHexShowsTheImageDump()
        {
            OpenHex(hexFile);
            Assert.Equal("Файл открыт успешно", Text("ConsoleLB"));
            AssertDump(Image());

            // An extended segment (02) or linear (04) address record moves the data records after it.
            File.WriteAllLines(hexFile, new[] { ":020000020100FB", ":020000001122CB", ":020000040001F9", ":02001000334477", ":00000001FF" });
            // Raised to 131072 because the second data record lies past the default 8192 bytes.
            Set("FsizeCB", "131072");
            OpenHex(hexFile);
            var image = Enumerable.Repeat((byte)0xFF, 131072).ToArray();
            new byte[] { 0x11, 0x22 }.CopyTo(image, 0x1000);
            new byte[] { 0x33, 0x44 }.CopyTo(image, 0x10010);
            AssertDump(image);
        }

        [Fact]
        public void OpenHexWithAShortLineOrARecordPastFlashSizeLeavesNoImage()
        {
            // Connected first, so the write fails only because no image was loaded.
            Set("PortCB", BoardPort);
            Click("ConnectBTN");
            // The first case has an empty line between records; the second writes two bytes at
            // 0x2000, just past the default size of 8192.
            foreach (var bad in new[] { ":030000000C943429\n\n:00000001FF", ":022000000C943E\n:00000001FF" })
            {
                File.WriteAllText(hexFile, bad);
                OpenHex(hexFile);
                Assert.Equal("Ошибка открытия HEX файла", Text("ConsoleLB"));
                Click("WriteBTN");
                Assert.Equal("Порт закрыт или не выбран HEX", Text("ConsoleLB"));
            }
        }

        [Fact]
        public void OpenHexCancelledReadsTheLastFileAgainOrNothing()
        {
            // With no file opened yet, cancelling leaves the startup label and an empty dump.
            Answer(() => Click("OpenBTN"), dialog => dialog.Close());
            Assert.Equal("Hello)", Text("ConsoleLB"));
            Assert.Equal("", Text("HexTB"));

            OpenHex(hexFile);
            File.WriteAllLines(hexFile, new[] { ":0200400011228B", ":00000001FF" });
            Set("FsizeCB", "1024");
            // After a successful open, cancelling reads the remembered path again, so the
            // rewritten file and the new 1024 size both show.
            Answer(() => Click("OpenBTN"), dialog => dialog.Close());
            var image = Enumerable.Repeat((byte)0xFF, 1024).ToArray();
            image[0x40] = 0x11;
            image[0x41] = 0x22;
            AssertDump(image);
        }

        [Fact]
        public void ScanListsPortsThatAppearedAndDropsThoseGone()
        {
            // Takes the first free name from ttyUSB90 to ttyUSB99, and First throws if all ten
            // exist; the test relies on an ordinary file with a tty name under /dev being listed
            // as a port.
            string added = "/dev/ttyUSB" + Enumerable.Range(90, 10).First(n => !File.Exists("/dev/ttyUSB" + n));
            var items = ((ComboBox)form.Controls["PortCB"]).Items;
            try
            {
                File.Create(added).Dispose();
                Assert.DoesNotContain(added, items.Cast<string>());
                Click("ScanBTN");
                Assert.Contains(added, items.Cast<string>());
            }
            finally
            {
                File.Delete(added);
            }
            // After the file is deleted, a second scan must drop it and still keep the board's
            // port.
            Click("ScanBTN");
            Assert.DoesNotContain(added, items.Cast<string>());
            Assert.Contains(BoardPort, items.Cast<string>());
        }

        [Fact]
        public void ConnectOpensAndClosesThePortInTurn()
        {
            Set("PortCB", BoardPort);
            // Three clicks open, close and open again; Dispose closes the port left open.
            for (int i = 0; i < 3; i++)
            {
                Click("ConnectBTN");
                bool open = i % 2 == 0;
                Assert.Equal(open ? "Disconnect" : "Connect", Text("ConnectBTN"));
                Assert.Equal(open ? Color.LightGreen : Color.LightGray, form.Controls["ConnectBTN"].BackColor);
                Assert.Equal(open ? "Порт открыт" : "Порт закрыт", Text("ConsoleLB"));
            }
        }

        [Fact]
        public void ConnectErrorsShowTheirMessageAndLeaveThePortClosed()
        {
            Set("PortCB", "");
            Assert.Contains("Не выбран номер COM порта", Answer(() => Click("ConnectBTN"), box => box.Close()));
            Assert.Equal("Connect", Text("ConnectBTN"));

            Set("PortCB", "/dev/ttyUSB-none");
            Assert.Contains("Ошибка открытия COM порта", Answer(() => Click("ConnectBTN"), box => box.Close()));
            Assert.Equal("Connect", Text("ConnectBTN"));

            Set("PortCB", BoardPort);
            Set("BaudCB", "abc");
            Assert.Contains("Ошибка открытия COM порта", Answer(() => Click("ConnectBTN"), box => box.Close()));
            Assert.Equal("Connect", Text("ConnectBTN"));

            // A baud that is not a number does not stop a disconnect.
            Set("BaudCB", "115200");
            // Connects with a valid baud, then clears the baud before the disconnect click.
            Click("ConnectBTN");
            Set("BaudCB", "");
            Click("ConnectBTN");
            Assert.Equal("Порт закрыт", Text("ConsoleLB"));
        }

        [Fact]
        public void WriteSendsTheOpenedImage()
        {
            OpenHex(hexFile);
            // Setting 1024 after the open does not shrink the loaded image, and the board still
            // receives all 8192 bytes.
            Set("FsizeCB", "1024");
            Set("PortCB", BoardPort);
            Click("ConnectBTN");
            // Baseline length, so Received compares only the bytes this write sends.
            long before = new FileInfo(BoardFlash).Length;
            Click("WriteBTN");
            Assert.Equal("Загрузка завершена", Text("ConsoleLB"));
            Assert.Equal(Image(), Received(before, 8192));
        }

        [Fact]
        public void WriteWithThePortClosedOrNoFileSendsNothing()
        {
            // Taken before both attempts; at the end nothing may have been appended.
            long before = new FileInfo(BoardFlash).Length;
            Set("PortCB", BoardPort);
            Click("ConnectBTN");
            // Port open but no file opened.
            Click("WriteBTN");
            Assert.Equal("Порт закрыт или не выбран HEX", Text("ConsoleLB"));

            // Closes the port and then opens a file, the other failing combination.
            Click("ConnectBTN");
            OpenHex(hexFile);
            Click("WriteBTN");
            Assert.Equal("Порт закрыт или не выбран HEX", Text("ConsoleLB"));
            Assert.Empty(Received(before, 1));
        }
    }
}
