/*
 * Turns the current test's per-section results into six weighted scores, and into per-subject
 * correct, wrong, blank and net figures. Both public methods read the Test taken from mydata.test
 * when the object is built. Both append to lists held in fields, so a second call on the same
 * instance returns the earlier entries followed by the new ones. ygsDersNetHesapla cuts sections 1
 * to 3 of the answer key and of the student's answers into slices, using lengths read from
 * testTipiBilgisi. It scores each slice with sonucGetir and attaches the matching questions from
 * sorulariGetir.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class FormYGS {

    // YGS/TYT Hesaplamalari
    
    float ygs1, ygs2, ygs3, ygs4, ygs5, ygs6;

    /// <summary>
    /// Read from mydata.test once, when the instance is created, so a later reassignment of
    /// mydata.test is not seen by this object.
    /// </summary>
    public Test test = mydata.test;

    /// <summary>
    /// Gains six entries per ygsHesapla call and is not cleared anywhere here, so calling twice
    /// returns twelve scores.
    /// </summary>
    List<float> ygsPuanlar = new List<float>();

    /// <summary>
    /// Gains eleven entries per ygsDersNetHesapla call: one for section 0, five for section 1, two
    /// for section 2 and three for section 3.
    /// </summary>
    List<DYBN> dersSonuclari = new List<DYBN>();
    
    public FormYGS()
    {
				
    }

    /// <summary>
    /// Each score is a constant plus the nets of sections 0, 2, 1 and 3, each multiplied by its own
    /// coefficient, taken in that order in every formula. For example, with a net of 10 in every
    /// section the first score is 98.45 + 10 × (2.004 + 3.765 + 1.096 + 3.177) = 98.45 + 100.42 =
    /// 198.87. Sections 0 to 3 must all exist.
    /// </summary>
    public List<float> ygsHesapla() {
        //TERCIH NOT :98,45+(TYT türkçe*2,004) + (TYT fen*3,765) +(TYT sosyal*1,096) + (TYT matematik*3,177)

        ygs1 = 98.45f + ((test.testBolumler.Bolumlerim[0].bolumNet * 2.004f) + (test.testBolumler.Bolumlerim[2].bolumNet * 3.765f) + (test.testBolumler.Bolumlerim[1].bolumNet * 1.096f) + (test.testBolumler.Bolumlerim[3].bolumNet * 3.177f));

        //TERCIH NOT :98,30+(TYT türkçe*1,981) + (TYT fen*2,791) +(TYT sosyal*1,084) + (TYT matematik*4,187)
        ygs2 = 98.30f + ((test.testBolumler.Bolumlerim[0].bolumNet * 1.981f) + (test.testBolumler.Bolumlerim[2].bolumNet * 2.791f) + (test.testBolumler.Bolumlerim[1].bolumNet * 1.084f) + (test.testBolumler.Bolumlerim[3].bolumNet * 4.187f));

        // SAYISAL NOT:97+(TYT türkçe*3,965) + (TYT fen*1,862) +(TYT sosyal*3,254) + (TYT matematik*1,048)
        ygs3 = 97f + ((test.testBolumler.Bolumlerim[0].bolumNet * 3.965f) + (test.testBolumler.Bolumlerim[2].bolumNet * 1.862f) + (test.testBolumler.Bolumlerim[1].bolumNet * 3.254f) + (test.testBolumler.Bolumlerim[3].bolumNet * 1.048f));

        // EŞİT NOT:96+(TYT türkçe*2,958) + (TYT fen*1,853) + (TYT sosyal*4,316) + (TYT matematik*1,042)
        ygs4 = 96f + ((test.testBolumler.Bolumlerim[0].bolumNet * 2.958f) + (test.testBolumler.Bolumlerim[2].bolumNet * 1.853f) + (test.testBolumler.Bolumlerim[1].bolumNet * 4.316f) + (test.testBolumler.Bolumlerim[3].bolumNet * 1.042f));

        //SÖZEL : 97,6 +(TYT türkçe*3,715) + (TYT fen*3,112) +(TYT sosyal*2,197) + (TYT matematik*1,061)
        ygs5 = 97.6f + ((test.testBolumler.Bolumlerim[0].bolumNet * 3.715f) + (test.testBolumler.Bolumlerim[2].bolumNet * 3.112f) + (test.testBolumler.Bolumlerim[1].bolumNet * 2.197f) + (test.testBolumler.Bolumlerim[3].bolumNet * 1.061f));

        //DİL NOT : 98,2 +(TYT türkçe*3,32) + (TYT fen*3,497) +(TYT sosyal*1,101) + (TYT matematik*2,126)
        ygs6 = 98.2f + ((test.testBolumler.Bolumlerim[0].bolumNet * 3.32f) + (test.testBolumler.Bolumlerim[2].bolumNet * 3.497f) + (test.testBolumler.Bolumlerim[1].bolumNet * 1.101f) + (test.testBolumler.Bolumlerim[3].bolumNet * 2.126f));


        // Appended in formula order, so index 0 of the result is ygs1 and index 5 is ygs6.
        ygsPuanlar.Add(ygs1);
        ygsPuanlar.Add(ygs2);
        ygsPuanlar.Add(ygs3);
        ygsPuanlar.Add(ygs4);
        ygsPuanlar.Add(ygs5);
        ygsPuanlar.Add(ygs6);
        
        return ygsPuanlar;
    }

    /// <summary>
    /// Reads testTipiBilgisi as '|'-separated fields. Fields 1 to 10 are slice lengths, and field 0
    /// is not used here. Fields 1 to 5 cut section 1 into five consecutive slices, fields 6 and 7
    /// cut section 2 into two, and fields 8 to 10 cut section 3 into three. Each slice starts where
    /// the previous one ended. For example, with fields 1 to 3 equal to 10, 5 and 5, section 1's
    /// first slices cover positions 0–9, 10–14 and 15–19.
    /// </summary>
    public List<DYBN> ygsDersNetHesapla()
    {
        string chr = test.testTipiBilgisi;
        // Fewer than eleven fields, a non-numeric length, or lengths running past the end of a key
        // or answer string make int.Parse or Substring throw. Results added before the throw
        // remain in dersSonuclari.
        string[] arg = chr.Split('|');
        List<Soru> soruTurleri = new List<Soru>();
        string ca;
        string oc;
        DYBN sonuc = new DYBN();
        // Section 0 is not rescored: its stored counts and net are copied as they are, together
        // with its full key and answers.
        sonuc.dogru = test.testBolumler.Bolumlerim[0].bolumDogru;
        sonuc.yanlis = test.testBolumler.Bolumlerim[0].bolumYanlis;
        sonuc.bos = test.testBolumler.Bolumlerim[0].bolumBos;
        sonuc.net = test.testBolumler.Bolumlerim[0].bolumNet;
        sonuc.sorularim = test.testBolumler.Bolumlerim[0].bolumSorulari.Sorularim;
        // Any booklet type other than "B" uses the A key; the same rule applies to every slice
        // below.
        if (test.testBolumler.Bolumlerim[0].bolumkitapcikTuru == "B")
            sonuc.cevapanahtari = test.testBolumler.Bolumlerim[0].bolumCevapAnahtari_B.ToCharArray();
        else
            sonuc.cevapanahtari = test.testBolumler.Bolumlerim[0].bolumCevapAnahtari_A.ToCharArray();
        sonuc.ogrencicevaplari = test.testBolumler.Bolumlerim[0].bolumOgrenciCevaplari.ToCharArray();
        dersSonuclari.Add(sonuc);
        
        if(test.testBolumler.Bolumlerim[1].bolumkitapcikTuru == "B")
        {
            // Key and answers are cut with the same start and length, so sonucGetir receives
            // arrays of equal length.
            ca = test.testBolumler.Bolumlerim[1].bolumCevapAnahtari_B.Substring(0, int.Parse(arg[1]));
        }else
        {
            ca = test.testBolumler.Bolumlerim[1].bolumCevapAnahtari_A.Substring(0, int.Parse(arg[1]));
        }
        oc = test.testBolumler.Bolumlerim[1].bolumOgrenciCevaplari.Substring(0, int.Parse(arg[1]));
        // sorulariGetir receives the same start and length, so each result holds the questions for
        // the same positions as its slice.
        dersSonuclari.Add(sonucGetir(ca.ToCharArray(),oc.ToCharArray(),sorulariGetir(1,0,int.Parse(arg[1]))));

        if(test.testBolumler.Bolumlerim[1].bolumkitapcikTuru == "B")
        {
            ca = test.testBolumler.Bolumlerim[1].bolumCevapAnahtari_B.Substring(int.Parse(arg[1]), int.Parse(arg[2]));
        }else
        {
            ca = test.testBolumler.Bolumlerim[1].bolumCevapAnahtari_A.Substring(int.Parse(arg[1]), int.Parse(arg[2]));            
        }
        oc = test.testBolumler.Bolumlerim[1].bolumOgrenciCevaplari.Substring(int.Parse(arg[1]), int.Parse(arg[2]));            
        dersSonuclari.Add(sonucGetir(ca.ToCharArray(),oc.ToCharArray(),sorulariGetir(1,int.Parse(arg[1]),int.Parse(arg[2]))));

        if(test.testBolumler.Bolumlerim[1].bolumkitapcikTuru == "B")
        {
            // The third slice starts at the sum of the first two lengths; each later slice adds
            // one more length to its start.
            ca = test.testBolumler.Bolumlerim[1].bolumCevapAnahtari_B.Substring((int.Parse(arg[1]) + int.Parse(arg[2])), int.Parse(arg[3]));
        }else
        {
            ca = test.testBolumler.Bolumlerim[1].bolumCevapAnahtari_A.Substring((int.Parse(arg[1]) + int.Parse(arg[2])), int.Parse(arg[3]));            
        }
        oc = test.testBolumler.Bolumlerim[1].bolumOgrenciCevaplari.Substring((int.Parse(arg[1]) + int.Parse(arg[2])), int.Parse(arg[3]));            
        dersSonuclari.Add(sonucGetir(ca.ToCharArray(),oc.ToCharArray(),sorulariGetir(1,(int.Parse(arg[1]) + int.Parse(arg[2])),int.Parse(arg[3]))));

        if(test.testBolumler.Bolumlerim[1].bolumkitapcikTuru == "B")
        {
            ca = test.testBolumler.Bolumlerim[1].bolumCevapAnahtari_B.Substring((int.Parse(arg[1]) + int.Parse(arg[2]) + int.Parse(arg[3])), int.Parse(arg[4]));
        }else
        {
            ca = test.testBolumler.Bolumlerim[1].bolumCevapAnahtari_A.Substring((int.Parse(arg[1]) + int.Parse(arg[2]) + int.Parse(arg[3])), int.Parse(arg[4]));            
        }
        oc = test.testBolumler.Bolumlerim[1].bolumOgrenciCevaplari.Substring((int.Parse(arg[1]) + int.Parse(arg[2]) + int.Parse(arg[3])), int.Parse(arg[4]));            
        dersSonuclari.Add(sonucGetir(ca.ToCharArray(),oc.ToCharArray(),sorulariGetir(1,(int.Parse(arg[1]) + int.Parse(arg[2]) + int.Parse(arg[3])),int.Parse(arg[4]))));

        if(test.testBolumler.Bolumlerim[1].bolumkitapcikTuru == "B")
        {
            ca = test.testBolumler.Bolumlerim[1].bolumCevapAnahtari_B.Substring((int.Parse(arg[1]) + int.Parse(arg[2]) + int.Parse(arg[3]) + int.Parse(arg[4])), int.Parse(arg[5]));
        }else
        {
            ca = test.testBolumler.Bolumlerim[1].bolumCevapAnahtari_A.Substring((int.Parse(arg[1]) + int.Parse(arg[2]) + int.Parse(arg[3]) + int.Parse(arg[4])), int.Parse(arg[5]));            
        }
        oc = test.testBolumler.Bolumlerim[1].bolumOgrenciCevaplari.Substring((int.Parse(arg[1]) + int.Parse(arg[2]) + int.Parse(arg[3]) + int.Parse(arg[4])), int.Parse(arg[5]));            
        dersSonuclari.Add(sonucGetir(ca.ToCharArray(),oc.ToCharArray(),sorulariGetir(1,(int.Parse(arg[1]) + int.Parse(arg[2]) + int.Parse(arg[3]) + int.Parse(arg[4])),int.Parse(arg[5]))));

        // Section 2 is cut from position 0 again, using its own lengths in fields 6 and 7.
        if (test.testBolumler.Bolumlerim[2].bolumkitapcikTuru == "B")
        {
            ca = test.testBolumler.Bolumlerim[2].bolumCevapAnahtari_B.Substring(0, int.Parse(arg[6]));
        }
        else
        {
            ca = test.testBolumler.Bolumlerim[2].bolumCevapAnahtari_A.Substring(0, int.Parse(arg[6]));
        }
        oc = test.testBolumler.Bolumlerim[2].bolumOgrenciCevaplari.Substring(0, int.Parse(arg[6]));
        dersSonuclari.Add(sonucGetir(ca.ToCharArray(), oc.ToCharArray(), sorulariGetir(2, 0, int.Parse(arg[6]))));

        if (test.testBolumler.Bolumlerim[2].bolumkitapcikTuru == "B")
        {
            ca = test.testBolumler.Bolumlerim[2].bolumCevapAnahtari_B.Substring(int.Parse(arg[6]), int.Parse(arg[7]));
        }
        else
        {
            ca = test.testBolumler.Bolumlerim[2].bolumCevapAnahtari_A.Substring(int.Parse(arg[6]), int.Parse(arg[7]));
        }
        oc = test.testBolumler.Bolumlerim[2].bolumOgrenciCevaplari.Substring(int.Parse(arg[6]), int.Parse(arg[7]));
        dersSonuclari.Add(sonucGetir(ca.ToCharArray(), oc.ToCharArray(), sorulariGetir(2, int.Parse(arg[6]), int.Parse(arg[7]))));


        // Section 3 likewise restarts at 0 and uses fields 8 to 10; its third slice starts at
        // field 8 plus field 9.
        if (test.testBolumler.Bolumlerim[3].bolumkitapcikTuru == "B")
        {
            ca = test.testBolumler.Bolumlerim[3].bolumCevapAnahtari_B.Substring(0, int.Parse(arg[8]));
        }
        else
        {
            ca = test.testBolumler.Bolumlerim[3].bolumCevapAnahtari_A.Substring(0, int.Parse(arg[8]));
        }
        oc = test.testBolumler.Bolumlerim[3].bolumOgrenciCevaplari.Substring(0, int.Parse(arg[8]));
        dersSonuclari.Add(sonucGetir(ca.ToCharArray(), oc.ToCharArray(), sorulariGetir(3, 0, int.Parse(arg[8]))));

        if (test.testBolumler.Bolumlerim[3].bolumkitapcikTuru == "B")
        {
            ca = test.testBolumler.Bolumlerim[3].bolumCevapAnahtari_B.Substring((int.Parse(arg[8])), int.Parse(arg[9]));
        }
        else
        {
            ca = test.testBolumler.Bolumlerim[3].bolumCevapAnahtari_A.Substring((int.Parse(arg[8])), int.Parse(arg[9]));
        }
        oc = test.testBolumler.Bolumlerim[3].bolumOgrenciCevaplari.Substring((int.Parse(arg[8])), int.Parse(arg[9]));
        dersSonuclari.Add(sonucGetir(ca.ToCharArray(), oc.ToCharArray(), sorulariGetir(3, (int.Parse(arg[8])), int.Parse(arg[9]))));

        if (test.testBolumler.Bolumlerim[3].bolumkitapcikTuru == "B")
        {
            ca = test.testBolumler.Bolumlerim[3].bolumCevapAnahtari_B.Substring((int.Parse(arg[9]) + int.Parse(arg[8])), int.Parse(arg[10]));
        }
        else
        {
            ca = test.testBolumler.Bolumlerim[3].bolumCevapAnahtari_A.Substring((int.Parse(arg[9]) + int.Parse(arg[8])), int.Parse(arg[10]));
        }
        oc = test.testBolumler.Bolumlerim[3].bolumOgrenciCevaplari.Substring((int.Parse(arg[9]) + int.Parse(arg[8])), int.Parse(arg[10]));
        dersSonuclari.Add(sonucGetir(ca.ToCharArray(), oc.ToCharArray(), sorulariGetir(3, (int.Parse(arg[9]) + int.Parse(arg[8])), int.Parse(arg[10]))));


        return dersSonuclari;
    }

    /// <summary>
    /// Scores one slice position by position against the key. A blank answer counts as empty and
    /// '*' counts as wrong, before the key is looked at, and an exact match is correct. Otherwise a
    /// key of 'H' accepts any answer. Each of M, N, P, R, S, T, U, V, Y and Z accepts exactly two
    /// options: for example, 'M' accepts A or B and 'Z' accepts D or E. Anything else is wrong.
    /// </summary>
    private DYBN sonucGetir(char[] ca, char[] oc, List<Soru> sorular)
    {
        DYBN d = new DYBN();
        d.dogru = 0;
        d.yanlis = 0;
        d.bos = 0;
        d.ogrencicevaplari = oc;
        d.cevapanahtari = ca;
        d.sorularim = sorular; 
        

        // The loop runs over the key's length, so oc must be at least as long or indexing throws;
        // every caller here passes equal-length slices.
        for (int k = 0; k < ca.Length; k++)
        {
            if (oc[k] == ' ')
                d.bos += 1;
            else if (oc[k] == '*')
                d.yanlis += 1;
            else if (ca[k] == oc[k])
                d.dogru += 1;
            else
            {
                // An 'X' key position reaches this point only for an answer that is not blank, not
                // '*' and not 'X'. It then adds to no count, so dogru + yanlis + bos can be less
                // than the slice length.
                if(ca[k] == 'X')
                    continue;

                if (ca[k] == 'H')
                    d.dogru += 1;
                
                else if (ca[k] == 'M' && (oc[k] == 'A' || oc[k] == 'B'))
                    d.dogru += 1;
                else if (ca[k] == 'N' && (oc[k] == 'A' || oc[k] == 'C'))
                    d.dogru += 1;
                else if (ca[k] == 'P' && (oc[k] == 'A' || oc[k] == 'D'))
                    d.dogru += 1;
                else if (ca[k] == 'R' && (oc[k] == 'A' || oc[k] == 'E'))
                    d.dogru += 1;
                else if (ca[k] == 'S' && (oc[k] == 'B' || oc[k] == 'C'))
                    d.dogru += 1;
                else if (ca[k] == 'T' && (oc[k] == 'B' || oc[k] == 'D'))
                    d.dogru += 1;
                else if (ca[k] == 'U' && (oc[k] == 'B' || oc[k] == 'E'))
                    d.dogru += 1;
                else if (ca[k] == 'V' && (oc[k] == 'C' || oc[k] == 'D'))
                    d.dogru += 1;
                else if (ca[k] == 'Y' && (oc[k] == 'C' || oc[k] == 'E'))
                    d.dogru += 1;
                else if (ca[k] == 'Z' && (oc[k] == 'D' || oc[k] == 'E'))
                    d.dogru += 1;
                else
                    d.yanlis += 1;
            }
        }
        // Four wrong answers cancel one correct answer, and the division is done in float: 8
        // correct and 5 wrong give 8 - 1.25 = 6.75.
        d.net = d.dogru - (d.yanlis / 4f);
        return d;
    }

    /// <summary>
    /// Returns the section's questions at positions start to start + length - 1. Positions past the
    /// end of the question list are skipped, so a short list yields fewer than length questions. A
    /// length of zero or less returns an empty list.
    /// </summary>
    private List<Soru> sorulariGetir(int bolumID, int start, int length)
    {
        List<Soru> sorular = new List<Soru>();
        if(start >= start + length)
        {
            return sorular;
        }
        // Only UnityException is caught and logged; exceptions of other types pass to the caller.
        try
        {
            for (int i = start; i < start + length; i++)
            {
                if(i < test.testBolumler.Bolumlerim[bolumID].bolumSorulari.Sorularim.Count)
                {
                    sorular.Add(test.testBolumler.Bolumlerim[bolumID].bolumSorulari.Sorularim[i]);
                }
            }
            
        }
        catch (UnityException e)
        {
            Debug.Log(e.ToString());
        }
        return sorular;
    }
}
