/*
 * Checks DatabaseManager against the SQLite database "optikus", which starts empty in each test's
 * fresh data folder. Rows go in through the Ekle methods and come back through the Get and Getir
 * methods. Results are compared either on the returned objects or on the mydata lists those
 * methods fill. Count reads table sizes straight from the database, so stores and deletes are
 * checked apart from the manager's own readers.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class DatabaseTests : AppTest
{
    // A packed test as DatabaseManager.TestGetir2 reads it: two fields, two sections, three questions.
    const string Packed = "((t))KTT|T7|Deneme 7|Kitap C((t))((e))20|20|100|30|N((e))((ex))0|20((ex))" +
        "((a))0|2|4|3|7|1|ABCDE|1((a))1|0|1|0|4|2|AB\n|2((a))" +
        "((b))1|Türkçe|ABC|CBA|0|1((b))2|Mat|AB|BA|1|1((b))" +
        "((s))1|1|k1|v1|j1((s))2|1|m1|v|j((s))1|2|k2|v2|j2((s))";

    readonly DatabaseManager db = new DatabaseManager();

    /// <summary>
    /// Builds a row with only the fields the book, unit and test lists read. s defaults to "-",
    /// which the browsing test later reads back as the entry's data.
    /// </summary>
    static Soru1 Row(string tno, string kitap, string unite, string test, string s = "-") =>
        new Soru1 { testNo = tno, kitapAdi = kitap, uniteAdi = unite, testAdi = test, s = s };

    /// <summary>
    /// The table name is appended to the query as it stands, so a caller can pass a WHERE clause
    /// after it, as the bulk test does. The result is the column n of the first row, cast to int.
    /// </summary>
    static int Count(string table) => (int)new SqliteDatabase("optikus").ExecuteQuery("SELECT COUNT(*) AS n FROM " + table)[0]["n"];

    [Fact]
    public void BrowsingListsBooksUnitsTestsAndKeepsTheChoice()
    {
        // Kitap A gets one test with unit "-" and two under Ünite 1, and Kitap B gets one, so both
        // kinds of unit entry come out of the same book.
        db.TestEkle4(new List<Soru1> { Row("T1", "Kitap A", "-", "Deneme 1"), Row("T2", "Kitap A", "Ünite 1", "Test 1"),
            Row("T3", "Kitap A", "Ünite 1", "Test 2"), Row("T4", "Kitap B", "Ünite 2", "Test 3") }, string.Empty);

        db.GetKitaplar();
        // Expects each book once, in this order, although Kitap A has three rows.
        Assert.Equal(new[] { "Kitap A", "Kitap B" }, mydata.kitaplar.Select(k => k.Kitap));

        db.GetUniteler("Kitap A");
        // The "-" row comes back as a complete test entry with its code and data. Ünite 1 comes
        // back as a grouping entry with a null testno, to be opened with GetTestler.
        Assert.Equal(2, mydata.uniteler.Count);
        secimClass direct = mydata.uniteler[0];
        Assert.Equal(("Kitap A", "-", "Deneme 1", "T1", "-"), (direct.Kitap, direct.Unite, direct.Test, direct.testno, direct.data));
        // The entry carries its database id, which is above zero.
        Assert.True(direct.Id > 0);
        Assert.Equal(("Kitap A", "Ünite 1", null), (mydata.uniteler[1].Kitap, mydata.uniteler[1].Unite, mydata.uniteler[1].testno));

        db.GetTestler("Kitap A", "Ünite 1");
        // Lists the codes of the rows under that book and unit, T2 then T3.
        Assert.Equal(new[] { "T2", "T3" }, mydata.testler.Select(t => t.testno));

        // With no choice stored yet, getSecim is expected to leave mydata.testyeni as the very
        // same object.
        secimClass before = new secimClass();
        mydata.testyeni = before;
        db.getSecim();
        Assert.Same(before, mydata.testyeni);

        // setSecim stores only the code. getSecim then fills testyeni with that row's test name
        // and unit.
        db.setSecim("T3");
        db.getSecim();
        Assert.Equal(("T3", "Test 2", "Ünite 1"), (mydata.testyeni.testno, mydata.testyeni.Test, mydata.testyeni.Unite));
    }

    [Fact]
    public void TestTypesKeepTheirFieldsAndModes()
    {
        db.GetKitaplar();
        // The two types differ in every stored value, so a mix-up between their columns would show
        // in the asserts.
        db.TestTypeEkle(new TestType { formTipi = 3, data = "10101", alan = new Alan { X1 = 1, X2 = 2, Y1 = 3, Y2 = 4, KARAKTER = "AB", ALAN_MODE = Alan.ALANMODE.YATAY, CEVAP_MODE = Alan.CEVAPMODE.COKCEVAP } });
        db.TestTypeEkle(new TestType { formTipi = 1, data = "00011", alan = new Alan { KARAKTER = "01", ALAN_MODE = Alan.ALANMODE.DÜZ, CEVAP_MODE = Alan.CEVAPMODE.TEKCEVAP } });

        TestType t = db.TestTypeGetir("10101");
        Assert.Equal((3, "10101", 1, 2, 3, 4, "AB"), (t.formTipi, t.data, t.alan.X1, t.alan.X2, t.alan.Y1, t.alan.Y2, t.alan.KARAKTER));
        Assert.Equal((Alan.ALANMODE.YATAY, Alan.CEVAPMODE.COKCEVAP), (t.alan.ALAN_MODE, t.alan.CEVAP_MODE));
        TestType t2 = db.TestTypeGetir("00011");
        Assert.Equal((Alan.ALANMODE.DÜZ, Alan.CEVAPMODE.TEKCEVAP, 1), (t2.alan.ALAN_MODE, t2.alan.CEVAP_MODE, t2.formTipi));
        // Each added type gets its own id.
        Assert.NotEqual(t.id, t2.id);
        // An unknown data string gives a type with id -1, not null.
        Assert.Equal(-1, db.TestTypeGetir("11111").id);
    }

    [Fact]
    public void TestStoredInPartsIsReadBackWholeAndDeleted()
    {
        db.GetKitaplar();
        // Builds a test one table at a time. The fields are added with SIRA 2 before SIRA 1, and
        // question k2 is added before k1, so the read-back order is checked.
        db.TestEkle(new Test { testAdi = "Deneme", testTipi = "KTT", testBaslik = "Kitap A", testKodu = "T1", testTipiBilgisi = "-", etiket = "1|2|3|4|Y" });
        db.AlanEkle(new Alan { X1 = 1, X2 = 2, Y1 = 3, Y2 = 4, KARAKTER = "AB", SIRA = 2, ALAN_MODE = Alan.ALANMODE.YATAY, CEVAP_MODE = Alan.CEVAPMODE.COKCEVAP }, "T1");
        db.AlanEkle(new Alan { KARAKTER = "ABCDE", SIRA = 1 }, "T1");
        db.BolumEkle(new Bolum { bolumAdi = "Türkçe", bolumCevapAnahtari_A = "AB", bolumCevapAnahtari_B = "BA", bolumCevapFormulu = "0", bolumTipi = 1, bolumSira = 1 }, "T1");
        db.BolumEkle(new Bolum { bolumAdi = "Mat", bolumCevapAnahtari_A = "C", bolumCevapAnahtari_B = "D", bolumCevapFormulu = "1", bolumTipi = 2, bolumSira = 2 }, "T1");
        db.SoruEkle(new Soru { soruBolumId = 1, soruNo = 2, soruKazanim = "k2", soruVideo = "v2", soruJoker = "j2" }, "T1");
        db.SoruEkle2(new List<Soru1> {
            new Soru1 { testNo = "T1", soru1 = new Soru { soruBolumId = 1, soruNo = 1, soruKazanim = "k1", soruVideo = "v1", soruJoker = "j1" } },
            new Soru1 { testNo = "T1", soru1 = new Soru { soruBolumId = 2, soruNo = 1, soruKazanim = "m1", soruVideo = "v", soruJoker = "j" } } });

        // TestGetir puts the test row, its sections, their questions and its fields back together.
        Test t = db.TestGetir("T1");
        Assert.Equal(("Deneme", "KTT", "Kitap A", "-", "1|2|3|4|Y"), (t.testAdi, t.testTipi, t.testBaslik, t.testTipiBilgisi, t.etiket));
        Assert.Equal(new[] { "Türkçe", "Mat" }, t.testBolumler.Bolumlerim.Select(b => b.bolumAdi));
        Bolum b1 = t.testBolumler.Bolumlerim[0];
        Assert.Equal(("AB", "BA", "0", 1, 1), (b1.bolumCevapAnahtari_A, b1.bolumCevapAnahtari_B, b1.bolumCevapFormulu, b1.bolumTipi, b1.bolumSira));
        // Questions with soruBolumId 1 belong to the first section and come out as k1 then k2,
        // although k2 was stored first. The one with id 2 goes to Mat.
        Assert.Equal(new[] { "k1", "k2" }, b1.bolumSorulari.Sorularim.Select(s => s.soruKazanim));
        Assert.Equal(new[] { "m1" }, t.testBolumler.Bolumlerim[1].bolumSorulari.Sorularim.Select(s => s.soruKazanim));
        // Fields come back ordered by SIRA, so ABCDE (1) is first.
        Assert.Equal(new[] { "ABCDE", "AB" }, t.testFMT.ALANLAR.Select(a => a.KARAKTER));
        Alan a2 = t.testFMT.ALANLAR[1];
        Assert.Equal((1, 2, 3, 4, Alan.ALANMODE.YATAY, Alan.CEVAPMODE.COKCEVAP), (a2.X1, a2.X2, a2.Y1, a2.Y2, a2.ALAN_MODE, a2.CEVAP_MODE));
        // The field added without modes reads back as DÜZ and TEKCEVAP.
        Assert.Equal((Alan.ALANMODE.DÜZ, Alan.CEVAPMODE.TEKCEVAP), (t.testFMT.ALANLAR[0].ALAN_MODE, t.testFMT.ALANLAR[0].CEVAP_MODE));
        // An unknown code gives null.
        Assert.Null(db.TestGetir("T9"));

        // Gives Testtype a row, so the zero count below shows that TestTypeSil removed something.
        db.TestTypeEkle(new TestType { data = "1", alan = new Alan { KARAKTER = "A" } });
        db.TestleriSil();
        db.BolumleriSil();
        db.AlanlariSil();
        db.SoruSil();
        db.TestTypeSil();
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { "Testler", "Bolum", "Alan", "Soru", "Testtype" }.Select(Count));
    }

    [Fact]
    public void UpdateDateIsComparedAndRenewed()
    {
        // With no date stored, every date counts as not current. After renewing, only the same
        // date string counts as current.
        Assert.False(db.Guncelmi("2026-12-01"));
        db.GuncellemeYenile("2026-12-01");
        Assert.True(db.Guncelmi("2026-12-01"));
        Assert.False(db.Guncelmi("2026-12-02"));
    }

    [Fact]
    public void BulkInsertsStoreEveryItem()
    {
        db.GetKitaplar();
        // Stores 1203 rows, coded B0 to B1202, in one call. The count and the lookup of the last
        // code show that the end of the list was stored too.
        db.TestEkle4(Enumerable.Range(0, 1203).Select(i => Row("B" + i, "Kitap", "-", "Test " + i)).ToList(), string.Empty);
        Assert.Equal(1203, Count("Testler WHERE testkodu LIKE 'B%'"));
        db.GetTest("B1202");
        Assert.Equal("Test 1202", mydata.testyeni.Test);

        // With only the code and s given, s is expected in column adi of Testler, as the query
        // below reads it.
        db.TestEkle5(new List<Soru1> { Row("S1", null, null, null, "birinci"), Row("S2", null, null, null, "ikinci") }, string.Empty);
        Assert.Equal(new[] { "birinci", "ikinci" }, new SqliteDatabase("optikus").ExecuteQuery("SELECT adi FROM Testler WHERE testkodu LIKE 'S%' ORDER BY testkodu").Rows.Select(r => (string)r["adi"]));
    }

    [Fact]
    public void PackedTestIsReadBack()
    {
        db.GetKitaplar();
        // Stores the same packed text two ways: as the s of a T7 row, and through SoruEkle3 under
        // T8. The loop expects TestGetir2 to read both the same way.
        db.TestEkle4(new List<Soru1> { Row("T7", "Kitap C", "-", "Deneme 7", Packed) }, string.Empty);
        db.SoruEkle3(Packed, "T8");

        foreach (string code in new[] { "T7", "T8" })
        {
            Test t = db.TestGetir2(code);
            // T8 also gets the name, book and type from the packed text. The ((ex)) part becomes
            // testTipiBilgisi "0|20" and the ((e)) part becomes etiket.
            Assert.Equal(("KTT", "Deneme 7", "Kitap C", "0|20", "20|20|100|30|N"), (t.testTipi, t.testAdi, t.testBaslik, t.testTipiBilgisi, t.etiket));
            Assert.Equal(2, t.testFMT.ALANLAR.Count);
            Alan a1 = t.testFMT.ALANLAR[0], a2 = t.testFMT.ALANLAR[1];
            Assert.Equal((0, 2, 4, 3, 7, "ABCDE", Alan.ALANMODE.DÜZ, Alan.CEVAPMODE.TEKCEVAP), (a1.SIRA, a1.X1, a1.X2, a1.Y1, a1.Y2, a1.KARAKTER, a1.ALAN_MODE, a1.CEVAP_MODE));
            // The second field's text is "AB\n" but reads back as "AB". The two fields end in 1
            // and 2, and they read back as DÜZ/TEKCEVAP and YATAY/COKCEVAP.
            Assert.Equal((1, "AB", Alan.ALANMODE.YATAY, Alan.CEVAPMODE.COKCEVAP), (a2.SIRA, a2.KARAKTER, a2.ALAN_MODE, a2.CEVAP_MODE));
            Bolum b1 = t.testBolumler.Bolumlerim[0], b2 = t.testBolumler.Bolumlerim[1];
            Assert.Equal(("Türkçe", "ABC", "CBA", "0", 1, 1), (b1.bolumAdi, b1.bolumCevapAnahtari_A, b1.bolumCevapAnahtari_B, b1.bolumCevapFormulu, b1.bolumTipi, b1.bolumSira));
            // In each ((s)) entry the first value picks the section and the second is soruNo. k1
            // and k2 go to section 1 even though m1 sits between them.
            Assert.Equal(new[] { (1, "k1", "v1", "j1"), (2, "k2", "v2", "j2") }, b1.bolumSorulari.Sorularim.Select(s => (s.soruNo, s.soruKazanim, s.soruVideo, s.soruJoker)));
            Assert.Equal(("Mat", 2, "m1"), (b2.bolumAdi, b2.bolumSira, string.Join(",", b2.bolumSorulari.Sorularim.Select(s => s.soruKazanim))));
        }
        // An unknown code gives null.
        Assert.Null(db.TestGetir2("T9"));
    }
}
