/*
 * Exports the student list in mydata.kttOgrenciler as a sharpPDF table of up to twenty rows per
 * page, saves it under the app's persistent data folder and then opens it. save builds a
 * time-stamped file name and starts CreatePDF. CreatePDF splits the list into page-sized slices
 * and passes each one to WriteNewPage on the same pdfDocument. Each WriteNewPage call draws its
 * whole page before its first yield, so pages are added in call order. CreatePDF then waits two
 * seconds, writes the file, opens it and toggles the panel through lc.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml.Serialization;
using sharpPDF;
using sharpPDF.Enumerators;
using UnityEngine.Networking;

public class kttPDFOgrenciListesi : MonoBehaviour {

    public listeControl lc;
    public Text yazdirilan;
    internal string attacName = "Liste.pdf";

    void Start () {
	
	}

    public void save()
    {
         // The second-level timestamp gives each save its own file name instead of overwriting
         // "Liste.pdf".
         string sim = DateTime.Now.ToString("dd-MM-yyyy-HH-mm-ss");
        attacName = sim + "-Liste.pdf";

        // With an empty list nothing is started, so no file is written and the panel stays as it
        // is.
        if(mydata.kttOgrenciler.Count > 0)
        {
            StartCoroutine(CreatePDF());
        }
    }

    IEnumerator waitforme()
    {
        bool dosyaVarmi = false;


        while(!dosyaVarmi)
        {
            if(File.Exists(Application.persistentDataPath + "/" + attacName))
            {
                dosyaVarmi = true;
            }
            yield return null;
        }
        yield return new WaitForSeconds(100);
    }
    public IEnumerator WriteNewPage(pdfDocument myDoc,int start,int sayfa,int ogrenciSayisi)
    {
        
        // Each call appends one page to the shared document, so the order of calls sets the page
        // order.
        pdfPage myFirstPage = myDoc.addPage();
        //add text to the created page by calling the addText function
        // the parametes are the text,x,y location, the font to be used and the size in points :)

        string theDate = DateTime.Now.ToString("dd/MM/yyyy");

        // The page number sits in the bottom-right corner.
        myFirstPage.addText("" + sayfa, 580, 10, predefinedFont.csHelvetica, 8, new pdfColor(predefinedColor.csBlack));

        myFirstPage.addText("ÖGRENCI LISTESI", 10, 730, predefinedFont.csHelvetica, 15, new pdfColor(predefinedColor.csBlack));

        myFirstPage.addText("" + theDate, 500, 750, predefinedFont.csHelvetica, 15, new pdfColor(predefinedColor.csBlack));
        myFirstPage.drawLine(19, 712, 528, 712);
        myFirstPage.addText("No", 22, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Isim", 52, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Dogru", 341, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Yanlis", 381, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Bos", 421, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Net", 461, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.addText("Puan", 500, 700, predefinedFont.csHelveticaBold, 10, new pdfColor(predefinedColor.csBlack));
        myFirstPage.drawLine(19, 698, 528, 698);

        
        int start_x = 23;
        // Rows are 25 points apart: the text of row i sits at 685 - 25i and its bottom rule at 671
        // - 25i.
        int y_artis = 25;
        int i = 0;
        // number is the 1-based ordinal printed in the No column, while sayi is the zero-based
        // index into the student list.
        int number = start + 1;
        int sayi = start;

        while (i<ogrenciSayisi)
        {
            // The progress label shows the zero-based index, so the last student shows as Count -
            // 1.
            yazdirilan.text = sayi + " / " + mydata.kttOgrenciler.Count;
            OgrenciClass oc = mydata.kttOgrenciler[sayi];

            myFirstPage.addText("" + number, 23, 685 - (y_artis * i), predefinedFont.csHelveticaOblique, 8, new pdfColor(predefinedColor.csBlack));
            // The name column is drawn as a JPG made from the student's isim texture rather than
            // as text.
            myFirstPage.addImage(oc.isim.EncodeToJPG(100), 51, 672 - (y_artis * i), oc.isim.height, oc.isim.width);

            myFirstPage.addText("" + oc.toplamDogru, 341, 685 - (y_artis * i), predefinedFont.csHelveticaOblique, 8, new pdfColor(predefinedColor.csBlack));
            myFirstPage.addText("" + oc.toplamYanlis, 381, 685 - (y_artis * i), predefinedFont.csHelveticaOblique, 8, new pdfColor(predefinedColor.csBlack));
            myFirstPage.addText("" + oc.toplamBos, 421, 685 - (y_artis * i), predefinedFont.csHelveticaOblique, 8, new pdfColor(predefinedColor.csBlack));
            myFirstPage.addText("" + oc.toplamNet.ToString("F2"), 461, 685 - (y_artis * i), predefinedFont.csHelveticaOblique, 8, new pdfColor(predefinedColor.csBlack));
            myFirstPage.addText("" + oc.toplamPuan.ToString("F2"), 501, 685 - (y_artis * i), predefinedFont.csHelveticaOblique, 8, new pdfColor(predefinedColor.csBlack));


            myFirstPage.drawLine(19, 671 - (y_artis * i), 528, 671 - (y_artis * i));
            i++;
            number++;
            sayi++;
            
        }
        // After the decrement this is the index of the last row, so the vertical rules stop at
        // that row's bottom line; for 20 rows that is 671 - 25*19 = 196.
        ogrenciSayisi--;
        myFirstPage.drawLine(19, 712, 19, 671 - (y_artis * (ogrenciSayisi)));
        myFirstPage.drawLine(49, 712, 49, 671 - (y_artis * (ogrenciSayisi)));
        myFirstPage.drawLine(338, 712, 338, 671 - (y_artis * (ogrenciSayisi)));
        myFirstPage.drawLine(378, 712, 378, 671 - (y_artis * (ogrenciSayisi)));
        myFirstPage.drawLine(418, 712, 418, 671 - (y_artis * (ogrenciSayisi)));
        myFirstPage.drawLine(458, 712, 458, 671 - (y_artis * (ogrenciSayisi)));
        myFirstPage.drawLine(488, 712, 488, 671 - (y_artis * (ogrenciSayisi)));
        myFirstPage.drawLine(528, 712, 528, 671 - (y_artis * (ogrenciSayisi)));
        
        // All drawing is finished before this point, so the wait does not delay the page content.
        yield return new WaitForSeconds(2);
    }
    IEnumerator CreatePDF()
    {
        //create a new pdfDocument by specifing the name of the document the creator 
        // name and if it will be compressed or not
        pdfDocument myDoc = new pdfDocument("yenitest", "Me", false);

        // Up to twenty students fit on a single page.
        if(mydata.kttOgrenciler.Count <= 20)
        {
            StartCoroutine(WriteNewPage(myDoc, 0, 1, mydata.kttOgrenciler.Count));
        }
        else
        {
            
            // For example, 45 students give dongu = 2 full pages starting at indexes 0 and 20, and
            // kalan = 5 rows on page 3 starting at index 40.
            int dongu = mydata.kttOgrenciler.Count / 20;
            for(int i=0;i<dongu;i++)
            {
                // StartCoroutine runs each page up to its first yield right away, so every page
                // exists before the save below.
                StartCoroutine(WriteNewPage(myDoc, 20 * i, i + 1, 20));
            }
            int kalan = mydata.kttOgrenciler.Count % 20;
            if(kalan > 0)
            {
                StartCoroutine(WriteNewPage(myDoc, dongu*20, dongu + 1, kalan));
            }
        }

        yield return new WaitForSeconds(2);
        yazdirilan.text = "Pdf kaydediliyor...";
        // The file is written to persistentDataPath and then opened with the platform's default
        // handler.
        myDoc.createPDF(Application.persistentDataPath +"/"+ attacName);
        Application.OpenURL(Application.persistentDataPath + "/" + attacName);
        lc.TogglePdfPanel();
       
    }

    public void onButtonClickKapat()
    {
        lc.TogglePdfPanel();
    }
}
