/*
 * A single Windows Forms dialog that copies pages of one PDF into new PDF files using iTextSharp,
 * in one of three modes: a contiguous page range into one file, a typed list of pages into one
 * file, or every page into its own file in a folder. Opening a PDF reads its page count into the
 * page selectors and proposes an output path, and the mode buttons switch the output box between a
 * file and a folder. Cut validates the input and output, locks the controls, runs the matching
 * extraction method and unlocks everything in a finally block. Stop only disables its own button,
 * and the extraction loops poll that flag between pages while Application.DoEvents keeps the
 * window responsive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace pdfcutter
{
    public class PDFForm : Form
    {
        /// <summary>
        /// Holds designer components; Dispose releases it when the form is disposed.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.GroupBox pdfGroupBox;
        private System.Windows.Forms.TextBox pdfTextBox;
        private System.Windows.Forms.Button pdfButton;

        private System.Windows.Forms.GroupBox optionsGroupBox;
        private System.Windows.Forms.RadioButton rangeRadioButton;
        /// <summary>
        /// The Maximum of this box is set to the page count of the loaded PDF, and the list and
        /// per-page modes use it as the last valid page even though the box itself is only enabled
        /// in range mode.
        /// </summary>
        private System.Windows.Forms.NumericUpDown endNumericUpDown;
        private System.Windows.Forms.Label endLabel;
        /// <summary>
        /// Its Minimum of 1 is used as the first page for the list filter and for the per-page
        /// loops.
        /// </summary>
        private System.Windows.Forms.NumericUpDown startNumericUpDown;

        private System.Windows.Forms.GroupBox outputGroupBox;
        private System.Windows.Forms.Button outputButton;
        private System.Windows.Forms.TextBox outputTextBox;

        private System.Windows.Forms.GroupBox progressGroupBox;
        private System.Windows.Forms.ProgressBar progressBar;

        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Button cutButton;
        private System.Windows.Forms.LinkLabel linkLabel;

        private System.Windows.Forms.OpenFileDialog openFileDialog;
        /// <summary>
        /// Shares the CheckedChanged handler with the other two mode buttons.
        /// </summary>
        private System.Windows.Forms.RadioButton eachRadioButton;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;


        /// <summary>
        /// After a successful parse this box is rewritten to the cleaned, comma-joined page list.
        /// </summary>
        private System.Windows.Forms.TextBox multipleTextBox;
        private System.Windows.Forms.Label startLabel;

        private System.Windows.Forms.RadioButton multipleRadioButton;
        private System.Windows.Forms.Label multipleLabel;
        private System.Windows.Forms.Label eachLabel;
        /// <summary>
        /// Its Enabled state doubles as the run flag: it is enabled while a cut runs, and the
        /// extraction methods stop as soon as it turns false.
        /// </summary>
        private System.Windows.Forms.Button stopButton;

        public PDFForm()
        {
            InitializeComponent();
            // The shared mode handler is called once with null arguments so the enabled state of
            // the page boxes and the output caption match the designer's initial choice before the
            // form is shown.
            rangeRadioButton_CheckedChanged(null, null);
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hands the label's text to the shell, which opens it with whatever handles that kind
            // of address.
            Process.Start(linkLabel.Text);
        }

        private void pdfButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Picking the same file again returns early so the current page range and output path
            // are kept.
            if (pdfTextBox.Text == openFileDialog.FileName)
            {
                return;
            }

            // The path box is cleared first, so if the page count cannot be read no file stays
            // selected. The values are moved to the minimum before the maxima change, and the end
            // value then follows its maximum, so both boxes stay in range.
            pdfTextBox.Text = "";
            startNumericUpDown.Value = startNumericUpDown.Minimum;
            startNumericUpDown.Maximum = 100;
            endNumericUpDown.Value = endNumericUpDown.Minimum;
            endNumericUpDown.Maximum = 100;
            endNumericUpDown.Value = endNumericUpDown.Maximum;

            int NumberOfPages = 0;
            // GetNumberOfPages has already shown an error message when it returns false.
            if (!GetNumberOfPages(openFileDialog.FileName, out NumberOfPages))
            {
                return;
            }
            if (NumberOfPages <= 0)
            {
                MessageBox.Show("No page in PDF file", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Both maxima become the page count and the end box shows the last page; for a 12-page
            // file the range becomes 1 to 12.
            startNumericUpDown.Maximum = NumberOfPages;
            endNumericUpDown.Maximum = NumberOfPages;
            endNumericUpDown.Value = endNumericUpDown.Maximum;

            pdfTextBox.Text = openFileDialog.FileName;

            if (!string.IsNullOrEmpty(pdfTextBox.Text))
            {
                string folder = Path.GetDirectoryName(pdfTextBox.Text);
                // GetDirectoryName of a root file such as C:\a.pdf returns C:\ with the slash
                // already present, so the slash is only added when missing; C:\docs\report.pdf
                // yields C:\docs\report - cutted.pdf in the file modes.
                if (!folder.EndsWith("\\"))
                {
                    folder += "\\";
                }
                if (rangeRadioButton.Checked || multipleRadioButton.Checked)
                {
                    outputTextBox.Text = folder + Path.GetFileNameWithoutExtension(pdfTextBox.Text) + " - cutted.pdf";
                }
                else
                {
                    outputTextBox.Text = folder;
                }
            }
        }

        /// <summary>
        /// Handles CheckedChanged for all three mode buttons, so it runs for the button being
        /// unchecked as well as the one being checked. The caption of outputGroupBox serves as the
        /// current output kind. The output path is only replaced when that kind changes, so
        /// switching between range and list mode keeps a path the user typed.
        /// </summary>
        private void rangeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The page boxes and the list box are only usable when their own mode is selected and
            // the options group is enabled.
            startNumericUpDown.Enabled = (rangeRadioButton.Checked && rangeRadioButton.Enabled && optionsGroupBox.Enabled);
            endNumericUpDown.Enabled = startNumericUpDown.Enabled;

            multipleTextBox.Enabled = (multipleRadioButton.Checked && multipleRadioButton.Enabled && optionsGroupBox.Enabled);

            if (rangeRadioButton.Checked || multipleRadioButton.Checked)
            {
                if (outputGroupBox.Text != "Output File")
                {
                    outputGroupBox.Text = "Output File";
                    outputButton.Text = "Save As";
                    if (!string.IsNullOrEmpty(pdfTextBox.Text))
                    {
                        string folder = Path.GetDirectoryName(pdfTextBox.Text);
                        if (!folder.EndsWith("\\"))
                        {
                            folder += "\\";
                        }
                        outputTextBox.Text = folder + Path.GetFileNameWithoutExtension(pdfTextBox.Text) + " - cutted.pdf";
                    }
                    else
                    {
                        outputTextBox.Text = "";
                    }
                }
            }

            if (eachRadioButton.Checked)
            {
                if (outputGroupBox.Text != "Output Folder")
                {
                    outputGroupBox.Text = "Output Folder";
                    outputButton.Text = "Browse";
                    if (!string.IsNullOrEmpty(pdfTextBox.Text))
                    {
                        string folder = Path.GetDirectoryName(pdfTextBox.Text);
                        if (!folder.EndsWith("\\"))
                        {
                            folder += "\\";
                        }
                        outputTextBox.Text = folder;
                    }
                    else
                    {
                        outputTextBox.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the dialog by the button caption that the mode handler sets: Save As picks a
        /// file, any other caption picks a folder. Both dialogs start from the current text, and
        /// cancelling leaves the box unchanged.
        /// </summary>
        private void outputButton_Click(object sender, EventArgs e)
        {
            if (outputButton.Text == "Save As")
            {
                saveFileDialog.FileName = outputTextBox.Text;
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                outputTextBox.Text = saveFileDialog.FileName;
            }
            else
            {
                folderBrowserDialog.SelectedPath = outputTextBox.Text;
                if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                outputTextBox.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Returns true when the folder exists and a file can be written in it. It shows a message
        /// for an empty or missing folder and for a failed write test, while any other exception
        /// returns false with no message.
        /// </summary>
        private bool CheckOutputFolder(string folder)
        {
            try
            {
                if (string.IsNullOrEmpty(folder))
                {
                    MessageBox.Show("Please input a valid folder.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                if (!folder.EndsWith("\\"))
                {
                    folder += "\\";
                }
                if (!Directory.Exists(folder))
                {
                    MessageBox.Show("The folder \"" + folder + "\" does not exists.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Up to 100 random names are tried to find one that does not exist yet; if all of
                // them are taken, the method returns true without the write test.
                string TempFileName = folder + Path.GetRandomFileName();
                for (int i = 0; i < 100; i++)
                {
                    if (!File.Exists(TempFileName))
                    {
                        break;
                    }
                    TempFileName = folder + Path.GetRandomFileName();
                }

                if (File.Exists(TempFileName))
                {
                    return true;
                }

                try
                {
                    // CreateNew fails rather than overwriting, and writing one byte proves write
                    // access; the test file is deleted afterwards.
                    using (FileStream TempFileStream = new FileStream(TempFileName, FileMode.CreateNew, FileAccess.Write))
                    {
                        TempFileStream.WriteByte(0xFF);
                    }

                    if (File.Exists(TempFileName))
                    {
                        File.Delete(TempFileName);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("You do not have write permission on folder \"" + folder + "\".", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports the page count through the out value and returns true; on any error it shows a
        /// message and returns false with the count left at 0.
        /// </summary>
        private bool GetNumberOfPages(string sourcePdfPath, out int NumberOfPages)
        {
            NumberOfPages = 0;

            try
            {
                PdfReader pdfReader = new PdfReader(openFileDialog.FileName);
                NumberOfPages = pdfReader.NumberOfPages;
                pdfReader.Close();

                return true;
            }
            catch
            {
                MessageBox.Show("Cannot open PDF file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Copies pages startPage to endPage, both included, into a new file that is created or
        /// truncated. The document's page size comes from the start page. On a stop, or on an error
        /// that is shown in a message, it returns false, and the finally block closes the reader,
        /// document and stream in every case.
        /// </summary>
        private bool ExtractPages(string sourcePdfPath, string outputPdfPath, int startPage, int endPage)
        {
            PdfReader pdfReader = null;
            Document outputDocument = null;
            PdfCopy pdfCopyProvider = null;
            PdfImportedPage importedPage = null;
            FileStream outputStream = null;

            try
            {
                pdfReader = new PdfReader(sourcePdfPath);
                outputDocument = new Document(pdfReader.GetPageSizeWithRotation(startPage));
                outputStream = new FileStream(outputPdfPath, FileMode.Create);
                pdfCopyProvider = new PdfCopy(outputDocument, outputStream);
                outputDocument.Open();

                for (int i = startPage; i <= endPage; i++)
                {
                    // Checked before each page, so a stop takes effect between pages and leaves
                    // the pages copied so far.
                    if (!stopButton.Enabled)
                    {
                        return false;
                    }
                    try
                    {
                        // Percentage of pages done: for pages 3 to 7 the third page copied, page
                        // 5, gives 3 / 5 * 100 = 60. The bar is only touched when the value
                        // changes and stays within its range, and DoEvents lets a Stop click be
                        // handled; errors in this block are ignored so they cannot end the copy.
                        int iValue = (int)Math.Round((double)(i - startPage + 1) / (endPage - startPage + 1) * 100);
                        if (progressBar.Value != iValue && iValue >= progressBar.Minimum && iValue <= progressBar.Maximum)
                        {
                            progressBar.Value = iValue;
                            progressBar.Update();
                            Application.DoEvents();
                        }
                    }
                    catch
                    {
                    }

                    importedPage = pdfCopyProvider.GetImportedPage(pdfReader, i);
                    pdfCopyProvider.AddPage(importedPage);
                }

                // Closing the document writes the output; CloseFiles then skips it because it is
                // no longer open.
                outputDocument.Close();
                pdfReader.Close();

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to cut PDF file. " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                CloseFiles(pdfReader, outputDocument, outputStream);
            }
        }

        /// <summary>
        /// Writes one page to its own file, opening the source again for each call. It returns
        /// false without touching any file if a stop was requested, and otherwise follows the same
        /// open, copy and close steps as the range method.
        /// </summary>
        public bool ExtractPage(string sourcePdfPath, string outputPdfPath, int pageNumber)
        {
            PdfReader pdfReader = null;
            Document outputDocument = null;
            PdfCopy pdfCopyProvider = null;
            PdfImportedPage importedPage = null;
            FileStream outputStream = null;

            if (!stopButton.Enabled)
            {
                return false;
            }
            try
            {
                pdfReader = new PdfReader(sourcePdfPath);
                outputDocument = new Document(pdfReader.GetPageSizeWithRotation(pageNumber));
                outputStream = new FileStream(outputPdfPath, FileMode.Create);
                pdfCopyProvider = new PdfCopy(outputDocument, outputStream);
                outputDocument.Open();

                try
                {
                    // Progress is the page number against the page count, so in a 12-page file
                    // page 3 shows 25 percent.
                    int iValue = (int)Math.Round(pageNumber / (double)endNumericUpDown.Maximum * 100);
                    if (progressBar.Value != iValue && iValue >= progressBar.Minimum && iValue <= progressBar.Maximum)
                    {
                        progressBar.Value = iValue;
                        progressBar.Update();
                        Application.DoEvents();
                    }
                }
                catch
                {
                }

                importedPage = pdfCopyProvider.GetImportedPage(pdfReader, pageNumber);
                pdfCopyProvider.AddPage(importedPage);

                outputDocument.Close();
                pdfReader.Close();

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to cut PDF file. " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                CloseFiles(pdfReader, outputDocument, outputStream);
            }
        }

        /// <summary>
        /// Copies the listed pages in the given order, so a list of 2, 11, 8 puts page 11 before
        /// page 8 in the output. The first listed page sets the document's page size; an empty
        /// array makes that lookup throw, which is caught and shown as a failure.
        /// </summary>
        public bool ExtractPages(string sourcePdfPath, string outputPdfPath, int[] extractThesePages)
        {
            PdfReader pdfReader = null;
            Document outputDocument = null;
            PdfCopy pdfCopyProvider = null;
            PdfImportedPage importedPage = null;
            FileStream outputStream = null;

            try
            {
                pdfReader = new PdfReader(sourcePdfPath);
                outputDocument = new Document(pdfReader.GetPageSizeWithRotation(extractThesePages[0]));
                outputStream = new FileStream(outputPdfPath, FileMode.Create);
                pdfCopyProvider = new PdfCopy(outputDocument, outputStream);
                outputDocument.Open();

                int n = 0;
                foreach (int i in extractThesePages)
                {
                    if (!stopButton.Enabled)
                    {
                        return false;
                    }
                    try
                    {
                        n++;
                        // Progress counts items done: with four pages the bar shows 25, 50, 75 and
                        // 100.
                        int iValue = (int)Math.Round((double)n / extractThesePages.Length * 100);
                        if (progressBar.Value != iValue && iValue >= progressBar.Minimum && iValue <= progressBar.Maximum)
                        {
                            progressBar.Value = iValue;
                            progressBar.Update();
                            Application.DoEvents();
                        }
                    }
                    catch
                    {
                    }

                    importedPage = pdfCopyProvider.GetImportedPage(pdfReader, i);
                    pdfCopyProvider.AddPage(importedPage);
                }

                outputDocument.Close();
                pdfReader.Close();

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to cut PDF file. " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                CloseFiles(pdfReader, outputDocument, outputStream);
            }
        }

        /// <summary>
        /// Closes what an extraction opened, also after a stop or a failure. Closing the document
        /// writes the pages copied so far; if that fails, the output stream is still closed.
        /// </summary>
        private void CloseFiles(PdfReader pdfReader, Document outputDocument, FileStream outputStream)
        {
            try
            {
                if (outputDocument != null && outputDocument.IsOpen())
                {
                    outputDocument.Close();
                }
            }
            catch
            {
            }
            if (pdfReader != null)
            {
                pdfReader.Close();
            }
            if (outputStream != null)
            {
                outputStream.Close();
            }
        }

        /// <summary>
        /// Runs a whole cut: checks the input and output, locks the form, extracts in the selected
        /// mode and always restores the controls and progress bar in the finally block. Every early
        /// return after the lock still passes through that block.
        /// </summary>
        private void cutButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(pdfTextBox.Text))
            {
                MessageBox.Show("Please select a PDF file.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The trimmed text is written back so that the later checks and the extraction all use
            // the same path.
            outputTextBox.Text = outputTextBox.Text.Trim();
            if (string.IsNullOrEmpty(outputTextBox.Text))
            {
                MessageBox.Show("Please input an " + outputGroupBox.Text + ".", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (rangeRadioButton.Checked || multipleRadioButton.Checked)
            {
                // The extension check ignores case, and a bare ".pdf" with no file name is
                // rejected, as is a name with characters that are invalid in paths.
                string extension = "";
                try
                {
                    extension = Path.GetExtension(outputTextBox.Text).ToLower();
                }
                catch (ArgumentException)
                {
                }
                if (extension != ".pdf" || string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(outputTextBox.Text)))
                {
                    MessageBox.Show("Please input a valid output PDF file name.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // GetDirectoryName gives the folder part of the chosen file, and CheckOutputFolder
                // has shown its own message when it fails.
                if (!CheckOutputFolder(Path.GetDirectoryName(outputTextBox.Text)))
                {
                    return;
                }
                if (File.Exists(outputTextBox.Text))
                {
                    // Any answer but Yes, including Cancel, stops the cut. A delete that fails
                    // silently is caught by checking whether the file still exists afterwards.
                    if (MessageBox.Show("The output file \"" + outputTextBox.Text + "\" already exists, do you want to overwrite it?", "Question", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                    {
                        return;
                    }
                    try
                    {
                        File.Delete(outputTextBox.Text);
                    }
                    catch
                    {
                    }
                    if (File.Exists(outputTextBox.Text))
                    {
                        MessageBox.Show("Could not overwrite file \"" + outputTextBox.Text + "\".", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }

            if (eachRadioButton.Checked)
            {
                if (!CheckOutputFolder(outputTextBox.Text))
                {
                    return;
                }
                // A slash is appended so that file names can be joined straight onto the folder
                // text.
                if (!outputTextBox.Text.EndsWith("\\"))
                {
                    outputTextBox.Text = outputTextBox.Text + "\\";
                }
            }

            // Disabling the groups and Cut while enabling Stop keeps the settings unchanged during
            // DoEvents calls, and enabling Stop also sets the flag that the extraction loops poll.
            pdfGroupBox.Enabled = false;
            optionsGroupBox.Enabled = false;
            outputGroupBox.Enabled = false;

            cutButton.Enabled = false;
            stopButton.Enabled = true;
            closeButton.Enabled = false;

            progressBar.Value = 0;

            try
            {
                if (rangeRadioButton.Checked)
                {
                    // This check runs after the lock, and its return still passes through the
                    // finally block that unlocks the form.
                    if (startNumericUpDown.Value > endNumericUpDown.Value)
                    {
                        MessageBox.Show("Start page number could not greater than End page number.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    if (!ExtractPages(pdfTextBox.Text, outputTextBox.Text, (int)startNumericUpDown.Value, (int)endNumericUpDown.Value))
                    {
                        return;
                    }

                    // Success is reported only if the output file really exists.
                    if (File.Exists(outputTextBox.Text))
                    {
                        MessageBox.Show("Finished, a cutted PDF file have been successfully created.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }

                if (multipleRadioButton.Checked)
                {
                    multipleTextBox.Text = multipleTextBox.Text.Trim();
                    // Space, comma, period, colon and tab all separate pages. Neighbouring
                    // separators give empty tokens, which fail TryParse and are skipped, as are
                    // words.
                    string[] pages = multipleTextBox.Text.Split(new char[] { ' ', ',' , '.' , ':' , '\t' });
                    List<int> IntPages = new List<int>();
                    int iValue;
                    string multipleTextBoxText = "";

                    try
                    {
                        foreach (string page in pages)
                        {
                            iValue = -1;
                            if (int.TryParse(page, out iValue))
                            {
                                // Pages outside 1 to the page count are dropped and repeated pages
                                // are kept only once, in first-seen order. For a 12-page file, "2,
                                // 11,8 8 99" gives the tokens 2, empty, 11, 8, 8 and 99, keeps 2,
                                // 11 and 8, and shows them back as "2,11,8".
                                if (iValue >= startNumericUpDown.Minimum && iValue <= endNumericUpDown.Maximum && !IntPages.Contains(iValue))
                                {
                                    IntPages.Add(iValue);
                                }
                            }
                        }
                        foreach (int i in IntPages)
                        {
                            if (multipleTextBoxText != "")
                            {
                                multipleTextBoxText += ",";
                            }
                            multipleTextBoxText += i.ToString();
                        }
                    }
                    catch
                    {
                        MessageBox.Show("Please input some valid pages, separated by commas (for example 2,11,8,16).", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // If no valid page remains, nothing is extracted and the user is asked for
                    // pages.
                    if (multipleTextBoxText == "")
                    {
                        MessageBox.Show("Please input some pages, separated by commas (for example 2,11,8,16).", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    multipleTextBox.Text = multipleTextBoxText;
                    if (!ExtractPages(pdfTextBox.Text, outputTextBox.Text, IntPages.ToArray()))
                    {
                        return;
                    }
                    if (File.Exists(outputTextBox.Text))
                    {
                        MessageBox.Show("Finished, a cutted PDF file have been successfully created.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }

                // Per-page mode always covers every page from 1 to the page count, whatever the
                // start and end boxes hold, and names each file after the source with " - " and
                // the page number.
                if (eachRadioButton.Checked)
                {
                    bool bOverwrite = false;
                    string sOutputPdfPath = "";

                    string sOutputPdfFileName = Path.GetFileNameWithoutExtension(pdfTextBox.Text);
                    // A first pass only looks for any existing target file, so the user is asked
                    // once for the whole run instead of once for each page.
                    for (int i = (int)(startNumericUpDown.Minimum); i <= endNumericUpDown.Maximum; i++)
                    {
                        sOutputPdfPath = outputTextBox.Text + sOutputPdfFileName + " - " + i + ".pdf";
                        if (File.Exists(sOutputPdfPath))
                        {
                            bOverwrite = true;
                            break;
                        }
                    }

                    if (bOverwrite)
                    {
                        if (MessageBox.Show("Some output files already exist, output files will be named as \"filename - page\", do you want to overwrite these files?", "Question", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                        {
                            return;
                        }
                        // After a Yes, every existing target file is deleted up front, and the run
                        // stops before extracting if any of them cannot be removed.
                        for (int i = (int)(startNumericUpDown.Minimum); i <= endNumericUpDown.Maximum; i++)
                        {
                            sOutputPdfPath = outputTextBox.Text + sOutputPdfFileName + " - " + i + ".pdf";
                            if (File.Exists(sOutputPdfPath))
                            {
                                try
                                {
                                    File.Delete(sOutputPdfPath);
                                }
                                catch
                                {
                                }
                                if (File.Exists(sOutputPdfPath))
                                {
                                    MessageBox.Show("Could not overwrite file \"" + sOutputPdfPath + "\".", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                            }
                        }
                    }

                    for (int i = (int)(startNumericUpDown.Minimum); i <= endNumericUpDown.Maximum; i++)
                    {
                        sOutputPdfPath = outputTextBox.Text + sOutputPdfFileName + " - " + i + ".pdf";
                        // A stop or a failure ends the loop; files already written stay, and the
                        // finish message is skipped.
                        if (!ExtractPage(pdfTextBox.Text, sOutputPdfPath, i))
                        {
                            return;
                        }
                    }
                    MessageBox.Show("Finished, cutted PDF files have been successfully created.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
                pdfGroupBox.Enabled = true;
                optionsGroupBox.Enabled = true;
                outputGroupBox.Enabled = true;

                cutButton.Enabled = true;
                stopButton.Enabled = false;
                closeButton.Enabled = true;

                progressBar.Value = 0;
            }
        }

        /// <summary>
        /// Only sets the flag; the running extraction notices it at its next check, which it can
        /// only reach through the DoEvents calls made while showing progress.
        /// </summary>
        private void stopButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Do you want to stop cutting?", "Question", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }

            // The finally block of cutButton_Click turns this button off again when the cut ends,
            // so it needs no reset here.
            stopButton.Enabled = false;
        }

        /// <summary>
        /// Disposes the designer container before the base form releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds and lays out all controls. All three mode buttons are wired to the same
        /// CheckedChanged handler, range mode starts selected, both page boxes have a minimum of 1,
        /// and Stop starts disabled so the flag reads as idle until a cut begins.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDFForm));
            this.pdfGroupBox = new System.Windows.Forms.GroupBox();
            this.pdfButton = new System.Windows.Forms.Button();
            this.pdfTextBox = new System.Windows.Forms.TextBox();
            this.optionsGroupBox = new System.Windows.Forms.GroupBox();
            this.eachLabel = new System.Windows.Forms.Label();
            this.multipleLabel = new System.Windows.Forms.Label();
            this.multipleTextBox = new System.Windows.Forms.TextBox();
            this.startLabel = new System.Windows.Forms.Label();
            this.multipleRadioButton = new System.Windows.Forms.RadioButton();
            this.eachRadioButton = new System.Windows.Forms.RadioButton();
            this.endNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.endLabel = new System.Windows.Forms.Label();
            this.startNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.rangeRadioButton = new System.Windows.Forms.RadioButton();
            this.outputGroupBox = new System.Windows.Forms.GroupBox();
            this.outputButton = new System.Windows.Forms.Button();
            this.outputTextBox = new System.Windows.Forms.TextBox();
            this.progressGroupBox = new System.Windows.Forms.GroupBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.closeButton = new System.Windows.Forms.Button();
            this.cutButton = new System.Windows.Forms.Button();
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.stopButton = new System.Windows.Forms.Button();
            this.pdfGroupBox.SuspendLayout();
            this.optionsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.endNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startNumericUpDown)).BeginInit();
            this.outputGroupBox.SuspendLayout();
            this.progressGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // pdfGroupBox
            // 
            this.pdfGroupBox.Controls.Add(this.pdfButton);
            this.pdfGroupBox.Controls.Add(this.pdfTextBox);
            this.pdfGroupBox.Location = new System.Drawing.Point(12, 12);
            this.pdfGroupBox.Name = "pdfGroupBox";
            this.pdfGroupBox.Size = new System.Drawing.Size(360, 52);
            this.pdfGroupBox.TabIndex = 0;
            this.pdfGroupBox.TabStop = false;
            this.pdfGroupBox.Text = "PDF File";
            // 
            // pdfButton
            // 
            this.pdfButton.Location = new System.Drawing.Point(275, 19);
            this.pdfButton.Name = "pdfButton";
            this.pdfButton.Size = new System.Drawing.Size(75, 23);
            this.pdfButton.TabIndex = 0;
            this.pdfButton.Text = "Open";
            this.pdfButton.UseVisualStyleBackColor = true;
            this.pdfButton.Click += new System.EventHandler(this.pdfButton_Click);
            // 
            // pdfTextBox
            // 
            this.pdfTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.pdfTextBox.Location = new System.Drawing.Point(10, 20);
            this.pdfTextBox.Name = "pdfTextBox";
            this.pdfTextBox.ReadOnly = true;
            this.pdfTextBox.Size = new System.Drawing.Size(260, 21);
            this.pdfTextBox.TabIndex = 1;
            // 
            // optionsGroupBox
            // 
            this.optionsGroupBox.Controls.Add(this.eachLabel);
            this.optionsGroupBox.Controls.Add(this.multipleLabel);
            this.optionsGroupBox.Controls.Add(this.multipleTextBox);
            this.optionsGroupBox.Controls.Add(this.startLabel);
            this.optionsGroupBox.Controls.Add(this.multipleRadioButton);
            this.optionsGroupBox.Controls.Add(this.eachRadioButton);
            this.optionsGroupBox.Controls.Add(this.endNumericUpDown);
            this.optionsGroupBox.Controls.Add(this.endLabel);
            this.optionsGroupBox.Controls.Add(this.startNumericUpDown);
            this.optionsGroupBox.Controls.Add(this.rangeRadioButton);
            this.optionsGroupBox.Location = new System.Drawing.Point(12, 74);
            this.optionsGroupBox.Name = "optionsGroupBox";
            this.optionsGroupBox.Size = new System.Drawing.Size(360, 180);
            this.optionsGroupBox.TabIndex = 1;
            this.optionsGroupBox.TabStop = false;
            this.optionsGroupBox.Text = "Split Options";
            // 
            // eachLabel
            // 
            this.eachLabel.AutoSize = true;
            this.eachLabel.Location = new System.Drawing.Point(26, 151);
            this.eachLabel.Name = "eachLabel";
            this.eachLabel.Size = new System.Drawing.Size(287, 12);
            this.eachLabel.TabIndex = 11;
            this.eachLabel.Text = "Output files will be named as \"filename - page\"";
            // 
            // multipleLabel
            // 
            this.multipleLabel.AutoSize = true;
            this.multipleLabel.Location = new System.Drawing.Point(194, 100);
            this.multipleLabel.Name = "multipleLabel";
            this.multipleLabel.Size = new System.Drawing.Size(143, 12);
            this.multipleLabel.TabIndex = 10;
            this.multipleLabel.Text = "(for example 2,11,8,16)";
            // 
            // multipleTextBox
            // 
            this.multipleTextBox.Location = new System.Drawing.Point(28, 97);
            this.multipleTextBox.Name = "multipleTextBox";
            this.multipleTextBox.Size = new System.Drawing.Size(160, 21);
            this.multipleTextBox.TabIndex = 5;
            // 
            // startLabel
            // 
            this.startLabel.AutoSize = true;
            this.startLabel.Location = new System.Drawing.Point(26, 48);
            this.startLabel.Name = "startLabel";
            this.startLabel.Size = new System.Drawing.Size(65, 12);
            this.startLabel.TabIndex = 7;
            this.startLabel.Text = "Start page";
            // 
            // multipleRadioButton
            // 
            this.multipleRadioButton.AutoSize = true;
            this.multipleRadioButton.Location = new System.Drawing.Point(10, 75);
            this.multipleRadioButton.Name = "multipleRadioButton";
            this.multipleRadioButton.Size = new System.Drawing.Size(245, 16);
            this.multipleRadioButton.TabIndex = 4;
            this.multipleRadioButton.Text = "Extract multiple non-contiguous pages";
            this.multipleRadioButton.UseVisualStyleBackColor = true;
            this.multipleRadioButton.CheckedChanged += new System.EventHandler(this.rangeRadioButton_CheckedChanged);
            // 
            // eachRadioButton
            // 
            this.eachRadioButton.AutoSize = true;
            this.eachRadioButton.Location = new System.Drawing.Point(10, 128);
            this.eachRadioButton.Name = "eachRadioButton";
            this.eachRadioButton.Size = new System.Drawing.Size(251, 16);
            this.eachRadioButton.TabIndex = 6;
            this.eachRadioButton.Text = "Extract each page to a standalone file";
            this.eachRadioButton.UseVisualStyleBackColor = true;
            this.eachRadioButton.CheckedChanged += new System.EventHandler(this.rangeRadioButton_CheckedChanged);
            // 
            // endNumericUpDown
            // 
            this.endNumericUpDown.Location = new System.Drawing.Point(211, 46);
            this.endNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.endNumericUpDown.Name = "endNumericUpDown";
            this.endNumericUpDown.Size = new System.Drawing.Size(50, 21);
            this.endNumericUpDown.TabIndex = 3;
            this.endNumericUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // endLabel
            // 
            this.endLabel.AutoSize = true;
            this.endLabel.Location = new System.Drawing.Point(152, 48);
            this.endLabel.Name = "endLabel";
            this.endLabel.Size = new System.Drawing.Size(53, 12);
            this.endLabel.TabIndex = 3;
            this.endLabel.Text = "End page";
            // 
            // startNumericUpDown
            // 
            this.startNumericUpDown.Location = new System.Drawing.Point(94, 44);
            this.startNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.startNumericUpDown.Name = "startNumericUpDown";
            this.startNumericUpDown.Size = new System.Drawing.Size(50, 21);
            this.startNumericUpDown.TabIndex = 2;
            this.startNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // rangeRadioButton
            // 
            this.rangeRadioButton.AutoSize = true;
            this.rangeRadioButton.Checked = true;
            this.rangeRadioButton.Location = new System.Drawing.Point(10, 22);
            this.rangeRadioButton.Name = "rangeRadioButton";
            this.rangeRadioButton.Size = new System.Drawing.Size(167, 16);
            this.rangeRadioButton.TabIndex = 1;
            this.rangeRadioButton.TabStop = true;
            this.rangeRadioButton.Text = "Extract a range of pages";
            this.rangeRadioButton.UseVisualStyleBackColor = true;
            this.rangeRadioButton.CheckedChanged += new System.EventHandler(this.rangeRadioButton_CheckedChanged);
            // 
            // outputGroupBox
            // 
            this.outputGroupBox.Controls.Add(this.outputButton);
            this.outputGroupBox.Controls.Add(this.outputTextBox);
            this.outputGroupBox.Location = new System.Drawing.Point(12, 264);
            this.outputGroupBox.Name = "outputGroupBox";
            this.outputGroupBox.Size = new System.Drawing.Size(360, 52);
            this.outputGroupBox.TabIndex = 2;
            this.outputGroupBox.TabStop = false;
            this.outputGroupBox.Text = "Output File";
            // 
            // outputButton
            // 
            this.outputButton.Location = new System.Drawing.Point(275, 19);
            this.outputButton.Name = "outputButton";
            this.outputButton.Size = new System.Drawing.Size(75, 23);
            this.outputButton.TabIndex = 3;
            this.outputButton.Text = "Save As";
            this.outputButton.UseVisualStyleBackColor = true;
            this.outputButton.Click += new System.EventHandler(this.outputButton_Click);
            // 
            // outputTextBox
            // 
            this.outputTextBox.Location = new System.Drawing.Point(10, 20);
            this.outputTextBox.Name = "outputTextBox";
            this.outputTextBox.Size = new System.Drawing.Size(260, 21);
            this.outputTextBox.TabIndex = 2;
            // 
            // progressGroupBox
            // 
            this.progressGroupBox.Controls.Add(this.progressBar);
            this.progressGroupBox.Location = new System.Drawing.Point(12, 326);
            this.progressGroupBox.Name = "progressGroupBox";
            this.progressGroupBox.Size = new System.Drawing.Size(360, 52);
            this.progressGroupBox.TabIndex = 3;
            this.progressGroupBox.TabStop = false;
            this.progressGroupBox.Text = "Progress";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(10, 20);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(340, 21);
            this.progressBar.TabIndex = 0;
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(297, 388);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 7;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // cutButton
            // 
            this.cutButton.Location = new System.Drawing.Point(135, 388);
            this.cutButton.Name = "cutButton";
            this.cutButton.Size = new System.Drawing.Size(75, 23);
            this.cutButton.TabIndex = 5;
            this.cutButton.Text = "Cut";
            this.cutButton.UseVisualStyleBackColor = true;
            this.cutButton.Click += new System.EventHandler(this.cutButton_Click);
            // 
            // linkLabel
            // 
            this.linkLabel.AutoSize = true;
            this.linkLabel.Location = new System.Drawing.Point(10, 393);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(107, 12);
            this.linkLabel.TabIndex = 8;
            this.linkLabel.TabStop = true;
            this.linkLabel.Text = "www.page-tool.example";
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "pdf";
            this.openFileDialog.Filter = "PDF files (*.pdf)|*.pdf";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "pdf";
            this.saveFileDialog.Filter = "PDF files (*.pdf)|*.pdf";
            // 
            // stopButton
            // 
            this.stopButton.Enabled = false;
            this.stopButton.Location = new System.Drawing.Point(216, 388);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(75, 23);
            this.stopButton.TabIndex = 6;
            this.stopButton.Text = "Stop";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // PDFForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 421);
            this.Controls.Add(this.stopButton);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.cutButton);
            this.Controls.Add(this.linkLabel);
            this.Controls.Add(this.progressGroupBox);
            this.Controls.Add(this.outputGroupBox);
            this.Controls.Add(this.optionsGroupBox);
            this.Controls.Add(this.pdfGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PDFForm";
            this.Text = "PDF Cutter";
            this.pdfGroupBox.ResumeLayout(false);
            this.pdfGroupBox.PerformLayout();
            this.optionsGroupBox.ResumeLayout(false);
            this.optionsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.endNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startNumericUpDown)).EndInit();
            this.outputGroupBox.ResumeLayout(false);
            this.outputGroupBox.PerformLayout();
            this.progressGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
