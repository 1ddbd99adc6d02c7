/*
 * Starts the Windows Forms message loop with PDFForm as main window.
 */
using System;
using System.Windows.Forms;

namespace pdfcutter
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new PDFForm());
        }
    }
}
