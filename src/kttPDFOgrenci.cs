using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using sharpPDF;
using sharpPDF.Enumerators;
using UnityEngine.Networking;

public class kttPDFOgrenci : MonoBehaviour {

    public Text yazdirilan;
    public ygsButonlar yg;
    internal string attacName = "Liste.pdf";

	void Start () {
	
	}

    /// <summary>
    /// Names the file from the current time so each save writes a new file. Dashes are used because
    /// a slash would be read as a directory separator. The report is only built when the test has
    /// fewer than two sections.
    /// </summary>
    public void save()
    {
        string sim = DateTime.Now.ToString("dd-MM-yyyy-HH-mm-ss");
        attacName = sim + "-Ogrenci.pdf";
        if(mydata.ogrenci.test.testBolumler.Bolumlerim.Count >= 2)
        {
        }
        else
        {
            StartCoroutine(CreatePDF());
        }
        
    }
    /// <summary>
    /// Builds a one-page report: the date and title at the top, then the answer-sheet image above a
    /// block of per-section rows.
    /// </summary>
    IEnumerator CreatePDF()
    {
        #region information
        //create a new pdfDocument by specifing the name of the document the creator 
        // name and if it will be compressed or not
        pdfDocument myDoc = new pdfDocument("yenitest", "Me", false);

        //create a page by calling the mydoc.addPage function it returns a new page so declare a pdfpage object
        pdfPage myFirstPage = myDoc.addPage();
        //add text to the created page by calling the addText function
        // the parametes are the text,x,y location, the font to be used and the size in points :)
        #endregion
        #region çizgi
        string theDate = DateTime.Now.ToString("dd/MM/yyyy");

        myFirstPage.addText("" + theDate, 500, 750, predefinedFont.csHelvetica, 15, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("TEST SONUCUM", 22, 750, predefinedFont.csHelveticaOblique, 12, new pdfColor(predefinedColor.csBlack));
        #region bolum bolum
        for (int i = 0; i < mydata.ogrenci.test.testBolumler.Bolumlerim.Count; i++)
        {
            Bolum b = mydata.ogrenci.test.testBolumler.Bolumlerim[i];
            // Each section takes one 10-point row going down from y 380. With three sections the
            // rows sit at 380, 370 and 360. Columns at x 22, 122, 182 and 242 hold the name,
            // correct, wrong and blank counts.
            myFirstPage.addText("" + b.bolumAdi, 22, 380 - i * 10, predefinedFont.csHelveticaOblique, 10, new pdfColor(predefinedColor.csBlack));

            myFirstPage.addText("Dogru  : " + b.bolumDogru, 122, 380 - i * 10, predefinedFont.csHelveticaOblique, 10, new pdfColor(predefinedColor.csBlack));

            myFirstPage.addText("Yanlis : " + b.bolumYanlis, 182, 380 - i * 10, predefinedFont.csHelveticaOblique, 10, new pdfColor(predefinedColor.csBlack));

            myFirstPage.addText("Bos : " + b.bolumBos, 242, 380 - i * 10, predefinedFont.csHelveticaOblique, 10, new pdfColor(predefinedColor.csBlack));
        }
        #endregion
        myFirstPage.addImage(mydata.ogrenci.optik.EncodeToJPG(100), 22, 400, mydata.ogrenci.optik.height, mydata.ogrenci.optik.width);

        #region kaydet ve aç.
        yield return new WaitForSeconds(2);
        yazdirilan.text = "Pdf kaydediliyor...";
        // The file must be written before OpenURL, which opens it from the same persistent-data
        // path.
        myDoc.createPDF(Application.persistentDataPath + "/" + attacName);
        Application.OpenURL(Application.persistentDataPath + "/" + attacName);
        yg.TogglePdfPanel();
        #endregion
        #endregion
    }

    public void onButtonClickKapat()
    {
        yg.TogglePdfPanel();
    }
}
