/*
 * Each test attaches the UI objects a PDF script writes to, calls save, and runs frames until
 * nothing waits. It then opens the one written file with PdfPig and checks its text, images and
 * lines. Written also checks that the file was opened once, under dataPath. Panels carry an
 * Animator whose Visible bool shows whether the panel is open.
 */
using System;
using System.IO;
using System.Linq;
using sharpPDF;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PdfTests : AppTest
{
    /// <summary>
    /// Hash of the Visible parameter, used to read the panel's state.
    /// </summary>
    static readonly int visible = Animator.StringToHash("Visible");
    /// <summary>
    /// The reports print the date in this form, in local time.
    /// </summary>
    readonly string today = DateTime.Now.ToString("dd/MM/yyyy");

    static GameObject Panel()
    {
        GameObject panel = new GameObject("pdfPanel");
        panel.AddComponent<Animator>();
        return panel;
    }

    /// <summary>
    /// One Türkçe section holding the given counts, with totals filled in by ToplamHesapla. The
    /// sheet texture is 240 by 320 pixels, which is the image size checked in the student report.
    /// </summary>
    static OgrenciClass Student(int dogru, int yanlis, int bos)
    {
        OgrenciClass o = new OgrenciClass { test = new Test(), isim = new Texture2D(150, 40, TextureFormat.RGBA32, false), optik = new Texture2D(240, 320, TextureFormat.RGBA32, false) };
        o.test.testBolumler.Bolumlerim.Add(new Bolum { bolumAdi = "Türkçe", bolumDogru = dogru, bolumYanlis = yanlis, bolumBos = bos });
        o.ToplamHesapla();
        return o;
    }

    string Written(string suffix)
    {
        // Exactly one file with this ending must exist.
        string path = Assert.Single(Directory.GetFiles(dataPath, "*" + suffix));
        // The only opened path is that file, joined to dataPath with "/".
        Assert.Equal(new[] { dataPath + "/" + Path.GetFileName(path) }, Engine.Opened);
        return path;
    }

    [Fact]
    public void StudentReportHasTheSheetAndARowPerSection()
    {
        mydata.ogrenci = Student(1, 2, 3);
        kttPDFOgrenci report = new GameObject("pdf").AddComponent<kttPDFOgrenci>();
        report.yazdirilan = Ui<Text>("yazdirilan");
        report.yg = new GameObject("butonlar").AddComponent<ygsButonlar>();
        report.yg.pdfPanel = Panel();

        report.save();
        // Saving finishes over later frames, so the file exists only after RunUntilIdle.
        RunUntilIdle();

        using PdfDocument pdf = PdfDocument.Open(Written("-Ogrenci.pdf"));
        Page page = Assert.Single(pdf.GetPages());
        foreach (string text in new[] { today, "TEST SONUCUM", "Türkçe", "Dogru  : 1", "Yanlis : 2", "Bos : 3" })
            Assert.Contains(text, page.Text);
        IPdfImage optik = Assert.Single(page.GetImages());
        // The sheet image sits at left 22 and bottom 400, drawn at its texture's 240 by 320 size.
        Assert.Equal((22, 400, 240, 320), ((int)optik.BoundingBox.Left, (int)optik.BoundingBox.Bottom, (int)optik.BoundingBox.Width, (int)optik.BoundingBox.Height));
        Assert.True(report.yg.pdfPanel.GetComponent<Animator>().GetBool(visible));
        // Closing clears Visible again.
        report.onButtonClickKapat();
        Assert.False(report.yg.pdfPanel.GetComponent<Animator>().GetBool(visible));
    }

    [Fact]
    public void ClassListPrintsTwentyStudentsAPage()
    {
        kttPDFOgrenciListesi list = new GameObject("pdf").AddComponent<kttPDFOgrenciListesi>();
        list.yazdirilan = Ui<Text>("yazdirilan");
        list.lc = new GameObject("liste").AddComponent<listeControl>();
        list.lc.pdfPanel = Panel();
        // With an empty class list, save is expected to write no PDF.
        list.save();
        RunUntilIdle();
        Assert.Empty(Directory.GetFiles(dataPath, "*.pdf"));

        // Students get 0 to 9 correct answers in turn, with 2 wrong and 1 blank each.
        for (int i = 0; i < 47; i++) mydata.kttOgrenciler.Add(Student(i % 10, 2, 1));
        list.save();
        RunUntilIdle();

        using PdfDocument pdf = PdfDocument.Open(Written("-Liste.pdf"));
        Page[] pages = pdf.GetPages().ToArray();
        // 47 students at one sheet image each fill pages of 20, 20 and 7.
        Assert.Equal(new[] { 20, 20, 7 }, pages.Select(p => p.GetImages().Count()));
        string[] last = pages[2].GetWords().Select(w => w.Text).ToArray();
        Assert.Contains("ÖGRENCI", pages[2].Text);
        // The last page ends at student 47.
        Assert.Contains("47", last);
        Assert.DoesNotContain("48", last);
        // The only word below y 20 is the page number, 3.
        Assert.Equal("3", pages[2].GetWords().Single(w => w.BoundingBox.Bottom < 20).Text);
        // Student 47 (index 46): 6 correct, 2 wrong, 1 blank: net 5.50, points 100 / 9 * 5.5.
        Assert.Contains("5.50", last);
        Assert.Contains("61.11", last);
        Assert.True(list.lc.pdfPanel.GetComponent<Animator>().GetBool(visible));
    }

    [Fact]
    public void ResultsTableIsSavedOpenedAndTheOverlayHidden()
    {
        for (int i = 0; i < 3; i++) mydata.kttOgrenciler.Add(Student(1, 1, 1));
        SimplePDF simple = new GameObject("pdf").AddComponent<SimplePDF>();
        simple.yazdirilan = Ui<Text>("yazdirilan");
        simple.rc = Ui<CanvasGroup>("overlay");
        simple.rc.alpha = 0;
        // save shows the overlay at once, before any frame runs.
        simple.save();
        Assert.Equal((1f, true), (simple.rc.alpha, simple.rc.blocksRaycasts));
        RunUntilIdle();

        using (PdfDocument pdf = PdfDocument.Open(Written(simple.attacName)))
        {
            Page page = Assert.Single(pdf.GetPages());
            foreach (string text in new[] { "TEST SONUÇLARI", today, "No", "Isim", "Dogru", "Yanlis", "Bos", "Net", "Puan" })
                Assert.Contains(text, page.Text);
            Assert.Equal("1", page.GetWords().Single(w => w.BoundingBox.Bottom < 20).Text);
            var lines = page.Paths.Select(p => p.GetBoundingRectangle().Value).ToArray();
            Assert.Equal(10, lines.Length);
            // Eight of the ten paths are vertical column rules at these x positions, all spanning
            // 621 to 712. The other two are wider.
            Assert.Equal(new[] { 19, 49, 258, 298, 338, 378, 408, 448 }, lines.Where(r => r.Width < 1).Select(r => (int)Math.Round(r.Left)));
            Assert.All(lines.Where(r => r.Width < 1), r => Assert.Equal((621, 712), ((int)Math.Round(r.Bottom), (int)Math.Round(r.Top))));
        }
        // After saving, the overlay is hidden and unblocked again, and the text keeps the saving
        // message.
        Assert.Equal(("Pdf kaydediliyor...", 0f, false), (simple.yazdirilan.text, simple.rc.alpha, simple.rc.blocksRaycasts));
    }
}
