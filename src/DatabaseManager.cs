/*
 * Reads and writes the optikus SQLite database for tests. It keeps settings in ayarlar, tests in
 * Testler, sections in Bolum, answer areas in Alan, questions in Soru and form types in Testtype.
 * Writes build SQL text by concatenation, with string values quoted through SqlMetni. Loads
 * rebuild Test objects either from the separate tables (TestGetir) or from one packed text column
 * (TestGetir2), and the list readers fill mydata collections for the UI. The sqlDB field is set
 * only by Guncelmi and GetKitaplar, and most writers, the deleters, TestGetir and SorulariGetir
 * use it, so one of those two must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DatabaseManager : MonoBehaviour
{
    /// <summary>
    /// Opened on the database named optikus. Methods that declare a local SqliteDatabase shadow
    /// this field and leave it unchanged.
    /// </summary>
    SqliteDatabase sqlDB;
    void Start()
    {
    }



    void Update()
    {

    }

    /// <summary>
    /// Turns any value into text for a single-quoted SQL literal by doubling each apostrophe, so
    /// O'Neil becomes O''Neil. A null value gives an empty string, so a null field is stored as ''
    /// rather than NULL.
    /// </summary>
    static string SqlMetni(object deger)
    {
        return deger == null ? string.Empty : deger.ToString().Replace("'", "''");
    }

    /// <summary>
    /// Reads tarih from the first ayarlar row and reports whether it equals the given string
    /// exactly. It also opens the shared sqlDB connection that GuncellemeYenile and the other field
    /// users need.
    /// </summary>
    public bool Guncelmi(string tarih)
    {
        sqlDB = new SqliteDatabase("optikus");
        DataTable tbl;
        string dbtarih = string.Empty;
        tbl = sqlDB.ExecuteQuery("SELECT * FROM ayarlar");

        // With no settings row dbtarih stays empty, so any non-empty tarih counts as different.
        if (tbl.Rows.Count > 0)
        {
            DataRow dr = tbl.Rows[0];
            dbtarih  = (string)dr["tarih"];
        }

        Debug.Log(dbtarih + " - " + tarih);

        if (dbtarih == tarih)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Has no WHERE clause, so every ayarlar row gets the new tarih.
    /// </summary>
    public void GuncellemeYenile(string tarih)
    {
        sqlDB.ExecuteQuery("UPDATE ayarlar SET tarih='" + SqlMetni(tarih) + "'");
    }

    /// <summary>
    /// Empties the whole Testler table with an unfiltered DELETE. Like the other Sil methods, it
    /// uses the shared sqlDB field.
    /// </summary>
    public void TestleriSil()
    {
        sqlDB.ExecuteQuery("DELETE FROM Testler");

        Debug.Log("Testler silindi");
    }
    public void BolumleriSil()
    {
        sqlDB.ExecuteQuery("DELETE FROM Bolum");

        Debug.Log("Bölümler silindi");
    }
    public void AlanlariSil()
    {
        sqlDB.ExecuteQuery("DELETE FROM Alan");

        Debug.Log("Alanlar silindi");
    }
    public void TestTypeSil()
    {
        sqlDB.ExecuteQuery("DELETE FROM Testtype");

        Debug.Log("TEsttype silindi");
    }

    public void SoruSil()
    {
        sqlDB.ExecuteQuery("DELETE FROM Soru");
        Debug.Log("Sorular silindi");


    }

    /// <summary>
    /// Returns a TestType with id -1 when no Testtype row has this data value. Mode codes: alanmodu
    /// 1 = DÜZ, 2 = YATAY; cevapmodu 1 = TEKCEVAP, 2 = COKCEVAP. Other codes leave the Alan defaults.
    /// </summary>
    public TestType TestTypeGetir(string testkodu)
    {
        // The local connection shadows the field, so this works even before Guncelmi has run.
        SqliteDatabase sqlDB = new SqliteDatabase("optikus");
        string q_str = "Select * from Testtype where data='" + SqlMetni(testkodu) + "'";

        TestType ttype = new TestType();
        DataTable tbl = sqlDB.ExecuteQuery(q_str);
        // When several rows share this data value, only the first one is used.
        if (tbl.Rows.Count > 0)
        {
            DataRow row = tbl.Rows[0];
            ttype = new TestType();
            Alan al = new Alan();

            al.X1 = (int)row["x1"];
            al.X2 = (int)row["x2"];
            al.Y1 = (int)row["y1"];
            al.Y2 = (int)row["y2"];
            al.KARAKTER = (string)row["karakter"];
            int alanmodu = (int)row["alanmodu"];
            int cevapmodu = (int)row["cevapmodu"];

            switch (alanmodu)
            {
                case 1:
                    al.ALAN_MODE = Alan.ALANMODE.DÜZ;
                    break;
                case 2:
                    al.ALAN_MODE = Alan.ALANMODE.YATAY;
                    break;
            }
            switch (cevapmodu)
            {
                case 1:
                    al.CEVAP_MODE = Alan.CEVAPMODE.TEKCEVAP;
                    break;
                case 2:
                    al.CEVAP_MODE = Alan.CEVAPMODE.COKCEVAP;
                    break;
            }


            // data is taken from the argument rather than the row; the query matched on it, so the
            // two agree.
            ttype.data = testkodu;
            ttype.alan = al;
            ttype.id = (int)row["id"];
            ttype.formTipi = (int)row["formtipi"];

        }

        return ttype;
    }
    public void TestTypeEkle(TestType ttype)
    {
        // Unmatched enum values leave 0, which TestTypeGetir maps to no mode. Codes 1 and 2 follow
        // the same table TestTypeGetir reads back.
        int alanmodu = 0;
        int cevapmodu = 0;
        switch (ttype.alan.ALAN_MODE)
        {
            case Alan.ALANMODE.DÜZ:
                alanmodu = 1;
                break;
            case Alan.ALANMODE.YATAY:
                alanmodu = 2;
                break;
        }
        switch (ttype.alan.CEVAP_MODE)
        {
            case Alan.CEVAPMODE.TEKCEVAP:
                cevapmodu = 1;
                break;
            case Alan.CEVAPMODE.COKCEVAP:
                cevapmodu = 2;
                break;
        }

        string q_str = "INSERT INTO  " +
       "Testtype(x1,x2,y1,y2,karakter,alanmodu,cevapmodu,formtipi,data) " +
       "VALUES(" + ttype.alan.X1 + "," + ttype.alan.X2 + "," + ttype.alan.Y1 + "," + ttype.alan.Y2 + ",'" + SqlMetni(ttype.alan.KARAKTER) + "'," + alanmodu +
       "," + cevapmodu + "," + ttype.formTipi + ",'"+ SqlMetni(ttype.data) +"')";

        // Only UnityException is caught and logged; any other exception type raised by
        // ExecuteQuery reaches the caller.
        try
        {
            sqlDB.ExecuteQuery(q_str);
        }
        catch (UnityException e)
        {
            Debug.Log(e.ToString());
        }
    }

    public void TestEkle(Test t)
    {

        // Stores the header fields as separate Testler columns, which TestGetir reads back by the
        // same column names.
        string q_str = "INSERT INTO  " +
       "Testler(adi,testtipi,kitapadi,testkodu,testtipbilgisi,etiket) " +
       "VALUES('" + SqlMetni(t.testAdi) + "','" + SqlMetni(t.testTipi) + "','" + SqlMetni(t.testBaslik) + "','" + SqlMetni(t.testKodu) + "','" + SqlMetni(t.testTipiBilgisi) + "','" + SqlMetni(t.etiket) + "')";
        try
        {
            sqlDB.ExecuteQuery(q_str);

        }
        catch (UnityException e)
        {
            Debug.Log(e.ToString());
        }
    }
    public void AlanEkle(Alan a, string testno)
    {

        // Unlike TestTypeEkle, any ALAN_MODE other than DÜZ becomes 2 and any CEVAP_MODE other
        // than TEKCEVAP becomes 2. This matches how TestGetir decodes these columns.
        int alanMode = 0;
        int cevapMode = 0;
        if (a.ALAN_MODE == Alan.ALANMODE.DÜZ)
        {
            alanMode = 1;
        }
        else
        {
            alanMode = 2;
        }

        if (a.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP)
        {
            cevapMode = 1;
        }
        else
        {
            cevapMode = 2;
        }


        // sira fixes the order of the areas, because TestGetir reads Alan rows sorted by it.
        string q_str = "INSERT INTO  " +
       "Alan(X1,X2,Y1,Y2,karakterler,alanmode,cevapmode,testkodu,sira) " +
       "VALUES("+a.X1+","+a.X2+","+a.Y1+","+a.Y2+",'"+SqlMetni(a.KARAKTER)+"',"+alanMode+","+cevapMode+",'"+ SqlMetni(testno) + "',"+a.SIRA+")";
        try
        {
            sqlDB.ExecuteQuery(q_str);

        }
        catch (UnityException e)
        {
            Debug.Log(e.ToString());
        }
    }
    public void BolumEkle(Bolum b, string testno)
    {
        
        // bolumSira is stored in sira. Questions refer to their section through this number
        // (SoruEkle's soruBolumId), not through the Bolum row id.
        string q_str = "INSERT INTO  " +
         "Bolum(testkodu,adi,cevapanahtari_A,cevapanahtari_B,cevapformulu,bolumtipi,sira)" +
         "VALUES('" + SqlMetni(testno) + "','" + SqlMetni(b.bolumAdi) + "','" + SqlMetni(b.bolumCevapAnahtari_A) + "','" + SqlMetni(b.bolumCevapAnahtari_B) + "','" + SqlMetni(b.bolumCevapFormulu) + "'," + b.bolumTipi + ","+ b.bolumSira +")";

        try
        {
            sqlDB.ExecuteQuery(q_str);

        }
        catch (UnityException e)
        {
            Debug.Log(e.ToString());
        }

    }

    public void SoruEkle(Soru s, string testno)
    {

        // bolumid receives soruBolumId, which SorulariGetir matches against the section's sira
        // value.
        string q_str = "INSERT INTO  " +
        "Soru(bolumid,soruno,kazanim,video,joker,testno)" +
        "VALUES(" + s.soruBolumId + "," + s.soruNo + ",'" + SqlMetni(s.soruKazanim) + "','" + SqlMetni(s.soruVideo) + "','" + SqlMetni(s.soruJoker) + "','" + SqlMetni(testno) + "')";
          

        try
        {
            sqlDB.ExecuteQuery(q_str);
           

        }
        catch (UnityException e)
        {
            Debug.Log(e.ToString());
        }
    }

    public void SoruEkle3(string s, string testno)
    {

        // Inserts into Testler, not Soru, setting only adi and testkodu.
        string q_str = "INSERT INTO  " +
        "Testler(adi,testkodu)" +
        "VALUES('" + SqlMetni(s) + "','" + SqlMetni(testno) + "')";


        try
        {
            sqlDB.ExecuteQuery(q_str);


        }
        catch (UnityException e)
        {
            Debug.Log(e.ToString());
        }
    }
    /// <summary>
    /// Stores every item of the list in one BEGIN ... COMMIT transaction.
    /// </summary>
    public void TestEkle5(List<Soru1> s, string testno)
    {

        // With the loop in one transaction, SQLite commits once at COMMIT instead of once per row.
        sqlDB.ExecuteQuery("BEGIN");
        for (int i = 0; i < s.Count; i++)
        {
            Soru1 satir = s[i];

            string q_str = "INSERT INTO  " +
       "Testler(adi,testkodu)" +
       "VALUES('" + SqlMetni(satir.s) + "','" + SqlMetni(satir.testNo) + "')";


            try
            {
                // A failing row is logged and skipped, and the remaining rows are still committed
                // at the end.
                sqlDB.ExecuteQuery(q_str);


            }
            catch (UnityException e)
            {
                Debug.Log(e.ToString());
            }
        }
        sqlDB.ExecuteQuery("COMMIT");


    }

    public void TestEkle4(List<Soru1> s, string testno)
    {

        SqliteDatabase dbd = new SqliteDatabase("optikus");

        // This is the number of 500-row batches, rounded up. For 1203 items, 1203/500 gives 2,
        // plus 1 for the remainder of 203, so 3 batches cover [0,500), [500,1000) and [1000,1203).
        // An empty list gives 0 batches and no query.
        int katla = s.Count / 500;

        if (s.Count % 500 > 0)
        {
            katla = katla + 1;
        }

        int ilk = 0;
        int son = 0;
        for (int i = 0; i < katla; i++)
        {
            string q_str = "INSERT INTO  " +
                     "Testler(adi,testkodu,kitapadi,uniteadi,testadi)" +
                     "VALUES";

            // The last batch stops at s.Count instead of ilk + 500.
            if (s.Count - ilk >= 500)
            {
                son = ilk + 500;
            }
            else
            {
                son = s.Count;
            }
            for (int z = ilk; z < son; z++)
            {
                Soru1 satir = s[z];

                q_str += "('" + SqlMetni(satir.s) + "','" + SqlMetni(satir.testNo) + "','" + SqlMetni(satir.kitapAdi) + "','" + SqlMetni(satir.uniteAdi) + "','" + SqlMetni(satir.testAdi) + "'),";
            }
            try
            {
                // Drops the trailing comma after the last value group before the multi-row INSERT
                // runs.
                q_str = q_str.Substring(0, q_str.Length - 1);
                // Runs on its own connection dbd, so it does not depend on the sqlDB field.
                dbd.ExecuteQuery(q_str);


            }
            catch (UnityException e)
            {
                Debug.Log(e.ToString());
            }

            ilk = ilk + 500;

        }

    }
    
    /// <summary>
    /// Replaces mydata.kitaplar with one entry per distinct kitapadi, and also sets the shared
    /// sqlDB field.
    /// </summary>
    public void GetKitaplar()
    {

        sqlDB = new SqliteDatabase("optikus");
        mydata.kitaplar.Clear();
        DataTable tbl = sqlDB.ExecuteQuery("Select DISTINCT kitapadi from Testler");
        foreach (DataRow dr in tbl.Rows)
        {

            mydata.kitaplar.Add(new secimClass() { Kitap = (string)dr["kitapadi"] });
        }
    }

    /// <summary>
    /// Fills mydata.uniteler for one book in two passes. First come the rows whose uniteadi is '-',
    /// as complete entries. Then comes one entry per distinct other unit name, with only Kitap and
    /// Unite set.
    /// </summary>
    public void GetUniteler(string kitap)
    {
        mydata.uniteler.Clear();
        SqliteDatabase sqlDB = new SqliteDatabase("optikus");
        DataTable tbl = sqlDB.ExecuteQuery("Select * from Testler where kitapadi='" + SqlMetni(kitap) + "' and uniteadi='-'");
        foreach (DataRow dr in tbl.Rows)
        {

            mydata.uniteler.Add(new secimClass()
            {
                Id = (int)dr["id"],
                Kitap = (string)dr["kitapadi"],
                Unite =(string)dr["uniteadi"],
                Test = (string) dr["testadi"],
                data =(string) dr["adi"],
                testno = (string) dr["testkodu"] });
        }

        DataTable tbl2 = sqlDB.ExecuteQuery("Select DISTINCT uniteadi from Testler where kitapadi='" + SqlMetni(kitap) + "' and uniteadi !='-'");

        foreach (DataRow dr in tbl2.Rows)
        {
            Debug.Log(dr.Keys.ToString());
            mydata.uniteler.Add(new secimClass()
            {
                Kitap = kitap,
                Unite = (string)dr["uniteadi"]
            });

        }

    }

    /// <summary>
    /// Loads the test saved in ayarlar.secim (written by setSecim) through GetTest. Nothing happens
    /// when there is no settings row or the value is null.
    /// </summary>
    public void getSecim()
    {
        SqliteDatabase sqlDB = new SqliteDatabase("optikus");
        DataTable tbl = sqlDB.ExecuteQuery("Select secim from ayarlar");
        if (tbl.Rows.Count > 0)
        {
            string secim = (string)tbl[0]["secim"];
            if (secim != null)
            {
                GetTest(secim);
            }
        }
    }
    /// <summary>
    /// Reads only the first row with this testkodu, so it expects at least one match. It clears
    /// mydata.testler, but the result goes to mydata.testyeni.
    /// </summary>
    public void GetTest(string testkodu)
    {
        SqliteDatabase sqlDB = new SqliteDatabase("optikus");
        mydata.testler.Clear();
        DataTable tbl = sqlDB.ExecuteQuery("Select * from Testler where testkodu='" + SqlMetni(testkodu) + "'");


        DataRow dr = tbl.Rows[0];

        mydata.testyeni = new secimClass()
        {
            Id = (int)dr["id"],
            Kitap = (string)dr["kitapadi"],
            Unite = (string)dr["uniteadi"],
            Test = (string)dr["testadi"],
            data = (string)dr["adi"],
            testno = (string)dr["testkodu"]

        };


    }

    /// <summary>
    /// Has no WHERE clause, so every ayarlar row gets this secim.
    /// </summary>
    public void setSecim(string secim)
    {
        SqliteDatabase sqlDB = new SqliteDatabase("optikus");

        sqlDB.ExecuteQuery("UPDATE  ayarlar SET secim = '" + SqlMetni(secim) + "'");

    }

    /// <summary>
    /// Replaces mydata.testler with the tests of one book and unit. Passing unite '-' gives the
    /// same rows that GetUniteler lists first.
    /// </summary>
    public void GetTestler(string kitap, string unite)
    {
        SqliteDatabase sqlDB = new SqliteDatabase("optikus");
        mydata.testler.Clear();
        DataTable tbl = sqlDB.ExecuteQuery("Select * from Testler where kitapadi='" + SqlMetni(kitap) + "' and uniteadi ='" + SqlMetni(unite) + "'");
        foreach (DataRow dr in tbl.Rows)
        {

            mydata.testler.Add(new secimClass()
            {
                Id = (int)dr["id"],
                Kitap = (string)dr["kitapadi"],
                Unite = (string)dr["uniteadi"],
                Test = (string)dr["testadi"],
                data = (string)dr["adi"],
                testno = (string)dr["testkodu"]
            });

        }

    }


    /// <summary>
    /// In SQLite END is the same as COMMIT. There is no try here, so an exception from any insert
    /// leaves the method before end runs. Each Soru1 supplies its own testNo.
    /// </summary>
    public void SoruEkle2(List<Soru1> sorular)
    {

        sqlDB.ExecuteQuery("begin");
        foreach (Soru1 s in sorular)
        {
            string q_str = "INSERT INTO  " +
          "Soru(bolumid,soruno,kazanim,video,joker,testno)" +
          "VALUES(" + s.soru1.soruBolumId + "," + s.soru1.soruNo + ",'" + SqlMetni(s.soru1.soruKazanim) + "','" + SqlMetni(s.soru1.soruVideo) + "','" + SqlMetni(s.soru1.soruJoker) + "','" + SqlMetni(s.testNo) + "')";


            sqlDB.ExecuteQuery(q_str);
        }
        sqlDB.ExecuteQuery("end");

    }


    /// <summary>
    /// Rebuilds a Test from the packed adi text of each matching Testler row instead of the Bolum,
    /// Alan and Soru tables. Returns null when no row matches.
    /// </summary>
    public Test TestGetir2(string testno)
    {
        Test t = null;
        List<Bolum> bolumler = new List<Bolum>();
        List<Alan> alanlar = new List<Alan>();
        string s = string.Empty;

        SqliteDatabase sqlDB = new SqliteDatabase("optikus");
        string q_str = "Select * from Testler where testkodu='" + SqlMetni(testno) + "' order by id asc";
        DataTable tbl = sqlDB.ExecuteQuery(q_str);
        if (tbl.Rows.Count > 0)
        {
            foreach (DataRow row in tbl.Rows)
            {
                s = (string)row["adi"];
                // Newlines are removed before splitting so they cannot end up inside the parsed
                // fields.
                s = s.Replace("\n", string.Empty);

                // Each marker splits the text, and the part after the first marker is read. After
                // ((t)), pipe fields 0, 2 and 3 give testTipi, testAdi and testBaslik.
                string[] testtipAdi = s.Split(new string[] { "((t))" }, StringSplitOptions.None);
                string[] testbilgi = testtipAdi[1].Split('|');

                string[] etiket = s.Split(new string[] { "((e))" }, StringSplitOptions.None);

                string[] formbolum = s.Split(new string[] { "((a))" }, StringSplitOptions.None);
                string[] bolumParcalari = s.Split(new string[] { "((b))" }, StringSplitOptions.None);
                string[] sorular = s.Split(new string[] { "((s))" }, StringSplitOptions.None);
                string[] testtipbilgisi = s.Split(new string[] { "((ex))" }, StringSplitOptions.None);

                t = new Test();
                t.testid = (int)row["id"];
                t.testAdi = testbilgi[2];
                t.testTipi = testbilgi[0];
                t.testBaslik = testbilgi[3];
                t.testTipiBilgisi = testtipbilgisi[1];
                t.etiket = etiket[1];

                // Items sit between pairs of ((a)) markers, so only the inner parts 1 to Length-2
                // are parsed. For example, '((a))1|0|10|0|20|1|ABC|2((a))' splits into three parts
                // and yields one Alan: SIRA 1, X1 0, X2 10, Y1 0, Y2 20, ALAN_MODE DÜZ, KARAKTER
                // ABC, CEVAP_MODE COKCEVAP.
                for (int i = 1; i < formbolum.Length - 1; i++)
                {
                    string[] obj = formbolum[i].Split('|');
                    Alan al = new Alan();


                    al.X1 = System.Convert.ToInt32(obj[1]);
                    al.X2 = System.Convert.ToInt32(obj[2]);
                    al.Y1 = System.Convert.ToInt32(obj[3]);
                    al.Y2 = System.Convert.ToInt32(obj[4]);
                    al.KARAKTER = obj[6];

                    int alanmodu = System.Convert.ToInt32(obj[5]);
                    int cevapmodu = System.Convert.ToInt32(obj[7]);

                    al.SIRA = System.Convert.ToInt32(obj[0]);


                    if (alanmodu == 1)
                    {
                        al.ALAN_MODE = Alan.ALANMODE.DÜZ;
                    }
                    else
                    {
                        al.ALAN_MODE = Alan.ALANMODE.YATAY;
                    }
                    if (cevapmodu == 1)
                    {
                        al.CEVAP_MODE = Alan.CEVAPMODE.TEKCEVAP;
                    }
                    else
                    {
                        al.CEVAP_MODE = Alan.CEVAPMODE.COKCEVAP;
                    }

                    alanlar.Add(al);
                }

                // Sections use the same between-markers layout, with pipe fields sira, name, key
                // A, key B, formula and type.
                for (int i = 1; i < bolumParcalari.Length - 1; i++)
                {
                    string[] obj = bolumParcalari[i].Split('|');
                    Bolum bl = new Bolum();
                    bl.bolumAdi = obj[1];



                    bl.bolumCevapAnahtari_A = obj[2].Trim();
                    bl.bolumCevapAnahtari_B = obj[3];
                    bl.bolumkitapcikTuru = string.Empty;
                    bl.bolumCevapFormulu = obj[4];
                    bl.bolumTipi = System.Convert.ToInt32(obj[5]);
                    bl.bolumSira = System.Convert.ToInt32(obj[0]);

                    Sorular sr = new Sorular();

                    // Every ((s)) item is checked for every section. A question joins the section
                    // whose sira equals its first field, compared as text.
                    for (int j = 1; j < sorular.Length - 1; j++)
                    {
                        string[] sb = sorular[j].Split('|');

                        if (sb[0] == bl.bolumSira.ToString())
                        {
                            sr.Sorularim.Add(new Soru()
                            {
                                soruBolumId = System.Convert.ToInt32(sb[0]),
                                soruNo = System.Convert.ToInt32(sb[1]),
                                soruKazanim = sb[2],
                                soruVideo = sb[3],
                                soruJoker = sb[4]

                            });

                        }
                    }

                    bl.bolumSorulari = sr;

                    bolumler.Add(bl);


                }

                // bolumler and alanlar are created once, outside the row loop. With several rows,
                // the returned Test therefore holds the sections and areas of all rows, while its
                // scalar fields come from the last row.
                t.testBolumler.Bolumlerim = bolumler;
                t.testFMT.ALANLAR = alanlar;
            }
        }

        return t;
    }

    /// <summary>
    /// Rebuilds a Test from the rows written by TestEkle, BolumEkle, AlanEkle and SoruEkle, using
    /// the sqlDB field. Returns null when Testler has no row for testno.
    /// </summary>
    public Test TestGetir(string testno)
    {
        Test t = null;
        List<Bolum> bolumler = new List<Bolum>();
        List<Alan> alanlar = new List<Alan>();

        string q_str = "Select * from Testler where testkodu='" + SqlMetni(testno) + "' order by id asc";
        DataTable tbl = sqlDB.ExecuteQuery(q_str);
        if (tbl.Rows.Count > 0)
        {

            string q_str2 = "Select * from Bolum where testkodu='" + SqlMetni(testno) + "'  order by id asc";
            DataTable tbl2 = sqlDB.ExecuteQuery(q_str2);

            string q_str3 = "Select * from Alan where testkodu='" + SqlMetni(testno) + "' order by sira asc";
            DataTable tbl4 = sqlDB.ExecuteQuery(q_str3);




            // With several Testler rows, each iteration replaces t, so the last row's header is
            // kept.
            foreach (DataRow dr in tbl.Rows)
            {
                t = new Test();
                t.testid = (int)dr["id"];
                t.testAdi = (string)dr["adi"];
                t.testTipi = (string)dr["testtipi"];
                t.testBaslik = (string)dr["kitapadi"];
                t.testTipiBilgisi = (string)dr["testtipbilgisi"];
                t.etiket = (string)dr["etiket"];

            }
            if (tbl2.Rows.Count > 0)
            {
                Bolum bl;

                foreach (DataRow dr in tbl2.Rows)
                {

                    bl = new Bolum();
                    bl.bolumId = (int)dr["id"];
                    bl.bolumAdi = (string)dr["adi"];
                    bl.bolumCevapAnahtari_A = (string)dr["cevapanahtari_A"];
                    bl.bolumCevapAnahtari_B = (string)dr["cevapanahtari_B"];
                    bl.bolumkitapcikTuru = (string)dr["kitapcikturu"];
                    bl.bolumCevapFormulu = (string)dr["cevapformulu"];
                    bl.bolumTipi = (int)dr["bolumtipi"];
                    bl.bolumSira = (int)dr["sira"];

                    Sorular sl = new Sorular();
                    // Questions are looked up by the section's sira, the value SoruEkle stored in
                    // bolumid.
                    sl.Sorularim = SorulariGetir(bl.bolumSira, testno);
                    bl.bolumSorulari = sl;

                    bolumler.Add(bl);
                }

            }

            if (tbl4.Rows.Count > 0)
            {
                Alan al;
                foreach (DataRow dr in tbl4.Rows)
                {

                    al = new Alan();
                    al.ID = (int)dr["id"];
                    al.X1 = (int)dr["X1"];
                    al.X2 = (int)dr["X2"];
                    al.Y1 = (int)dr["Y1"];
                    al.Y2 = (int)dr["Y2"];
                    al.KARAKTER = (string)dr["karakterler"];
                    int alanmodu = (int)dr["alanmode"];
                    int cevapmodu = (int)dr["cevapmode"];
                    al.SIRA = (int)dr["sira"];

                    // Any code other than 1 decodes to YATAY or COKCEVAP, matching AlanEkle's
                    // encoding.
                    if (alanmodu == 1)
                    {
                        al.ALAN_MODE = Alan.ALANMODE.DÜZ;
                    }
                    else
                    {
                        al.ALAN_MODE = Alan.ALANMODE.YATAY;
                    }
                    if (cevapmodu == 1)
                    {
                        al.CEVAP_MODE = Alan.CEVAPMODE.TEKCEVAP;
                    }
                    else
                    {
                        al.CEVAP_MODE = Alan.CEVAPMODE.COKCEVAP;
                    }

                    alanlar.Add(al);

                }
            }

            t.testBolumler.Bolumlerim = bolumler;
            t.testFMT.ALANLAR = alanlar;
        }

        return t;
    }

    /// <summary>
    /// Returns the questions of one section ordered by soruno, or an empty list when none match.
    /// bolumID is compared with the bolumid column, which holds the section's sira.
    /// </summary>
    public List<Soru> SorulariGetir(int bolumID, string testno)
    {
        List<Soru> sorular = new List<Soru>();

        string q_str = "Select * from Soru where testno='" + SqlMetni(testno) + "' and bolumid=" + bolumID + " order by soruno asc";
        DataTable tbl = sqlDB.ExecuteQuery(q_str);
        if (tbl.Rows.Count > 0)
        {
            foreach (DataRow row in tbl.Rows)
            {
                Soru s = new Soru();
                s.soruId = (int)row["id"];
                s.soruBolumId = (int)row["bolumid"];
                s.soruKazanim = (string)row["kazanim"];
                s.soruVideo = (string)row["video"];
                s.soruJoker = (string)row["joker"];
                s.testNo = (string)row["testno"];
                s.soruNo = (int)row["soruno"];

                sorular.Add(s);

            }

        }
        return sorular;
    }
}
