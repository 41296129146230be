using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WhatsOnMyServer2.Tests
{
    /// <summary>
    /// Drives the real Form1 as a user would: its controls are reached by reflection, its buttons
    /// are pressed, and every modal box it opens is answered from a timer, so that none hangs.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        readonly Form1 form = new Form1();
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        readonly List<Form> answered = new List<Form>();
        readonly List<string> boxes = new List<string>();
        Action<Form> answer = box => box.Close();

        public Form1Tests()
        {
            Directory.CreateDirectory(folder);
            timer.Interval = 200;
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    // A box still open after it was answered is closed, so that no test hangs.
                    if (answered.Contains(box)) { box.Close(); continue; }
                    answered.Add(box);
                    FieldInfo text = box.GetType().GetField("msgbox_text", Private);
                    boxes.Add(text != null ? (string)text.GetValue(box) : box.Text);
                    answer(box);
                }
            };
            timer.Start();
            form.Show();
        }

        public void Dispose()
        {
            form.Close();
            form.Dispose();
            timer.Dispose();
            Directory.Delete(folder, true);
        }

        T Get<T>(string name) { return (T)Field(form, typeof(Form1), name); }

        static object Field(object owner, Type type, string name) { return type.GetField(name, Private).GetValue(owner); }

        void Pump(Func<bool> done, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        void WaitFor(Func<bool> done)
        {
            Pump(done, 30);
            Assert.True(done(), "timed out");
        }

        string NewFile(string name)
        {
            string path = Path.Combine(folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "");
            return path;
        }

        void Search(string drive, string extensions)
        {
            ListBox drives = Get<ListBox>("checkDrives");
            drives.SetSelected(drives.Items.Add(drive), true);
            Get<TextBox>("txtExtensions").Text = extensions;
            Get<Button>("btnRunSearch").PerformClick();
        }

        void SearchToEnd(string extensions) { SearchToEnd(folder, extensions); }

        void SearchToEnd(string drive, string extensions)
        {
            Search(drive, extensions);
            WaitFor(() => boxes.Contains("Search Completed!") && Get<Button>("btnRunSearch").Enabled);
        }

        IEnumerable<string> Rows()
        {
            return Get<DataGridView>("dataGridView1").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value);
        }

        static void AssertInOrder(string text, params string[] parts)
        {
            int[] at = parts.Select(p => text.IndexOf(p)).ToArray();
            Assert.True(at[0] >= 0 && at.Zip(at.Skip(1), (x, y) => x < y).All(b => b), string.Join(", ", at));
        }

        [Fact]
        public void StartListsEveryDriveRoot()
        {
            Assert.Equal("What's On My Server?", form.Text);
            Assert.Equal(DriveInfo.GetDrives().Select(d => d.RootDirectory.ToString()),
                Get<ListBox>("checkDrives").Items.Cast<object>().Select(i => i.ToString()));
        }

        [Fact]
        public void RunSearchCountsEachExtensionAndRecordsEachFile()
        {
            string a = NewFile("a.txt"), b = NewFile("sub/b.TXT"), c = NewFile("c.doc");
            NewFile("d.bin");

            SearchToEnd("*.txt .doc");

            Assert.Equal(new[] { "doc 1", "txt 2" }, Rows().OrderBy(r => r));
            Assert.Equal(new[] { "doc " + c, "txt " + a, "txt " + b }, Get<FilesRead>("filesRead").Tables["Files"].Rows
                .Cast<DataRow>().Select(r => r["Extension"] + " " + r["Filename"]).OrderBy(r => r));
            Assert.Equal("Report Completed", Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text);
            Assert.True(Get<Button>("btnResults").Enabled && Get<Button>("btnSave").Enabled && !Get<Button>("button1").Enabled);
        }

        [Fact]
        public void RunSearchWithoutTypeOrDriveSaysSoAndDoesNotStart()
        {
            Button run = Get<Button>("btnRunSearch");
            Search(folder, "");
            Assert.StartsWith("You have not selected any file types", boxes.Single());
            Assert.True(run.Enabled);

            Get<ListBox>("checkDrives").ClearSelected();
            Get<TextBox>("txtExtensions").Text = "txt";
            run.PerformClick();
            Assert.StartsWith("You have not selected any drives", boxes.Last());
            Assert.Equal(2, boxes.Count);
            Assert.True(run.Enabled && !Get<Button>("button1").Enabled);
            Assert.Equal("Ready", Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text);
        }

        [Fact]
        public void StopSearchEndsTheWalkAndResetsTheButtons()
        {
            ToolStripStatusLabel status = Get<ToolStripStatusLabel>("toolStripStatusLabel1");
            // A walk of "/" never ends by itself: /proc/self/root leads back to it.
            Search("/", "txt");
            WaitFor(() => status.Text != "Ready");
            Get<Button>("button1").PerformClick();

            Assert.Equal(new[] { "Report stopped while in process." }, boxes);
            Assert.True(Get<Button>("btnRunSearch").Enabled && !Get<Button>("button1").Enabled);
            Assert.True(Get<Button>("btnSave").Enabled && Get<Button>("btnResults").Enabled);
            string folderAtStop = status.Text;
            Pump(() => false, 1);
            Assert.Equal(folderAtStop, status.Text);
        }

        [Fact]
        public void RunSearchAfterStopTakesNothingFromTheStoppedWalk()
        {
            // Long extensions held against every preset keep the stopped walk matching one folder's
            // files for about a second, while the next search runs.
            NewFile("slow/a.txt");
            for (int i = 0; i < 2000; i++) NewFile("slow/" + i + "." + new string('x', 240));
            foreach (string preset in new[] { "checkMusic", "checkImages", "checkVideo", "checkDocuments" })
            {
                Get<CheckBox>(preset).Checked = true;
            }
            string fast = Path.GetDirectoryName(NewFile("fast/a.txt"));
            Search(Path.Combine(folder, "slow"), "");
            WaitFor(() => Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text.EndsWith("slow"));
            Thread.Sleep(100);
            Get<Button>("button1").PerformClick();
            Get<ListBox>("checkDrives").ClearSelected();
            SearchToEnd(fast, "");
            Pump(() => false, 2);

            Assert.Equal(new[] { "txt 1" }, Rows());
            Assert.Equal(new[] { "Report stopped while in process.", "Search Completed!" }, boxes);
        }

        [Fact]
        public void SortByCountIsNumericAndFileTypeIsText()
        {
            // Mono's grid sorts by itself and never raises SortCompare: the test raises it as
            // the grid would, with the string counts that AddMatches writes.
            DataGridView grid = Get<DataGridView>("dataGridView1");
            Func<int, string, string, int?> compare = (column, value1, value2) =>
            {
                var e = new DataGridViewSortCompareEventArgs(grid.Columns[column], value1, value2, 0, 1);
                typeof(DataGridView).GetMethod("OnSortCompare", Private).Invoke(grid, new object[] { e });
                return e.Handled ? e.SortResult : (int?)null;
            };

            Assert.Equal(-1, compare(1, "9", "10"));
            Assert.Equal(1, compare(1, "10", "9"));
            Assert.Equal(0, compare(1, "2", "2"));
            Assert.Null(compare(0, "txt", "doc"));
        }

        [Fact]
        public void ViewDetailedResultsWritesTheReportAndShowsProgress()
        {
            string a = NewFile("a.txt"), b = NewFile("b.txt"), c = NewFile("c.doc");
            SearchToEnd("txt doc");
            string[] before = Directory.GetFiles(Path.GetTempPath(), "*.htm");

            // Mono refuses to open a document with Process.Start; the report is written before it.
            Assert.Throws<Win32Exception>(() => Get<Button>("btnResults").PerformClick());

            string report = File.ReadAllText(Directory.GetFiles(Path.GetTempPath(), "*.htm").Except(before).Single());
            AssertInOrder(report, "<a href = '#doc'>", "<a href = '#txt'>", "<hr>", "<a name = 'doc'>", c, "<a name = 'txt'>", a, b);
            BuildingReport br = Get<BuildingReport>("br");
            Assert.Equal(100, ((ProgressBar)Field(br, typeof(BuildingReport), "progressBar1")).Value);

            // A second report does not wait on the first one's window, whose thread has ended.
            Assert.Throws<Win32Exception>(() => Get<Button>("btnResults").PerformClick());
            Assert.Equal(2, Directory.GetFiles(Path.GetTempPath(), "*.htm").Except(before).Count());
        }

        [Fact]
        public void SaveResultsWritesOneLineAGridRow()
        {
            NewFile("a.txt");
            NewFile("b.txt");
            NewFile("c.doc");
            SearchToEnd("txt doc");
            string csv = Path.Combine(folder, "results.csv");
            answer = box =>
            {
                object dialog = Field(box, box.GetType(), "owner");
                ((ComboBox)Field(dialog, typeof(FileDialog), "fileNameComboBox")).Text = csv;
                ((Button)Field(dialog, typeof(FileDialog), "openSaveButton")).PerformClick();
            };

            Get<Button>("btnSave").PerformClick();

            Assert.Equal(new[] { "\"doc\", 1", "\"txt\", 2" }, File.ReadAllLines(csv).OrderBy(l => l));
        }

        [Fact]
        public void AboutOpensAndItsOKButtonClosesIt()
        {
            Form about = null;
            answer = box => { about = box; box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick(); };
            LinkLabel link = Get<LinkLabel>("linkLabel1");

            typeof(LinkLabel).GetMethod("OnLinkClicked", Private).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });

            Assert.IsType<About>(about);
            Assert.Equal(DialogResult.OK, about.DialogResult);
            string[] texts = about.Controls.Cast<Control>().Select(c => c.Text).ToArray();
            Assert.Contains("What's On My Server?", texts);
            Assert.Contains("Version " + typeof(About).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion, texts);
        }

        [Fact]
        public void SelectedExtensionsTakePresetsInOrderThenTypedWordsAndRepeatsCountOnce()
        {
            NewFile("a.txt");
            SearchToEnd("txt TXT");
            Assert.Equal(new[] { "txt 1" }, Rows());
            Assert.Equal(1, Get<FilesRead>("filesRead").Tables["Files"].Rows.Count);

            Get<CheckBox>("checkImages").Checked = true;
            Get<CheckBox>("checkDocuments").Checked = true;
            Get<TextBox>("txtExtensions").Text = " *.txt  .doc ";
            List<string> list = (List<string>)typeof(Form1).GetMethod("BuildSelectedList", Private).Invoke(form, null);

            Assert.Equal("ABW", list[0]);
            Assert.Equal(list.IndexOf("WRI") + 1, list.IndexOf("ACT"));
            Assert.DoesNotContain("AIFF", list);
            Assert.Equal(new[] { "XPM", "", "", "txt", "", "", "doc" }, list.Skip(list.Count - 7));
        }
    }
}
