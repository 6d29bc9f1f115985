/*
 * Builds a one-page PDF table of test results with sharpPDF and opens it. save shows the blocking
 * overlay, stamps the file name and starts CreatePDF. CreatePDF creates the document and starts
 * WriteNewPage, which draws the title, date, column headers and a grid sized by the number of
 * students. It then waits before writing the file to persistentDataPath, opening it and hiding the
 * overlay.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using sharpPDF;
using sharpPDF.Enumerators;


public class SimplePDF : MonoBehaviour
{
    public Text yazdirilan;
    /// <summary>
    /// Overlay shown while the PDF is made. alpha and blocksRaycasts are switched together so it
    /// both appears and blocks input.
    /// </summary>
    public CanvasGroup rc;
    /// <summary>
    /// File name under persistentDataPath; save replaces it with a timestamped name.
    /// </summary>
    internal string attacName = "Liste.pdf";
    

    void Start()
    {
    }

    /// <summary>
    /// Shows the overlay, sets a timestamped file name and starts CreatePDF; the file name uses a
    /// 24-hour clock.
    /// </summary>
    public void save()
    {
        rc.alpha = 1;
        rc.blocksRaycasts = true;
        string DateString = System.DateTime.Now.ToString("dd-MM-yyyy-HH-mm-ss");
        attacName = DateString + "-Liste.pdf";
        StartCoroutine(CreatePDF());


    }

    /// <summary>
    /// Finishes only after the file exists, then waits another 100 seconds.
    /// </summary>
    IEnumerator waitforme()
    {
        bool dosyaVarmi = false;
        // Checks once a frame until the file exists.
        while (!dosyaVarmi)
        {
            if (File.Exists(Application.persistentDataPath + "/" + attacName))
            {
                dosyaVarmi = true;
            }
            yield return null;
        }

        yield return new WaitForSeconds(100);
    }


    public IEnumerator WriteNewPage(pdfDocument myDoc, int start, int sayfa, int ogrenciSayisi)
    {
        pdfPage myFirstPage = myDoc.addPage();

        string theTime = System.DateTime.Now.ToString("hh:mm:ss");
        string theDate = System.DateTime.Now.ToString("dd/MM/yyyy");

        // PDF coordinates grow upward, so y 10 puts the page number at the bottom, and y 730 and
        // 750 put the title and date at the top.
        myFirstPage.addText(sayfa.ToString(), 580, 10, predefinedFont.csHelvetica, 8, new pdfColor(predefinedColor.csBlack));

        myFirstPage.addText("TEST SONUÇLARI", 10, 730, predefinedFont.csHelvetica, 15, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText(theDate, 500, 750, predefinedFont.csHelvetica, 15, new pdfColor(predefinedColor.csBlack));

        myFirstPage.drawLine(19, 712, 448, 712);
        myFirstPage.addText("No", 22, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Isim", 52, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Dogru", 261, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Yanlis", 301, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Bos", 341, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Net", 381, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Puan", 421, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));

        myFirstPage.drawLine(19, 698, 448, 698);
        int start_x = 23;
        int y_artis = 25;
        
        int i = 0;

        int number = start + 1;
        int sayi = start;

        while (i < ogrenciSayisi)
        {
            i++;
            number++;
            sayi++;
        }

        // The grid reaches 25 points lower per extra student. With 3 students, every vertical line
        // ends at 671 - 25*2 = 621; with 0 students, it ends at 671 + 25 = 696.
        ogrenciSayisi--;

        // Eight vertical lines bound the seven columns No, Isim, Dogru, Yanlis, Bos, Net and Puan.
        myFirstPage.drawLine(19, 712, 19, 671- (y_artis*ogrenciSayisi));
        myFirstPage.drawLine(49, 712, 49, 671 - (y_artis * ogrenciSayisi));
        myFirstPage.drawLine(258, 712, 258, 671 - (y_artis * ogrenciSayisi));
        myFirstPage.drawLine(298, 712, 298, 671 - (y_artis * ogrenciSayisi));
        myFirstPage.drawLine(338, 712, 338, 671 - (y_artis * ogrenciSayisi));
        myFirstPage.drawLine(378, 712, 378, 671 - (y_artis * ogrenciSayisi));
        myFirstPage.drawLine(408, 712, 408, 671 - (y_artis * ogrenciSayisi));
        myFirstPage.drawLine(448, 712, 448, 671 - (y_artis * ogrenciSayisi));




        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// Adds the results page, saves the document to persistentDataPath under attacName, then opens
    /// it and hides the overlay.
    /// </summary>
    IEnumerator CreatePDF()
    {

        rc.alpha = 1;
        rc.blocksRaycasts = true;
        pdfDocument myDoc = new pdfDocument("yenitest", "Me", false);
        // StartCoroutine runs WriteNewPage up to its first yield before returning, so the page is
        // already added when the two-second wait begins.
        StartCoroutine(WriteNewPage(myDoc, 0, 1, mydata.kttOgrenciler.Count));

        yield return new WaitForSeconds(2);

        yazdirilan.text = "Pdf kaydediliyor...";
        // The write and the OpenURL call use the same persistentDataPath plus attacName path.
        myDoc.createPDF(Application.persistentDataPath + "/" + attacName);
        Application.OpenURL(Application.persistentDataPath + "/" + attacName);
        rc.alpha = 0;
        rc.blocksRaycasts = false;
    }

    /// <summary>
    /// Hides the overlay without touching the PDF.
    /// </summary>
    public void onButtonClickKapat()
    {
        rc.alpha = 0;
        rc.blocksRaycasts = false;
    }

}
