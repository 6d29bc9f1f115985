// Stand-in for sharpPDF: pages of texts, lines and JPEG images placed with y counting up from the foot
// of the page, handing on to PdfSharpCore (with SixLabors.ImageSharp for the images).
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using sharpPDF.Enumerators;

namespace sharpPDF.Enumerators
{
    public enum predefinedFont { csHelvetica, csHelveticaBold, csHelveticaOblique }
    public enum predefinedColor { csBlack }
}

namespace sharpPDF
{
    public class pdfColor
    {
        internal XColor color = XColors.Black;
        public pdfColor(predefinedColor color) { }
    }

    public class pdfPage
    {
        readonly XGraphics graphics;
        readonly double pageHeight;

        internal pdfPage(PdfPage page)
        {
            graphics = XGraphics.FromPdfPage(page);
            pageHeight = page.Height.Point;
        }

        internal void Close() => graphics.Dispose();

        /// <summary>Writes the text with its baseline's left end at (x, y).</summary>
        public void addText(string text, int x, int y, predefinedFont font, int fontSize, pdfColor color)
        {
            XFontStyle style = font.ToString().Contains("Bold") ? XFontStyle.Bold : font.ToString().Contains("Oblique") ? XFontStyle.Italic : XFontStyle.Regular;
            XFont f = new XFont("Helvetica", fontSize, style, new XPdfFontOptions(PdfFontEncoding.Unicode));
            graphics.DrawString(text, f, new XSolidBrush(color.color), x, pageHeight - y);
        }

        public void drawLine(int x1, int y1, int x2, int y2) =>
            graphics.DrawLine(XPens.Black, x1, pageHeight - y1, x2, pageHeight - y2);

        /// <summary>Places the JPEG with its lower-left corner at (x, y).</summary>
        public void addImage(byte[] image, int x, int y, int height, int width)
        {
            using XImage img = XImage.FromStream(() => new MemoryStream(image));
            graphics.DrawImage(img, x, pageHeight - y - height, width, height);
        }
    }

    public class pdfDocument
    {
        readonly PdfDocument document = new PdfDocument();
        readonly List<pdfPage> pages = new List<pdfPage>();

        public pdfDocument(string title, string author, bool compressed)
        {
            document.Info.Title = title;
            document.Info.Author = author;
            document.Options.CompressContentStreams = compressed;
        }

        public pdfPage addPage()
        {
            pdfPage page = new pdfPage(document.AddPage());
            pages.Add(page);
            return page;
        }

        public void createPDF(string outputFile)
        {
            pages.ForEach(p => p.Close());
            pages.Clear();
            document.Save(outputFile);
        }
    }
}
