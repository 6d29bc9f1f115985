/*
 * Checks network reachability and downloads an XML update document in a coroutine. When the
 * database reports the document's date as not current, it empties the local tables and refills
 * them from that document. A progress slider loops through InvokeRepeating of LateUpdate2 until
 * cancelLoading runs at the end of Start2. An Animator bool shows and hides guncellePanel.
 * mydata.guncellendi records that an update attempt has happened, so ilkclickGuncelle acts only
 * the first time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Diagnostics;


using Debug = UnityEngine.Debug;
using StopWatch = System.Diagnostics.Stopwatch;

public class Guncelle : MonoBehaviour {
    public GameObject guncellePanel;
    /// <summary>
    /// Hashed once so each toggle passes the int id rather than the parameter name.
    /// </summary>
    static int visibleVariable = Animator.StringToHash("Visible");

    public Slider sl;
    
    public Text txtguncel, internetConnection;
    private WWW www;

    /// <summary>
    /// Times the download and then, after a reset, the database import; the results only go to the
    /// log.
    /// </summary>
    private StopWatch time = new StopWatch();


    private class Alan1
    {
        public Alan alan { get; set; }
        public string testNo { get; set; }
    }

    private class Bolum1
    {
        public Bolum bolum { get; set; }
        public string testNo { get; set; }
    }

    List<Alan1> alanlar = new List<Alan1>();
    List<Bolum1> bolumler = new List<Bolum1>();
    List<Soru1> sorular = new List<Soru1>();
    
    string date = string.Empty;
    DatabaseManager dbManager = new DatabaseManager();

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Advances the slider by 0.01 per call and wraps it to 0 once it equals 1. ilkclickGuncelle
    /// starts it with a 0.1 s repeat, so one sweep takes about ten seconds.
    /// </summary>
    void LateUpdate2()
    {
        if (sl.value != 1.0f)
            sl.value += 0.01f;
        else
            sl.value = 0f;
    }

    void startLoading()
    {
    }

    void cancelLoading()
    {
        // CancelInvoke matches by method name, so this string must stay the same as the one passed
        // to InvokeRepeating.
        CancelInvoke("LateUpdate2");
    }

    public void ToggleguncellePanel()
    {
        // Flips the current value, so the panel's final state depends on how many toggles have
        // run.
        guncellePanel.GetComponent<Animator>().SetBool(visibleVariable, !guncellePanel.GetComponent<Animator>().GetBool(visibleVariable));
    }

    public bool NetworkCheck()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            internetConnection.text = "İnternet bağlantınız yok!";
            return false;
        }
        else
        {
            internetConnection.text = "İnternet bağlantınız var.";
            return true;
        }
    }
    public void clickGuncelle()
    {
        if(NetworkCheck())
            StartCoroutine(Start2());
        else
            txtguncel.text = "Bağlantı sorunu!\nİnternet bağlantınızı kontrol ediniz.";
        
    }

    public void ilkclickGuncelle()
    {

        // The flag is set even when the network check fails, so this method does not repeat an
        // offline first attempt.
        if(!mydata.guncellendi)
        {
            if (NetworkCheck()){
                InvokeRepeating("LateUpdate2", 1f, 0.1f);
                StartCoroutine(Start2());
                ToggleguncellePanel();
            }
            
            mydata.guncellendi = true;
        }
        
    }
    /// <summary>
    /// Waits for the whole response, then compares its tarih date with the database through
    /// Guncelmi. On the not-current path, the five delete calls run before the import and outside
    /// its try.
    /// </summary>
    IEnumerator Start2()
    {

        time.Start();
        string url = "http://updates.example/data/update.php";
        www = new WWW(url);

        txtguncel.text = "Uygulama güncelleniyor...\nLütfen bekleyiniz.";
        yield return www;

        
        if (www.error == null)
        {
            txtguncel.text = "Çok az kaldı!";
            //Load the XML
            Debug.Log("Loaded following XML " + www.data);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(www.data);
            // Selects the root element named data; nodes[0] is that element and holds tarih,
            // testtype and testler.
            XmlNodeList nodes = xmlDoc.SelectNodes("data");
            
            date = nodes[0].SelectSingleNode("tarih").InnerText; // the parent node is <data>
            Debug.Log(date);
            bool guncel = dbManager.Guncelmi(date);
            Debug.Log("Guncel:" + guncel.ToString());

            txtguncel.text = "tarih:" + date;

            if (!guncel)
            {
                txtguncel.text = "Uygulama güncel değilmiş.";

                dbManager.AlanlariSil();
                dbManager.BolumleriSil();
                dbManager.TestleriSil();
                dbManager.TestTypeSil();
                dbManager.SoruSil();
                txtguncel.text = "Herşey silindi.";


                time.Stop();
                Debug.Log("Time : " + time.ElapsedMilliseconds);
                time.Reset();
                time.Start();

                // A line that cannot be read or stored keeps the old date, so the next update
                // loads everything again.
                try
                {
                    // Imports test types first, then tests. Each ProcessBooks call also toggles
                    // the panel through OpenAnaSayfa.
                    ProcessBooks(nodes[0].SelectNodes("testtype/ttype"), 1);
                    txtguncel.text = "Neredeyse bitti.";
                    ProcessBooks(nodes[0].SelectNodes("testler/test"), 2);

                    time.Stop();
                    Debug.Log("db Time : " + time.ElapsedMilliseconds);
                    dbManager.GuncellemeYenile(date);
                    txtguncel.text = "Uygulama güncellendi.";
                }
                catch (Exception e)
                {
                    txtguncel.text = "Bir sorun var!";
                    Debug.Log("ERROR: " + e);
                }

            }
            else
            {

                txtguncel.text = "Uygulama güncel.";

            }
            // Set on both the up-to-date path and the import path, including a failed import.
            mydata.guncellendi = true;
        }
        else
        {
            txtguncel.text = "Bir sorun var!";
            txtguncel.text = "Bağlantı sorunu internetinizi kontrol ediniz.";
            NetworkCheck();
            Debug.Log("ERROR: " + www.error);
            mydata.guncellendi = true;
        }
        // When both ProcessBooks calls finish, they have already toggled the panel twice. This
        // third toggle therefore leaves it flipped once overall, as the single toggle does on the
        // up-to-date path.
        ToggleguncellePanel();
        cancelLoading();

        dbManager.GetKitaplar();
        www.Dispose();
    }

    /// <summary>
    /// Type 1 reads each node's text as nine '|'-separated fields. They are four integers for X1,
    /// X2, Y1 and Y2, then KARAKTER, then "1" for DÜZ (else YATAY), "1" for TEKCEVAP (else
    /// COKCEVAP), formTipi and data. It inserts one TestType per node. Type 2 gathers every test
    /// node into one list and inserts it with a single TestEkle4 call.
    /// </summary>
    private void ProcessBooks(XmlNodeList nodes,int type)
    {
        mydata.guncellendi = true;
        switch (type)
	    {
            case 1:
                // Testtype
                TestType q;
                foreach (XmlNode node in nodes)
                {
                    q = new TestType();
                    // Fewer than nine fields or a non-numeric integer field throws, and the
                    // exception reaches the try in Start2.
                    string[] dd = node.InnerText.Split('|');
                    q.alan.X1 = int.Parse(dd[0]);
                    q.alan.X2 = Convert.ToInt32(dd[1]);
                    q.alan.Y1 = Convert.ToInt32(dd[2]);
                    q.alan.Y2 = Convert.ToInt32(dd[3]);

                    q.alan.KARAKTER = dd[4];

                    if (dd[5] == "1")
                        q.alan.ALAN_MODE = Alan.ALANMODE.DÜZ;
                    else
                        q.alan.ALAN_MODE = Alan.ALANMODE.YATAY;

                    if (dd[6] == "1")
                        q.alan.CEVAP_MODE = Alan.CEVAPMODE.TEKCEVAP;
                    else
                        q.alan.CEVAP_MODE = Alan.CEVAPMODE.COKCEVAP;

                    q.formTipi = Convert.ToInt32(dd[7]);
                    q.data = dd[8];

                    txtguncel.text = "Buraya kadar hersey güzel";
                    dbManager.TestTypeEkle(q);
                    txtguncel.text = "Hatta burada da";
			    }
                Debug.Log("Testtype  Tamamlandı!");
                break;
            case 2:
                Debug.Log("count:" + nodes.Count);
                Test us;
                List<Soru1> soruls = new List<Soru1>();
                foreach (XmlNode node in nodes)
                {
                    string p = node.InnerText;
                    // A missing attribute makes the indexer return null, and reading Value then
                    // throws NullReferenceException, which the UnityException catch below does not
                    // handle.
                    string tno = node.Attributes["tno"].Value.Trim();
                    string kitap = node.Attributes["kitap"].Value.Trim();
                    string unite = node.Attributes["unite"].Value.Trim();
                    string test = node.Attributes["test"].Value.Trim();
                    soruls.Add(new Soru1 {testNo =  tno, s = p, kitapAdi = kitap, uniteAdi = unite, testAdi=test });

                }
                try
                {
                    
                    // Only UnityException is caught here. Its text replaces the status message and
                    // ProcessBooks still returns normally, so Start2 goes on to store the new
                    // date.
                    dbManager.TestEkle4(soruls, string.Empty);
                }
                catch (UnityException e)
                {
                    txtguncel.text = e.ToString();
                }
                

                break;
         }
        mydata.guncellendi = true;


        Debug.Log("Guncelleme Tamamlandı!");
        OpenAnaSayfa();
    }

    void OpenAnaSayfa()
    {
        ToggleguncellePanel();
    }

    void veriGiris()
    {
        time.Reset(); 
        time.Start();
        
        time.Stop();
        Debug.Log("db time :" + time.ElapsedMilliseconds );
    }
}
