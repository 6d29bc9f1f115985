/*
 * Checks the scoring arithmetic: FormYGS working on mydata.test, and OgrenciClass.ToplamHesapla
 * working on its sections. Expected values are worked out by hand from small inputs.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ScoringTests : AppTest
{
    static Bolum Section(string keyA, string keyB, string booklet, string answers, int questions = 0) => new Bolum
    {
        bolumCevapAnahtari_A = keyA, bolumCevapAnahtari_B = keyB, bolumkitapcikTuru = booklet, bolumOgrenciCevaplari = answers,
        bolumSorulari = new Sorular { Sorularim = Enumerable.Range(1, questions).Select(i => new Soru { soruNo = i }).ToList() }
    };

    static Test Ygs(params Bolum[] sections)
    {
        Test t = new Test { testTipi = "YGS", testTipiBilgisi = "YGS|3|2|2|2|4|3|3|1|1|1" };
        t.testBolumler.Bolumlerim.AddRange(sections);
        return t;
    }

    [Fact]
    public void YgsScoresFollowTheFormulas()
    {
        // Four section nets give six scores, each checked to within 0.01.
        float[] nets = { 10, 20, 30, 5 };
        mydata.test = Ygs(nets.Select(n => new Bolum { bolumNet = n }).ToArray());
        List<float> scores = new FormYGS().ygsHesapla();
        float[] expected = { 269.245f, 244.455f, 262.83f, 272.7f, 277.355f, 268.96f };
        Assert.Equal(expected.Length, scores.Count);
        for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], scores[i], 0.01f);
    }

    [Fact]
    public void SubjectNetsSplitSectionsAndApplyTheKeyRules()
    {
        // Preset counts that the first entry is expected to keep as they are. Booklet B selects
        // the B key.
        Bolum turkce = Section("AAAAAAAAAA", "BBBBBBBBBB", "B", "AAAAAAAB *");
        turkce.bolumDogru = 7; turkce.bolumYanlis = 2; turkce.bolumBos = 1; turkce.bolumNet = 6.5f;
        mydata.test = Ygs(turkce,
            // X skipped; H any answer; M, N, P one of two; a blank and a multiple mark; R, S, T, U.
            Section("ABXHMNPABRSTU", "EEEEEEEEEEEEE", null, "ACDEBCB *EBDE", 13),
            // Booklet B: V, Y, Z then a plain key.
            Section("EEEEEE", "VYZABC", "B", "DCEABD"),
            Section("ABC", "", "A", "A C"));

        List<DYBN> d = new FormYGS().ygsDersNetHesapla();

        // Four sections give eleven subject entries of (correct, wrong, blank, net), with net =
        // correct - wrong / 4.
        var expected = new[] { (7, 2, 1, 6.5f), (1, 1, 0, 0.75f), (2, 0, 0, 2f), (1, 1, 0, 0.75f), (0, 1, 1, -0.25f), (4, 0, 0, 4f),
            (3, 0, 0, 3f), (2, 1, 0, 1.75f), (1, 0, 0, 1f), (0, 0, 1, 0f), (1, 0, 0, 1f) };
        Assert.Equal(expected, d.Select(x => (x.dogru, x.yanlis, x.bos, x.net)));
        // The third entry takes questions 4 and 5 from the second section.
        Assert.Equal(new[] { 4, 5 }, d[2].sorularim.Select(s => s.soruNo));
        Assert.Equal("BBBBBBBBBB", new string(d[0].cevapanahtari));
        Assert.Equal("VYZ", new string(d[6].cevapanahtari));
        Assert.Equal("CB", new string(d[3].ogrencicevaplari));
    }

    [Fact]
    public void StudentTotalsSumSectionsAndScoreTheNet()
    {
        OgrenciClass o = new OgrenciClass { test = new Test() };
        o.test.testBolumler.Bolumlerim.Add(new Bolum { bolumDogru = 20, bolumYanlis = 5, bolumBos = 2 });
        o.test.testBolumler.Bolumlerim.Add(new Bolum { bolumDogru = 10, bolumYanlis = 3, bolumBos = 0 });

        o.ToplamHesapla();
        // Net 30 - 8/4 = 28. Points 28 / 40 questions * 100 = 70.
        Assert.Equal((30, 8, 2, 28f, 70f), (o.toplamDogru, o.toplamYanlis, o.toplamBos, o.toplamNet, o.toplamPuan));

        mydata.yanlisDogru = 0;
        o.ToplamHesapla();
        // With yanlisDogru 0 wrong answers cost nothing: net 30, points 30/40*100 = 75.
        Assert.Equal((30f, 75f), (o.toplamNet, o.toplamPuan));

        mydata.maxPuan = 0;
        mydata.yanlisDogru = 4;
        o.ToplamHesapla();
        // With maxPuan 0 the points are 75, the figure 30/40*100, while the net stays 28.
        Assert.Equal((28f, 75f), (o.toplamNet, o.toplamPuan));
    }
}
