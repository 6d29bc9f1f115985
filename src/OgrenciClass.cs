/*
 * Holds one student's scanned images, test and totals, and computes the totals from the test's
 * sections.
 */
using UnityEngine;

public  class OgrenciClass : MonoBehaviour
{

    public Texture2D optik;
    public Texture2D isim;
    public Test test;
    public int toplamDogru;
    public int toplamYanlis;
    public int toplamBos;
    public float toplamNet;
    public float toplamPuan;

   

    /// <summary>
    /// Sums correct, blank and wrong counts over all sections, then computes net = correct - wrong
    /// / yanlisDogru. For example, 30 correct and 8 wrong with yanlisDogru 4 give 28. A yanlisDogru
    /// of 0 or less makes wrong answers cost nothing.
    /// </summary>
    public void ToplamHesapla()
    {
        toplamDogru = 0;
        toplamBos = 0;
        toplamYanlis = 0;
        toplamNet = 0;
        foreach(Bolum b in test.testBolumler.Bolumlerim)
        {
            toplamDogru = toplamDogru + b.bolumDogru;
            toplamBos = toplamBos + b.bolumBos;
            toplamYanlis = toplamYanlis + b.bolumYanlis;       
        }

        if (mydata.yanlisDogru > 0 )
        {
            toplamNet = toplamDogru - ((float)toplamYanlis / mydata.yanlisDogru);
        }
        else
        {
            toplamNet = toplamDogru;
        }

        // Scales net by maxPuan per question. When maxPuan is 0 or less, toplamPuan keeps its
        // previous value.
        if (mydata.maxPuan > 0)
        {
            toplamPuan = (mydata.maxPuan / (toplamYanlis + toplamBos + toplamDogru)) * toplamNet;
        }

    }
}
