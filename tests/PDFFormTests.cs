using System.Windows.Forms;
using pdfcutter;
using Xunit;

namespace PdfCutter.Tests
{
    public class PDFFormTests
    {
        [Fact]
        public void FormOpensWithItsTitle()
        {
            using (PDFForm form = new PDFForm())
            {
                form.Show();
                Application.DoEvents();
                Assert.True(form.Visible);
                Assert.Equal("PDF Cutter", form.Text);
            }
        }
    }
}
