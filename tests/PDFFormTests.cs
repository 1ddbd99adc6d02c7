/*
 * Tests the PDF cutter window end to end on temporary files: each test gets a fresh folder, a
 * 12-page PDF whose page widths encode page numbers, and a shown form. Private controls and click
 * handlers are reached by reflection. Run calls a handler while a 1 ms UI timer answers, from a
 * queue, the modal windows it opens. Pages reads an output PDF back into source page numbers, so
 * assertions compare page order directly. Tests run one at a time because Run scans the
 * process-wide Application.OpenForms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using pdfcutter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PdfCutter.Tests
{
    /// <summary>
    /// Drives PDFForm as a user would: sets its controls, calls the handler that a control's event
    /// calls, and answers each modal window the handler opens from a timer.
    /// </summary>
    public class PDFFormTests : IDisposable
    {
        /// <summary>
        /// Reaches the form's private controls and handlers, and private fields of the dialog
        /// forms.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own random folder and form,
        /// and Dispose removes both.
        /// </summary>
        private readonly string folder;
        private readonly string pdf;
        private readonly PDFForm form;

        public PDFFormTests()
        {
            folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // Expected output names such as "doc - cutted.pdf" and "doc - 5.pdf" follow from this
            // file name.
            pdf = MakePdf("doc.pdf", 12);
            form = new PDFForm();
            // Mono's file dialogs otherwise start in the Desktop folder, and say so when it is missing.
            Control<FileDialog>("openFileDialog").InitialDirectory = folder;
            Control<FileDialog>("saveFileDialog").InitialDirectory = folder;
            // Shown, and pending messages processed, before any test reads or drives the controls.
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
            // Recursive delete also removes every output file the test wrote.
            Directory.Delete(folder, true);
        }

        /// <summary>Page i is 100 + 10 * i points wide, so the width tells which page it is.</summary>
        private string MakePdf(string name, int pages)
        {
            string path = Path.Combine(folder, name);
            // The first page takes this 110-point size, which is page 1's width; later sizes are
            // set before NewPage so they apply to the page it starts.
            Document document = new Document(new Rectangle(110, 200));
            PdfWriter.GetInstance(document, new FileStream(path, FileMode.Create));
            document.Open();
            for (int i = 1; i <= pages; i++)
            {
                document.SetPageSize(new Rectangle(100 + 10 * i, 200));
                if (i > 1)
                {
                    document.NewPage();
                }
                // iTextSharp ignores NewPage on a page with no content, so each page gets a
                // paragraph; for example page 3 ends up 130 points wide.
                document.Add(new Paragraph(i.ToString()));
            }
            document.Close();
            return path;
        }

        /// <summary>The pages of a PDF file, each given by its number in doc.pdf.</summary>
        private static int[] Pages(string path)
        {
            PdfReader reader = new PdfReader(path);
            int[] pages = new int[reader.NumberOfPages];
            for (int i = 1; i <= pages.Length; i++)
            {
                // Reader pages count from 1; a 170-point width gives (170 - 100) / 10 = 7.
                pages[i - 1] = ((int)reader.GetPageSize(i).Width - 100) / 10;
            }
            reader.Close();
            return pages;
        }

        private static object Field(object target, string name)
        {
            // Private fields declared on a base class are not returned for a derived type, so the
            // search climbs from the runtime type until some class declares the name.
            for (Type type = target.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Private);
                if (field != null)
                {
                    return field.GetValue(target);
                }
            }
        }

        private T Control<T>(string name)
        {
            return (T)Field(form, name);
        }

        private void Call(string handler)
        {
            // A null sender and EventArgs.Empty stand in for the control's event; an exception the
            // handler throws arrives wrapped in TargetInvocationException.
            typeof(PDFForm).GetMethod(handler, Private).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Calls a handler of the form. Each modal window it opens takes the next answer: a
        /// DialogResult for a message box, a path for a file dialog; an Action is posted at the
        /// first tick that finds no modal window open. A window with no answer left is cancelled.
        /// Returns the texts of the message boxes shown.
        /// </summary>
        private List<string> Run(string handler, params object[] answers)
        {
            List<string> shown = new List<string>();
            Queue<object> queue = new Queue<object>(answers);
            // A closing window can still be visible at the next tick; remembering it keeps it from
            // taking a second answer.
            HashSet<Form> answered = new HashSet<Form>();
            // A Windows Forms timer ticks through the UI message loop, so it keeps ticking inside
            // the modal loop of a dialog that the handler shows.
            Timer timer = new Timer();
            timer.Interval = 1;
            timer.Tick += delegate
            {
                Form modal = null;
                // If several windows qualify, the last one in OpenForms is answered.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (open != form && open.Visible && !answered.Contains(open))
                    {
                        modal = open;
                    }
                }
                if (modal == null)
                {
                    if (queue.Count > 0 && queue.Peek() is Action)
                    {
                        // Posted, not called, so that the timer ticks again inside what it opens.
                        form.BeginInvoke((Action)queue.Dequeue());
                    }
                    return;
                }
                answered.Add(modal);
                // An Action at the head is not a window's answer, so the window is cancelled and
                // the Action stays for a tick with no window open.
                object answer = queue.Count > 0 && !(queue.Peek() is Action) ? queue.Dequeue() : DialogResult.Cancel;
                // The message box form's class is matched by name and its text read from a private
                // field, since neither is public.
                if (modal.GetType().Name == "MessageBoxForm")
                {
                    shown.Add((string)Field(modal, "msgbox_text"));
                }
                if (answer is string)
                {
                    // A path is typed into whichever of the form's two dialogs owns this window,
                    // then its open or save button is clicked, as a user would.
                    foreach (string name in new[] { "openFileDialog", "saveFileDialog" })
                    {
                        FileDialog dialog = Control<FileDialog>(name);
                        if (Field(dialog, "form") == modal)
                        {
                            ((ComboBox)Field(dialog, "fileNameComboBox")).Text = (string)answer;
                            ((Button)Field(dialog, "openSaveButton")).PerformClick();
                        }
                    }
                }
                else
                {
                    // Setting DialogResult on a modal form closes it and makes ShowDialog return
                    // that value.
                    modal.DialogResult = (DialogResult)answer;
                }
            };
            timer.Start();
            try
            {
                // Returns only after the handler and every window it opened have returned.
                Call(handler);
            }
            finally
            {
                // Disposed even when the handler throws, so the timer cannot answer windows in a
                // later test.
                timer.Dispose();
            }
            // A leftover answer means a window the test expected never opened.
            Assert.Empty(queue);
            return shown;
        }

        private void Open(string path)
        {
            // A readable PDF opens without any message box.
            Assert.Empty(Run("pdfButton_Click", path));
        }

        [Fact]
        public void FormOpensWithItsTitle()
        {
            Assert.True(form.Visible);
            Assert.Equal("PDF Cutter", form.Text);
        }

        [Fact]
        public void OpenFillsPageInputsAndSuggestsOutputName()
        {
            Open(pdf);
            NumericUpDown start = Control<NumericUpDown>("startNumericUpDown");
            NumericUpDown end = Control<NumericUpDown>("endNumericUpDown");
            Assert.Equal(pdf, Control<TextBox>("pdfTextBox").Text);
            // Start begins at 1, end at the last page, and both limits equal the 12 pages.
            Assert.Equal(new decimal[] { 1, 12, 12, 12 }, new[] { start.Value, start.Maximum, end.Value, end.Maximum });
            Assert.Equal(folder + "\\doc - cutted.pdf", Control<TextBox>("outputTextBox").Text);

            string text = Path.Combine(folder, "text.pdf");
            File.WriteAllText(text, "not a PDF");
            // The path goes to the open dialog and OK to the error box; the rejected file leaves
            // the PDF box empty.
            Assert.Equal(new[] { "Cannot open PDF file" }, Run("pdfButton_Click", text, DialogResult.OK));
            Assert.Equal("", Control<TextBox>("pdfTextBox").Text);
        }

        [Fact]
        public void SplitModeSwitchesOutputAndInputs()
        {
            Open(pdf);
            Control<RadioButton>("eachRadioButton").Checked = true;
            Assert.Equal("Output Folder", Control<GroupBox>("outputGroupBox").Text);
            Assert.Equal("Browse", Control<Button>("outputButton").Text);
            // Each-page mode shows the folder with a trailing backslash instead of a file name.
            Assert.Equal(folder + "\\", Control<TextBox>("outputTextBox").Text);
            Assert.False(Control<NumericUpDown>("startNumericUpDown").Enabled);
            Assert.False(Control<TextBox>("multipleTextBox").Enabled);

            Control<RadioButton>("multipleRadioButton").Checked = true;
            Assert.Equal("Output File", Control<GroupBox>("outputGroupBox").Text);
            Assert.Equal("Save As", Control<Button>("outputButton").Text);
            Assert.Equal(folder + "\\doc - cutted.pdf", Control<TextBox>("outputTextBox").Text);
            Assert.False(Control<NumericUpDown>("endNumericUpDown").Enabled);
            Assert.True(Control<TextBox>("multipleTextBox").Enabled);

            Control<RadioButton>("rangeRadioButton").Checked = true;
            Assert.True(Control<NumericUpDown>("startNumericUpDown").Enabled);
            Assert.True(Control<NumericUpDown>("endNumericUpDown").Enabled);
            Assert.False(Control<TextBox>("multipleTextBox").Enabled);
        }

        [Fact]
        public void SaveAsPutsChosenFileIntoOutputBox()
        {
            string chosen = Path.Combine(folder, "chosen.pdf");
            Assert.Empty(Run("outputButton_Click", chosen));
            Assert.Equal(chosen, Control<TextBox>("outputTextBox").Text);
        }

        [Fact]
        public void CutRangeCopiesThosePagesInOrder()
        {
            Open(pdf);
            string output = Control<TextBox>("outputTextBox").Text;
            Control<NumericUpDown>("startNumericUpDown").Value = 8;
            Control<NumericUpDown>("endNumericUpDown").Value = 7;
            // Start 8 after end 7 is refused before any file is written, and the options stay
            // usable with stop disabled.
            Assert.Equal(new[] { "Start page number could not greater than End page number." }, Run("cutButton_Click", DialogResult.OK));
            Assert.False(File.Exists(output));
            Assert.True(Control<Button>("cutButton").Enabled && Control<GroupBox>("optionsGroupBox").Enabled);
            Assert.False(Control<Button>("stopButton").Enabled);

            Control<NumericUpDown>("startNumericUpDown").Value = 3;
            Assert.Equal(new[] { "Finished, a cutted PDF file have been successfully created." }, Run("cutButton_Click", DialogResult.OK));
            // Range 3 to 7 is inclusive: five pages.
            Assert.Equal(new[] { 3, 4, 5, 6, 7 }, Pages(output));
        }

        [Fact]
        public void CutListCopiesValidPagesInTypedOrder()
        {
            Open(pdf);
            string output = Control<TextBox>("outputTextBox").Text;
            Control<RadioButton>("multipleRadioButton").Checked = true;
            TextBox list = Control<TextBox>("multipleTextBox");
            list.Text = "0 99 x";
            // 0 and 99 lie outside pages 1 to 12 and x is no number, so no page is left to cut.
            Assert.Equal(new[] { "Please input some pages, separated by commas (for example 2,11,8,16)." }, Run("cutButton_Click", DialogResult.OK));
            Assert.False(File.Exists(output));

            list.Text = "2, 11,8,8,99";
            Assert.Single(Run("cutButton_Click", DialogResult.OK));
            // The repeated 8 and out-of-range 99 are dropped, and the box is rewritten without
            // spaces.
            Assert.Equal("2,11,8", list.Text);
            Assert.Equal(new[] { 2, 11, 8 }, Pages(output));
        }

        [Fact]
        public void CutEachPageWritesOneFilePerPage()
        {
            Open(pdf);
            Control<RadioButton>("eachRadioButton").Checked = true;
            string existing = Path.Combine(folder, "doc - 5.pdf");
            File.WriteAllText(existing, "old");
            // The only message is the overwrite question; No cancels the whole cut, so the old
            // file stays and no page file is written.
            Assert.Single(Run("cutButton_Click", DialogResult.No));
            Assert.Equal("old", File.ReadAllText(existing));
            Assert.False(File.Exists(Path.Combine(folder, "doc - 1.pdf")));

            Assert.Equal(new[] { "Some output files already exist, output files will be named as \"filename - page\", do you want to overwrite these files?", "Finished, cutted PDF files have been successfully created." }, Run("cutButton_Click", DialogResult.Yes, DialogResult.OK));
            for (int i = 1; i <= 12; i++)
            {
                Assert.Equal(new[] { i }, Pages(Path.Combine(folder, "doc - " + i + ".pdf")));
            }
        }

        [Fact]
        public void StopEndsRunningCutAfterYes()
        {
            Open(pdf);
            Control<RadioButton>("eachRadioButton").Checked = true;
            // Stays -1 unless the stop action ran.
            int written = -1;
            Action stop = () =>
            {
                Call("stopButton_Click");
                written = Directory.GetFiles(folder, "doc - *").Length;
            };
            // The stop action runs at a tick with no window open and shows the stop question; No
            // lets the cut go on to all 12 files and the finish box, two messages in all.
            Assert.Equal(2, Run("cutButton_Click", stop, DialogResult.No, DialogResult.OK).Count);
            Assert.Equal(12, Directory.GetFiles(folder, "doc - *").Length);

            foreach (string file in Directory.GetFiles(folder, "doc - *"))
            {
                File.Delete(file);
            }
            // Yes ends the cut; files counted right after the stop number between 1 and 11, and
            // none are added later.
            Assert.Equal(new[] { "Do you want to stop cutting?" }, Run("cutButton_Click", stop, DialogResult.Yes));
            Assert.InRange(written, 1, 11);
            Assert.Equal(written, Directory.GetFiles(folder, "doc - *").Length);

            // A stopped cut into one file closes it, with the pages copied before the stop.
            Open(MakePdf("long.pdf", 400));
            // 400 space-separated pages give the stop time to land mid-cut in list mode.
            Control<TextBox>("multipleTextBox").Text = string.Join(" ", Enumerable.Range(1, 400));
            foreach (string mode in new[] { "rangeRadioButton", "multipleRadioButton" })
            {
                Control<RadioButton>(mode).Checked = true;
                string output = Control<TextBox>("outputTextBox").Text;
                Assert.Equal(new[] { "Do you want to stop cutting?" }, Run("cutButton_Click", stop, DialogResult.Yes));
                // Between 1 and 399 pages shows the cut stopped partway yet left a readable file.
                Assert.InRange(Pages(output).Length, 1, 399);
                File.Delete(output);
            }
        }

        [Fact]
        public void CloseClosesTheForm()
        {
            // No answers are needed; a shown non-modal form is disposed when closed.
            Run("closeButton_Click");
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void CutRefusesMissingOrBadInputs()
        {
            TextBox output = Control<TextBox>("outputTextBox");
            // Checked before any other input, with no PDF opened yet.
            Assert.Equal(new[] { "Please select a PDF file." }, Run("cutButton_Click", DialogResult.OK));
            Open(pdf);
            // Whitespace alone counts as no output file.
            output.Text = "  ";
            Assert.Equal(new[] { "Please input an Output File." }, Run("cutButton_Click", DialogResult.OK));
            output.Text = Path.Combine(folder, "out.txt");
            Assert.Equal(new[] { "Please input a valid output PDF file name." }, Run("cutButton_Click", DialogResult.OK));
            string missing = Path.Combine(folder, "missing");
            output.Text = Path.Combine(missing, "out.pdf");
            // The message names the folder with a trailing backslash.
            Assert.Equal(new[] { "The folder \"" + missing + "\\\" does not exists." }, Run("cutButton_Click", DialogResult.OK));

            output.Text = Path.Combine(folder, "out.pdf");
            File.WriteAllText(output.Text, "old");
            // No to the overwrite question leaves the existing output untouched.
            Assert.Single(Run("cutButton_Click", DialogResult.No));
            Assert.Equal("old", File.ReadAllText(output.Text));
        }
    }
}
