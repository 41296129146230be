/*
 * Finds files by extension on the chosen drives and shows a count per extension, with an HTML
 * listing and a CSV export of the counts. btnRunSearch_Click builds the extension and drive lists,
 * then starts a thread that runs RunSearch, which walks each drive depth-first through the
 * recursive ParseDirectory. Each directory's status text and matches are handed to the UI thread
 * with Invoke, where AddMatches records the files in the FilesRead table and updates the grid
 * counts. The stop flag, set by the Stop button or by closing the form, makes the walk unwind.
 * btnResults_Click later turns the table into an HTML file while a second thread keeps a progress
 * window alive until report_done is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Data;
using System.Threading;

namespace WhatsOnMyServer2
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before the first window is created; Application.Run then blocks
            // until Form1 is closed.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }

    /// <summary>
    /// The single window of the program; its fields carry search state between the UI thread, the
    /// search thread and the progress thread.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Rebuilt on the UI thread for each run before the search thread starts, and then only
        /// read by ParseDirectory on that thread.
        /// </summary>
        List<string> selectedExtensions;
        /// <summary>
        /// Root paths of the drives picked in checkDrives, taken from the items' text, for example
        /// C:\.
        /// </summary>
        List<string> driveList;
        /// <summary>
        /// Set by button1_Click and Form1_FormClosing and cleared at the start of each run;
        /// ParseDirectory and RunSearch test it to cut the walk short.
        /// </summary>
        bool stop;
        /// <summary>
        /// Kept after the walk ends so the next run can Join it; joining a thread that has finished
        /// returns at once.
        /// </summary>
        Thread searchThread;
        /// <summary>
        /// Receives one row per matched file (Filename, Extension) from AddMatches and is the only
        /// source for the HTML report.
        /// </summary>
        FilesRead filesRead;
        /// <summary>
        /// Assigned on the progress thread by ShowProgressDialog, cleared by btnResults_Click and
        /// read by GetHTMLOutput on the UI thread.
        /// </summary>
        BuildingReport br;
        
        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every logical drive is listed with no readiness check; a drive that can't be listed just
        /// yields no files, because ParseDirectory swallows the listing error.
        /// </summary>
        private void PopulateDriveList()
        {
            DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            foreach(DriveInfo drive in drives)
            {
                checkDrives.Items.Add(drive.RootDirectory);
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            PopulateDriveList();
            // Column 1 holds the counts; AddMatches writes them as text such as "3" and reads them
            // back with int.Parse.
            dataGridView1.Columns[1].ValueType = typeof(int);
        }

        /// <summary>
        /// Handles SortCompare for both grid columns: when both cells parse as integers they are
        /// ordered by value, otherwise the handler returns with Handled unset and the grid compares
        /// the text. Example: "9" and "10" as text put "10" first; here int2 = 10 &gt; int1 = 9
        /// gives -1, so 9 comes first. An extension made only of digits, such as "001", is compared
        /// by value too.
        /// </summary>
        private void CustomSort(object sender, DataGridViewSortCompareEventArgs e)
        {
            int int1 = 0;
            int int2 = 0;
           
            // Try to convert the values in the cells to integers.
            if (!int.TryParse(e.CellValue1.ToString(), out int1))
            {
                // If the conversion fails, exit and let the
                // DataGridView control handle the sorting for
                // this column.
                return;
            }
            // A single non-numeric cell is enough to fall back to the grid's own text comparison.
            if (!int.TryParse(e.CellValue2.ToString(), out int2))
            {
                return;
            }

            // If the integer values are the same, they sort as equal.
            if (int1 == int2)
            {
                e.SortResult = 0;
            }
            // Otherwise compare the integer value.
            else if (int2 > int1)
            {
                // A negative result places CellValue1 before CellValue2.
                e.SortResult = -1;
            }
            else
            {
                e.SortResult = 1;
            }
            // Prevent the DataGridView control from sorting the
            // items in this column using the standard
            // string comparison algorithm.
            e.Handled = true;
        }

        /// <summary>
        /// Presets are added in order, then custom extensions. Entries are not deduplicated;
        /// ParseDirectory stops at a file's first match, so a duplicate counts it once.
        /// </summary>
        private List<string> BuildSelectedList()
        {
            List<string> extensions = new List<string>();
            #region Music
                // Each preset adds its whole block when its box is checked, so checking Music and
                // Video adds MNG and RM twice.
                if (checkMusic.Checked)
                {
                    // Uncompressed Audio
                    extensions.Add("AIFF");
                    extensions.Add("AU");
                    extensions.Add("CDDA");
                    extensions.Add("IFF-8SVX");
                    extensions.Add("RAW");
                    extensions.Add("WAV");

                    // Lossless Audio
                    extensions.Add("FLAC");
                    extensions.Add("LA");
                    extensions.Add("PAC");
                    extensions.Add("M4A");
                    extensions.Add("APE");
                    extensions.Add("RKA");
                    extensions.Add("SHN");
                    extensions.Add("TTA");
                    extensions.Add("WV");
                    extensions.Add("WMA");

                    // Lossy Audio
                    extensions.Add("MP2");
                    extensions.Add("MP3");
                    extensions.Add("OGG");
                    extensions.Add("GSM");
                    extensions.Add("WMA");
                    extensions.Add("AAC");
                    extensions.Add("MPC");
                    extensions.Add("VQF");
                    extensions.Add("RA");
                    extensions.Add("RM");
                    extensions.Add("OTS");
                    extensions.Add("SWA");
                    extensions.Add("VOX");
                    extensions.Add("VOC");
                    extensions.Add("DWD");
                    extensions.Add("SMP");
                    extensions.Add("CUST");

                    // MIDI File Formats & Extensions
                    extensions.Add("MID");
                    extensions.Add("MUS");
                    extensions.Add("SIB");
                    extensions.Add("GYM");
                    extensions.Add("VGM");
                    extensions.Add("PSF");
                    extensions.Add("NSF");

                    // Tracker Files & Extensions
                    extensions.Add("MOD");
                    extensions.Add("PTB");
                    extensions.Add("S3M");
                    extensions.Add("XM");
                    extensions.Add("IT");
                    extensions.Add("MT2");
                    extensions.Add("MNG");
                    extensions.Add("PSF");

                    // Misc Music Files & Extensions
                    extensions.Add("RMJ");
                    extensions.Add("SPC");
                    extensions.Add("NIFF");
                    extensions.Add("YM");
                    extensions.Add("JAM");
                }
            #endregion 

            #region Documents
                if (checkDocuments.Checked)
                {
                    extensions.Add("ABW");
                    extensions.Add("AFP");
                    extensions.Add("ANS");
                    extensions.Add("ASC");
                    extensions.Add("AWW");
                    extensions.Add("CSV");
                    extensions.Add("CWK");
                    extensions.Add("DOC");
                    extensions.Add("DOCX");
                    extensions.Add("DOT");
                    extensions.Add("DOTX");
                    extensions.Add("EGT");
                    extensions.Add("FTM");
                    extensions.Add("FTX");
                    extensions.Add("HTML");
                    extensions.Add("HWP");
                    extensions.Add("LWP");
                    extensions.Add("MCW");
                    extensions.Add("NB");
                    extensions.Add("NBP");
                    extensions.Add("ODT");
                    extensions.Add("OTT");
                    extensions.Add("PAGES");
                    extensions.Add("PAP");
                    extensions.Add("RTF");
                    extensions.Add("SDW");
                    extensions.Add("STW");
                    extensions.Add("SXW");
                    // Entry case does not matter: ParseDirectory lowercases both sides before
                    // comparing, so "tex" and "TEX" match alike.
                    extensions.Add("tex");
                    extensions.Add("info");
                    extensions.Add("TXT");
                    extensions.Add("UOML");
                    extensions.Add("WPD");
                    extensions.Add("WPS");
                    extensions.Add("WPT");
                    extensions.Add("WRD");
                    extensions.Add("WRF");
                    extensions.Add("WRI");
                }
            #endregion

            #region Videos
                if (checkVideo.Checked)
                {
                    extensions.Add("AAF");
                    extensions.Add("3GP");
                    extensions.Add("ASF");
                    extensions.Add("AVCHD");
                    extensions.Add("AVI");
                    extensions.Add("DSH");
                    extensions.Add("FLV");
                    extensions.Add("M1V");
                    extensions.Add("M2V");
                    extensions.Add("SWF");
                    extensions.Add("FLA");
                    extensions.Add("FLR");
                    extensions.Add("MKV");
                    extensions.Add("WRAP");
                    extensions.Add("MNG");
                    extensions.Add("MOV");
                    extensions.Add("MPEG");
                    extensions.Add("MPG");
                    extensions.Add("MPE");
                    extensions.Add("MP4");
                    extensions.Add("MXF");
                    extensions.Add("NSV");
                    extensions.Add("OGM");
                    extensions.Add("Tarkin");
                    // Entries are matched only against the text after a file's last dot, so this
                    // one matches a file such as clip.theora.
                    extensions.Add("Theora");
                    extensions.Add("RM");
                    extensions.Add("SVI");
                    extensions.Add("SMI");
                    extensions.Add("WMV");
                }
            #endregion

            #region Images
                if (checkImages.Checked)
                {
                    extensions.Add("ACT");
                    extensions.Add("BMP");
                    extensions.Add("CIT");
                    extensions.Add("CPT");
                    extensions.Add("CUT");
                    extensions.Add("DDS");
                    extensions.Add("DIB");
                    extensions.Add("DjVu");
                    extensions.Add("EGT");
                    extensions.Add("Exif");
                    extensions.Add("GIF");
                    extensions.Add("ICNS");
                    extensions.Add("ICO");
                    extensions.Add("IFF");
                    extensions.Add("ilbm");
                    extensions.Add("lbm");
                    extensions.Add("JNG");
                    extensions.Add("JPEG");
                    extensions.Add("JFIF");
                    extensions.Add("jpg");
                    extensions.Add("JP2");
                    extensions.Add("LBM");
                    extensions.Add("MAX");
                    extensions.Add("MIFF");
                    extensions.Add("MNG");
                    extensions.Add("MSP");
                    extensions.Add("NITF");
                    extensions.Add("OTA");
                    extensions.Add("PBM");
                    extensions.Add("PC1");
                    extensions.Add("PC2");
                    extensions.Add("PC3");
                    extensions.Add("PCF");
                    extensions.Add("PCX");
                    extensions.Add("PDN");
                    extensions.Add("PGM");
                    extensions.Add("PI1");
                    extensions.Add("PI2");
                    extensions.Add("PI3");
                    extensions.Add("PICT");
                    extensions.Add("PCT");
                    extensions.Add("PNG");
                    extensions.Add("PNM");
                    extensions.Add("PPM");
                    extensions.Add("PSB");
                    extensions.Add("PSD");
                    extensions.Add("PDD");
                    extensions.Add("PSP");
                    extensions.Add("PX");
                    extensions.Add("PXR");
                    extensions.Add("QFX");
                    extensions.Add("RAW");
                    extensions.Add("RLE");
                    extensions.Add("SCT");
                    extensions.Add("SGI");
                    extensions.Add("RGB");
                    extensions.Add("INT");
                    extensions.Add("BW");
                    extensions.Add("TGA");
                    extensions.Add("targa");
                    extensions.Add("icb");
                    extensions.Add("vda");
                    extensions.Add("vst");
                    extensions.Add("pix");
                    extensions.Add("TIFF");
                    extensions.Add("tif");
                    extensions.Add("XBM");
                    extensions.Add("XCF");
                    extensions.Add("XPM");
                }
            #endregion

                // Stars and dots become spaces before splitting, so "txt doc wmv" gives three
                // entries and "*.txt" gives "txt". Split keeps the empty tokens left by the
                // replaced characters, and those are added too.
                string extensionString = txtExtensions.Text.Trim();
                if (extensionString != "")
                {
                    extensionString = extensionString.Replace('*', ' ');
                    extensionString = extensionString.Replace('.', ' ');
                    string[] extStrings = extensionString.Split(' ');
                    foreach (string ext in extStrings)
                    {
                        extensions.Add(ext);
                    }
                }                
            return extensions;
        }

        /// <summary>
        /// SelectionMode is MultiSimple, so each selected index is one drive; the item's text is
        /// the root path shown in the list.
        /// </summary>
        private List<string> BuildDriveList()
        {
            List<string> drives = new List<string>();
            foreach(int index in checkDrives.SelectedIndices)
            {
                drives.Add(checkDrives.Items[index].ToString());
            }
            return drives;
        }

        /// <summary>
        /// Signature used with Invoke to move status text from the search thread onto the UI
        /// thread.
        /// </summary>
        public delegate void WorkingOnDirectory(string path);
        /// <summary>
        /// Runs on the UI thread; RunSearch also uses it to show the final "Report Completed" text.
        /// </summary>
        private void OnDirectoryChange(string path)
        {
            toolStripStatusLabel1.Text = path;
        }

        /// <summary>
        /// Depth-first walk of one directory: shows its path, lists its files and subdirectories,
        /// hands this level's matches to the UI, then recurses into each subdirectory. Recursion
        /// depth follows the folder nesting. Because Invoke is synchronous, the walk waits for the
        /// UI thread twice per directory.
        /// </summary>
        private void ParseDirectory(string directory)
        {
            string[] files = null;
            string[] dirs = null;
            List<string> matches = new List<string>();

            if (!stop)
            {
                try
                {
                    WorkingOnDirectory dlg = new WorkingOnDirectory(OnDirectoryChange);
                    // Invoke blocks until OnDirectoryChange has run; the empty catch absorbs
                    // failures such as the form's handle being gone after it closed.
                    this.Invoke(dlg, new Object[] { directory });
                }
                catch
                {
                }
            }

            // Tested again after the status update so a stop pressed meanwhile ends this call
            // before any disk access.
            if (stop)
            {
                return;
            }

            try
            {
                // Both listings share one try: if GetFiles throws, as for a denied folder, dirs
                // also stays null and the subtree is skipped; if only GetDirectories throws, the
                // files here are still matched but nothing below is walked.
                files = System.IO.Directory.GetFiles(directory);
                dirs = System.IO.Directory.GetDirectories(directory);
            }
            catch 
            { 
            }

            try
            {
                if (files != null)
                {
                    foreach (string file in files)
                    {
                        int i = file.LastIndexOf('.');
                        if (i != -1)
                        {
                            // Everything after the last dot, e.g. C:\music\song.Mp3 gives "Mp3",
                            // which lowercases to "mp3" and matches "MP3". A dot in a folder name
                            // with no dot in the file name, as in C:\a.b\readme, gives "b\readme",
                            // which matches no list entry.
                            string extension = file.Substring(i + 1);

                            // The first match ends the loop. MNG, PSF, RM, RAW and WMA are
                            // listed more than once in the presets, as is anything repeated in
                            // the text box, and such a file is still added and counted once.
                            foreach (string ext in selectedExtensions)
                            {
                                if (extension.ToLower() == ext.ToLower())
                                {
                                    matches.Add(file);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch 
            { 
            }

            // The batch is sent even when empty; AddMatches then does nothing. Invoking it keeps
            // the DataTable and the grid touched only from the UI thread.
            if (!stop)
            {
                try
                {
                    AddFilesToList dlg = new AddFilesToList(AddMatches);
                    this.Invoke(dlg, new Object[] { matches });
                }
                catch
                { 
                }
            }

            // Subdirectories are walked after this level's matches were posted, so counts grow in
            // pre-order; once stop is set each further call returns at its start.
            if (dirs != null)
            {
                foreach (string dir in dirs)
                {
                    ParseDirectory(dir);
                }
            }
        }

        public delegate void AddFilesToList(List<string> files);  
        /// <summary>
        /// Runs on the UI thread. Each file gets a row in the Files table and bumps its extension's
        /// count in the grid, found by a linear scan. Example: song.MP3 then clip.mp3 first add the
        /// row ("mp3", "1") and then raise it to "2", since the key is lowercased.
        /// </summary>
        private void AddMatches(List<string> matches)
        {
            bool extensionCreated;
            int iExt;
            string ext;
            DataRow newRow;
            DataGridViewRow newDataGridRow;

            foreach (string file in matches)
            {
                extensionCreated = false;
                iExt = file.LastIndexOf('.');
                // ParseDirectory passes only names containing a dot, so iExt is never -1 here.
                ext = file.Substring(iExt+1).ToLower();

                // Add this file to the master table
                newRow = filesRead.Tables["Files"].NewRow();
                newRow["Filename"] = file;
                newRow["Extension"] = ext;
                filesRead.Tables["Files"].Rows.Add(newRow);
              
                // Because we are going to sort the datagricview, we can't count on the ext always being row 0 - 1
                // So change our search method to work on any sort order.
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    if(row.Cells[0].Value.ToString() == ext)
                    {
                        // The count is kept as text, so it is parsed, incremented and written back
                        // as a string.
                        row.Cells[1].Value = (int.Parse(row.Cells[1].Value.ToString()) + 1).ToString();
                        extensionCreated = true;
                        break;
                    }
                }

                if (!extensionCreated)
                {
                    // AllowUserToAddRows is false, so the last row is the one just added rather
                    // than the grid's empty new-row line, even while the grid is sorted.
                    dataGridView1.Rows.Add();
                    newDataGridRow = dataGridView1.Rows[dataGridView1.Rows.Count - 1];
                    newDataGridRow.Cells[0].Value = ext;
                    newDataGridRow.Cells[1].Value = "1";
                }
            }
        }

        public delegate void SearchCompleted();
        /// <summary>
        /// Body of the search thread. It walks the drives in list order and checks stop between
        /// them; a stopped run returns without the final status text and OnSearchCompleted, leaving
        /// the buttons as button1_Click set them.
        /// </summary>
        private void RunSearch()
        {
            // If the drives to search and/or extensions to search is null, bail out here
            // because there is nothing to search.
            if (driveList == null || selectedExtensions == null)
            {
                return;
            }
            foreach (string drive in driveList)
            {
                ParseDirectory(drive);
                if (stop)
                {
                    return;
                }
            }
            WorkingOnDirectory dlg = new WorkingOnDirectory(OnDirectoryChange);
            this.Invoke(dlg, new Object[] { "Report Completed"});
            // OnSearchCompleted shows a modal message box, so this Invoke, and the thread with it,
            // waits until the user closes it.
            this.Invoke(new SearchCompleted(OnSearchCompleted));
        }
        
        private void btnRunSearch_Click(object sender, EventArgs e)
        {
            // A fresh FilesRead is created for each run so the HTML report only holds files from
            // this search. It is created before validation, so a search rejected for having no
            // input still clears the previous report data. A stopped walk is first let unwind, as
            // it no longer calls the UI, so that it sees stop and adds nothing to this search.
            if (searchThread != null)
            {
                // While the previous walk is still unwinding, the UI thread waits here.
                searchThread.Join();
            }
            filesRead = new FilesRead();
            stop = false;
            // Build a list of all the extensions to search on.
            selectedExtensions = BuildSelectedList();
            driveList = BuildDriveList();
            if (selectedExtensions.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("You have not selected any file types to search.  Please select from the presets above or supply manual extensions.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if(driveList.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("You have not selected any drives to search.  Please select one or more drives above.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            } 
            // The grid is cleared only after both checks pass, so a rejected run still shows the
            // previous counts.
            dataGridView1.Rows.Clear();

            ThreadStart threadStart = new ThreadStart(RunSearch);
            searchThread = new Thread(threadStart);
            // A new Thread is a foreground thread by default, so the process keeps running until
            // the walk returns; closing the form sets stop to end it.
            searchThread.Start();
            // Only Stop stays usable while the walk runs; Save and Results come back through
            // OnSearchCompleted or button1_Click.
            btnRunSearch.Enabled = false;
            button1.Enabled = true;
            btnSave.Enabled = false;
            btnResults.Enabled = false;
        }

        /// <summary>
        /// Reached through Invoke from RunSearch, so it runs on the UI thread.
        /// </summary>
        private void OnSearchCompleted()
        {
            System.Windows.Forms.MessageBox.Show("Search Completed!", "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
            btnResults.Enabled = true;
            btnSave.Enabled = true;
            btnRunSearch.Enabled = true;
            button1.Enabled = false;
        }

        /// <summary>
        /// The walk notices the flag at its next directory.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            stop = true;
        }

        /// <summary>
        /// Resets the buttons at once, though the walk may still be unwinding; a new run then waits
        /// for it in btnRunSearch_Click. Save and Results use whatever was collected before the
        /// stop.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            stop = true;
            btnRunSearch.Enabled = true;
            button1.Enabled = false;
            btnSave.Enabled = true;
            btnResults.Enabled = true;
            System.Windows.Forms.MessageBox.Show("Report stopped while in process.", "Report Stopped", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public delegate void UpdateProgress(int percentage);

        /// <summary>
        /// Sorting by Extension then Filename puts each extension in one contiguous run, so each
        /// gets one anchor. Example: rows (jpg, a.jpg), (mp3, b.mp3), (mp3, c.mp3) give header
        /// links "jpg | mp3 |" and a body with a jpg heading over a.jpg, then an mp3 heading over
        /// b.mp3 and c.mp3.
        /// </summary>
        private string GetHTMLOutput()
        {
            StringBuilder htmlHeader = new StringBuilder();
            StringBuilder htmlContentData = new StringBuilder();

            DataView dataView = new DataView(filesRead.Tables["Files"]);
            dataView.Sort = "Extension, Filename";

            // Add some basic data to our report header
            htmlHeader.Append("<html><head><title>What's On My Server? -IXMEBEX Software Developments</title></head><body><h1>What's On My Server?</h1><a href = 'http://www.norneren.example/products/'>http://www.norneren.example/products</a><br><br><b>Report Generated " + System.DateTime.Now + "</b><br>This is a report of the files that were found on " + System.Net.Dns.GetHostName() + ".<br><br>\n");
 
            // Loop through our selected DataTable and build up an A HREF tag list, as well as our Content.
            string lastExtension = "";
            int counter = 0;
            foreach (DataRowView row in dataView)
            {
                counter++;
                // br is assigned by the progress thread, which is started just before this method
                // runs. It can still be null, or not yet shown, for the first rows, and those rows
                // send no progress.
                if (br != null && br.IsHandleCreated)
                {
                    // Example: row 50 of 200 gives 50 / 200 * 100 = 25. The Count is at least 1
                    // inside the loop, so there is no division by zero. br.Invoke is served by the
                    // DoEvents loop on the progress thread.
                    br.Invoke(new UpdateProgress(br.SetProgress), new Object[] { (Int32)((float)counter / dataView.Count * 100) });
                }                    
                if (row["Extension"].ToString() != lastExtension)
                {
                    lastExtension = row["Extension"].ToString();
                    htmlContentData.Append("<br><a name = '");
                    htmlContentData.Append(WebUtility.HtmlEncode(lastExtension));
                    htmlContentData.Append("'><b>");
                    htmlContentData.Append(WebUtility.HtmlEncode(lastExtension));
                    htmlContentData.Append("</b></a><br><br>\n");

                    htmlHeader.Append("<a href = '#");
                    htmlHeader.Append(WebUtility.HtmlEncode(lastExtension));
                    htmlHeader.Append("'>"); 
                    htmlHeader.Append(WebUtility.HtmlEncode(lastExtension));
                    htmlHeader.Append("</a> |\n");
                }
                // File names are HTML-encoded, as other users may put markup characters in them.
                htmlContentData.Append(WebUtility.HtmlEncode(row["Filename"].ToString()));
                htmlContentData.Append("<br>\n");                

            }

            htmlContentData.Append("</body></html>");

            // The content part already ends with the closing body and html tags, so the header, a
            // rule and the content join into one document.
            return htmlHeader.ToString() + "<hr>" + htmlContentData.ToString();
        }

        /// <summary>
        /// Builds the report on the UI thread while a separate thread shows the progress window,
        /// writes it to a new temp file per click, then opens that file. The whole HTML string is
        /// built in memory before anything is written.
        /// </summary>
        private void btnResults_Click(object sender, EventArgs e)
        {
            Guid reportGuid = Guid.NewGuid();

            // GetTempPath ends with a directory separator, so plain concatenation forms a valid
            // path; the new Guid keeps each report's file name distinct.
            string tempPath = Path.GetTempPath() + reportGuid.ToString() + ".htm";

            // Must be cleared before the thread starts, or its loop would end at once, since the
            // last report left it true.
            report_done = false;
            // The last report's window has no thread left to run SetProgress.
            br = null;
            ThreadStart threadStart = new ThreadStart(ShowProgressDialog);
            Thread thread = new Thread(threadStart);
            thread.Start();


            try
            {
                using (StreamWriter sw = new StreamWriter(tempPath))
                {
                    sw.WriteLine(GetHTMLOutput());
                }
            }
            finally
            {
                // This flag ends the loop in ShowProgressDialog, also when the report failed. The
                // loop also ends the progress thread, and with it the window that the thread created.
                report_done = true;
            }

            Process.Start(tempPath);
        }

        bool report_done;
        /// <summary>
        /// Runs on its own thread, which thereby owns the window and must pump its messages:
        /// DoEvents serves painting and the Invoke calls from GetHTMLOutput, and Sleep(0) yields
        /// the rest of the time slice. When report_done turns true the loop ends and the thread
        /// returns.
        /// </summary>
        public void ShowProgressDialog()
        {
            br = new BuildingReport();
            br.Show();
         
            do
            {
                Application.DoEvents();
                Thread.Sleep(0);
            } while (!report_done);
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // ShowDialog blocks until the About window is closed.
            About a = new About();
            a.ShowDialog();
        }

        /// <summary>
        /// Writes the grid, not the file table, so the CSV has one line per extension, in the
        /// grid's current order. Example: a row mp3 / 12 becomes "mp3", 12. Cancelling the dialog
        /// writes nothing.
        /// </summary>
        private void SaveResults()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Comma Separated(*.csv)|*.csv";
            DialogResult result = dialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                Stream stream = dialog.OpenFile();
                StreamWriter sw = new StreamWriter(stream);

                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    sw.WriteLine("\"" + row.Cells[0].Value.ToString() + "\", " + row.Cells[1].Value.ToString());
                }

                // Closing the writer also closes the stream returned by OpenFile.
                sw.Close();
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveResults();
        }

        #region Generated Code
            /// <summary>
            /// Required designer variable.
            /// </summary>
            private System.ComponentModel.IContainer components = null;

            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
            protected override void Dispose( bool disposing )
            {
                // InitializeComponent never creates components, so it stays null here and only the
                // base Dispose runs.
                if( disposing && components != null )
                {
                    components.Dispose();
                }
                base.Dispose( disposing );
            }

            #region Windows Form Designer generated code
                /// <summary>
                /// Required method for Designer support - do not modify
                /// the contents of this method with the code editor.
                /// </summary>
                private void InitializeComponent()
                {
                    this.label1 = new System.Windows.Forms.Label();
                    this.txtExtensions = new System.Windows.Forms.TextBox();
                    this.label2 = new System.Windows.Forms.Label();
                    this.checkMusic = new System.Windows.Forms.CheckBox();
                    this.checkImages = new System.Windows.Forms.CheckBox();
                    this.checkVideo = new System.Windows.Forms.CheckBox();
                    this.checkDocuments = new System.Windows.Forms.CheckBox();
                    this.btnRunSearch = new System.Windows.Forms.Button();
                    this.dataGridView1 = new System.Windows.Forms.DataGridView();
                    this.FileType = new System.Windows.Forms.DataGridViewTextBoxColumn();
                    this.FileCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
                    this.btnSave = new System.Windows.Forms.Button();
                    this.label3 = new System.Windows.Forms.Label();
                    this.label4 = new System.Windows.Forms.Label();
                    this.btnResults = new System.Windows.Forms.Button();
                    this.checkDrives = new System.Windows.Forms.ListBox();
                    this.statusStrip1 = new System.Windows.Forms.StatusStrip();
                    this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
                    this.label5 = new System.Windows.Forms.Label();
                    this.button1 = new System.Windows.Forms.Button();
                    this.linkLabel1 = new System.Windows.Forms.LinkLabel();
                    ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
                    this.statusStrip1.SuspendLayout();
                    this.SuspendLayout();
                    // 
                    // label1
                    // 
                    this.label1.AutoSize = true;
                    this.label1.Location = new System.Drawing.Point(7, 106);
                    this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
                    this.label1.Name = "label1";
                    this.label1.Size = new System.Drawing.Size(247, 13);
                    this.label1.TabIndex = 0;
                    this.label1.Text = "Other Extensions to Search (Separate with spaces)";
                    // 
                    // txtExtensions
                    // 
                    this.txtExtensions.Location = new System.Drawing.Point(30, 140);
                    this.txtExtensions.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.txtExtensions.Name = "txtExtensions";
                    this.txtExtensions.Size = new System.Drawing.Size(271, 20);
                    this.txtExtensions.TabIndex = 5;
                    // 
                    // label2
                    // 
                    this.label2.AutoSize = true;
                    this.label2.Location = new System.Drawing.Point(7, 35);
                    this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
                    this.label2.Name = "label2";
                    this.label2.Size = new System.Drawing.Size(94, 13);
                    this.label2.TabIndex = 2;
                    this.label2.Text = "Presets to Search:";
                    // 
                    // checkMusic
                    // 
                    this.checkMusic.AutoSize = true;
                    this.checkMusic.Location = new System.Drawing.Point(30, 51);
                    this.checkMusic.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.checkMusic.Name = "checkMusic";
                    this.checkMusic.Size = new System.Drawing.Size(78, 17);
                    this.checkMusic.TabIndex = 1;
                    this.checkMusic.Text = "Music Files";
                    this.checkMusic.UseVisualStyleBackColor = true;
                    // 
                    // checkImages
                    // 
                    this.checkImages.AutoSize = true;
                    this.checkImages.Location = new System.Drawing.Point(30, 73);
                    this.checkImages.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.checkImages.Name = "checkImages";
                    this.checkImages.Size = new System.Drawing.Size(60, 17);
                    this.checkImages.TabIndex = 3;
                    this.checkImages.Text = "Images";
                    this.checkImages.UseVisualStyleBackColor = true;
                    // 
                    // checkVideo
                    // 
                    this.checkVideo.AutoSize = true;
                    this.checkVideo.Location = new System.Drawing.Point(135, 51);
                    this.checkVideo.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.checkVideo.Name = "checkVideo";
                    this.checkVideo.Size = new System.Drawing.Size(58, 17);
                    this.checkVideo.TabIndex = 2;
                    this.checkVideo.Text = "Videos";
                    this.checkVideo.UseVisualStyleBackColor = true;
                    // 
                    // checkDocuments
                    // 
                    this.checkDocuments.AutoSize = true;
                    this.checkDocuments.Location = new System.Drawing.Point(135, 73);
                    this.checkDocuments.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.checkDocuments.Name = "checkDocuments";
                    this.checkDocuments.Size = new System.Drawing.Size(80, 17);
                    this.checkDocuments.TabIndex = 4;
                    this.checkDocuments.Text = "Documents";
                    this.checkDocuments.UseVisualStyleBackColor = true;
                    // 
                    // btnRunSearch
                    // 
                    this.btnRunSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    this.btnRunSearch.Location = new System.Drawing.Point(116, 288);
                    this.btnRunSearch.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.btnRunSearch.Name = "btnRunSearch";
                    this.btnRunSearch.Size = new System.Drawing.Size(92, 30);
                    this.btnRunSearch.TabIndex = 7;
                    this.btnRunSearch.Text = "Run Search";
                    this.btnRunSearch.UseVisualStyleBackColor = true;
                    this.btnRunSearch.Click += new System.EventHandler(this.btnRunSearch_Click);
                    // 
                    // dataGridView1
                    // 
                    this.dataGridView1.AllowUserToAddRows = false;
                    this.dataGridView1.AllowUserToDeleteRows = false;
                    this.dataGridView1.AllowUserToOrderColumns = true;
                    this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
                    this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FileType,
            this.FileCount});
                    this.dataGridView1.Location = new System.Drawing.Point(312, 10);
                    this.dataGridView1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.dataGridView1.Name = "dataGridView1";
                    this.dataGridView1.RowTemplate.Height = 24;
                    this.dataGridView1.ShowEditingIcon = false;
                    this.dataGridView1.Size = new System.Drawing.Size(308, 274);
                    this.dataGridView1.TabIndex = 8;
                    this.dataGridView1.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.CustomSort);
                    // 
                    // FileType
                    // 
                    this.FileType.HeaderText = "File Type";
                    this.FileType.Name = "FileType";
                    this.FileType.ReadOnly = true;
                    // 
                    // FileCount
                    // 
                    this.FileCount.HeaderText = "Count";
                    this.FileCount.Name = "FileCount";
                    this.FileCount.ReadOnly = true;
                    // 
                    // btnSave
                    // 
                    this.btnSave.Enabled = false;
                    this.btnSave.Location = new System.Drawing.Point(501, 290);
                    this.btnSave.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.btnSave.Name = "btnSave";
                    this.btnSave.Size = new System.Drawing.Size(119, 26);
                    this.btnSave.TabIndex = 10;
                    this.btnSave.Text = "Save Results (CSV)";
                    this.btnSave.UseVisualStyleBackColor = true;
                    this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
                    // 
                    // label3
                    // 
                    this.label3.AutoSize = true;
                    this.label3.Location = new System.Drawing.Point(7, 7);
                    this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
                    this.label3.Name = "label3";
                    this.label3.Size = new System.Drawing.Size(287, 13);
                    this.label3.TabIndex = 10;
                    this.label3.Text = "Use this to find what types of files are stored on your server.";
                    // 
                    // label4
                    // 
                    this.label4.AutoSize = true;
                    this.label4.Location = new System.Drawing.Point(7, 173);
                    this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
                    this.label4.Name = "label4";
                    this.label4.Size = new System.Drawing.Size(93, 13);
                    this.label4.TabIndex = 11;
                    this.label4.Text = "Drives To Search:";
                    // 
                    // btnResults
                    // 
                    this.btnResults.Enabled = false;
                    this.btnResults.Location = new System.Drawing.Point(350, 290);
                    this.btnResults.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.btnResults.Name = "btnResults";
                    this.btnResults.Size = new System.Drawing.Size(147, 26);
                    this.btnResults.TabIndex = 9;
                    this.btnResults.Text = "View Detailed Results";
                    this.btnResults.UseVisualStyleBackColor = true;
                    this.btnResults.Click += new System.EventHandler(this.btnResults_Click);
                    // 
                    // checkDrives
                    // 
                    this.checkDrives.FormattingEnabled = true;
                    this.checkDrives.Location = new System.Drawing.Point(30, 189);
                    this.checkDrives.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.checkDrives.Name = "checkDrives";
                    this.checkDrives.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
                    this.checkDrives.Size = new System.Drawing.Size(271, 95);
                    this.checkDrives.TabIndex = 15;
                    // 
                    // statusStrip1
                    // 
                    this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
                    this.statusStrip1.Location = new System.Drawing.Point(0, 327);
                    this.statusStrip1.Name = "statusStrip1";
                    this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 10, 0);
                    this.statusStrip1.Size = new System.Drawing.Size(628, 22);
                    this.statusStrip1.SizingGrip = false;
                    this.statusStrip1.TabIndex = 16;
                    this.statusStrip1.Text = "statusStrip1";
                    // 
                    // toolStripStatusLabel1
                    // 
                    this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
                    this.toolStripStatusLabel1.Size = new System.Drawing.Size(39, 17);
                    this.toolStripStatusLabel1.Text = "Ready";
                    // 
                    // label5
                    // 
                    this.label5.AutoSize = true;
                    this.label5.Location = new System.Drawing.Point(28, 124);
                    this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
                    this.label5.Name = "label5";
                    this.label5.Size = new System.Drawing.Size(116, 13);
                    this.label5.TabIndex = 17;
                    this.label5.Text = "Example:   txt doc wmv";
                    // 
                    // button1
                    // 
                    this.button1.Enabled = false;
                    this.button1.Location = new System.Drawing.Point(213, 288);
                    this.button1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.button1.Name = "button1";
                    this.button1.Size = new System.Drawing.Size(87, 30);
                    this.button1.TabIndex = 18;
                    this.button1.Text = "Stop Search";
                    this.button1.UseVisualStyleBackColor = true;
                    this.button1.Click += new System.EventHandler(this.button1_Click);
                    // 
                    // linkLabel1
                    // 
                    this.linkLabel1.AutoSize = true;
                    this.linkLabel1.Location = new System.Drawing.Point(7, 297);
                    this.linkLabel1.Name = "linkLabel1";
                    this.linkLabel1.Size = new System.Drawing.Size(44, 13);
                    this.linkLabel1.TabIndex = 19;
                    this.linkLabel1.TabStop = true;
                    this.linkLabel1.Text = "About...";
                    this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
                    // 
                    // Form1
                    // 
                    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                    this.ClientSize = new System.Drawing.Size(628, 349);
                    this.Controls.Add(this.linkLabel1);
                    this.Controls.Add(this.button1);
                    this.Controls.Add(this.label5);
                    this.Controls.Add(this.statusStrip1);
                    this.Controls.Add(this.checkDrives);
                    this.Controls.Add(this.btnResults);
                    this.Controls.Add(this.label4);
                    this.Controls.Add(this.label3);
                    this.Controls.Add(this.btnSave);
                    this.Controls.Add(this.dataGridView1);
                    this.Controls.Add(this.btnRunSearch);
                    this.Controls.Add(this.checkDocuments);
                    this.Controls.Add(this.checkVideo);
                    this.Controls.Add(this.checkImages);
                    this.Controls.Add(this.checkMusic);
                    this.Controls.Add(this.label2);
                    this.Controls.Add(this.txtExtensions);
                    this.Controls.Add(this.label1);
                    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
                    this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
                    this.MaximizeBox = false;
                    this.Name = "Form1";
                    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                    this.Text = "What\'s On My Server?";
                    this.Load += new System.EventHandler(this.Form1_Load);
                    this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
                    ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
                    this.statusStrip1.ResumeLayout(false);
                    this.statusStrip1.PerformLayout();
                    this.ResumeLayout(false);
                    this.PerformLayout();

                }
            #endregion

        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Free-text extensions that BuildSelectedList adds after the presets.
        /// </summary>
        private System.Windows.Forms.TextBox txtExtensions;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkMusic;
        private System.Windows.Forms.CheckBox checkImages;
        private System.Windows.Forms.CheckBox checkVideo;
        private System.Windows.Forms.CheckBox checkDocuments;
        private System.Windows.Forms.Button btnRunSearch;
        /// <summary>
        /// Two read-only columns, FileType and FileCount; its SortCompare event goes to CustomSort.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnResults;
        private System.Windows.Forms.DataGridViewTextBoxColumn FileType;
        private System.Windows.Forms.DataGridViewTextBoxColumn FileCount;
        /// <summary>
        /// A ListBox with MultiSimple selection, so each click toggles one drive on or off.
        /// </summary>
        private System.Windows.Forms.ListBox checkDrives;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// The "Stop Search" button; it is enabled only while a search runs and its Click goes to
        /// button1_Click.
        /// </summary>
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.LinkLabel linkLabel1;
        #endregion
    }
}
