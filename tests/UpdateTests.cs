/*
 * Checks the app's update flow against a local HTTP listener that serves files from a temporary
 * folder and is named as the proxy. Each test writes the responses it needs under that folder,
 * triggers a Guncelle or Guncelle2 component, runs the engine until idle, and then checks the
 * shown text, the stored database and the logs. The listener is started once for the class. Before
 * each test the constructor empties the served folder and builds a fresh component with its UI
 * parts.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpdateTests : AppTest
{
    // One update-server stand-in for the whole run, named by http_proxy before the first request.
    static readonly string site = Directory.CreateTempSubdirectory("optikus-site").FullName;
    /// <summary>
    /// Static initializers run in textual order, so site is set before StartServer reads it;
    /// swapping these two fields would pass a null folder.
    /// </summary>
    static readonly HttpListener server = StartServer();

    static HttpListener StartServer()
    {
        // Binding to port 0 lets the system pick a free port, which is read and then released for
        // the listener to take.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        // Clearing no_proxy leaves no exclusion list from the environment to route requests around
        // the proxy.
        Environment.SetEnvironmentVariable("no_proxy", null);
        return UpdateServer.Start(port, site);
    }

    readonly Guncelle guncelle;

    public UpdateTests()
    {
        Assert.True(server.IsListening);
        // Only files are deleted, so a response served by an earlier test cannot answer this one;
        // the directories stay and Serve reuses them.
        foreach (string f in Directory.GetFiles(site, "*", SearchOption.AllDirectories)) File.Delete(f);
        guncelle = new GameObject("guncelle").AddComponent<Guncelle>();
        guncelle.guncellePanel = new GameObject("panel");
        guncelle.guncellePanel.AddComponent<Animator>();
        guncelle.sl = Ui<Slider>("slider");
        guncelle.txtguncel = Ui<Text>("txtguncel");
        guncelle.internetConnection = Ui<Text>("internet");
    }

    static void Serve(string path, string text)
    {
        // Paths such as data/update.php need their subfolder before the file can be written.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(site, path)));
        File.WriteAllText(Path.Combine(site, path), text);
    }

    /// <summary>
    /// Only the date and the test name vary; the type line stays fixed, ending in the code 01101
    /// that the first test looks up.
    /// </summary>
    static void ServeUpdate(string date, string testName) => Serve("data/update.php",
        "<data><tarih>" + date + "</tarih><testtype><ttype>1|2|3|4|AB|2|2|3|01101</ttype></testtype><testler>" +
        "<test tno=\"K1\" kitap=\"Kitap\" unite=\"-\" test=\"" + testName + "\">((t))KTT|K1|" + testName + "|Kitap((t))((e))1|1|9|9|N((e))((ex))-((ex))" +
        "((a))0|0|2|0|4|1|ABCDE|1((a))((b))1|Türkçe|ABC|CBA|0|1((b))((s))1|1|k|-|-((s))</test></testler></data>");

    [Fact]
    public void UpdateStoresTheServedDataOnlyWhenItsDateDiffers()
    {
        ServeUpdate("2026-12-01", "Deneme 1");
        guncelle.clickGuncelle();
        RunUntilIdle();
        Assert.Equal("Uygulama güncellendi.", guncelle.txtguncel.text);
        DatabaseManager db = new DatabaseManager();
        Assert.True(db.Guncelmi("2026-12-01"));
        TestType type = db.TestTypeGetir("01101");
        Assert.Equal((3, Alan.ALANMODE.YATAY, "AB"), (type.formTipi, type.alan.ALAN_MODE, type.alan.KARAKTER));
        Assert.Equal("Deneme 1", db.TestGetir2("K1").testAdi);
        Assert.Equal("Kitap", Assert.Single(mydata.kitaplar).Kitap);

        // The date is unchanged, so the update must report "up to date" and keep the old name even
        // though the served name differs.
        ServeUpdate("2026-12-01", "Değişti");
        guncelle.clickGuncelle();
        RunUntilIdle();
        Assert.Equal("Uygulama güncel.", guncelle.txtguncel.text);
        Assert.Equal("Deneme 1", db.TestGetir2("K1").testAdi);
    }

    [Fact]
    public void FailedUpdateSaysSoAndDeletesNothing()
    {
        DatabaseManager db = new DatabaseManager();
        // A stored test K9 must still be there after the failed update.
        db.TestEkle4(new System.Collections.Generic.List<Soru1> { new Soru1 { testNo = "K9", s = "eski" } }, string.Empty);

        // With no connection the click answers at once and starts no work, so Engine stays idle.
        Engine.InternetReachable = false;
        guncelle.clickGuncelle();
        Assert.Equal(("İnternet bağlantınız yok!", "Bağlantı sorunu!\nİnternet bağlantınızı kontrol ediniz."), (guncelle.internetConnection.text, guncelle.txtguncel.text));
        Assert.False(Engine.Busy);

        Engine.InternetReachable = true;
        // The constructor left the folder empty, so the request fails and the log must hold an
        // error naming 404.
        guncelle.clickGuncelle();
        RunUntilIdle();
        Assert.Equal("Bağlantı sorunu internetinizi kontrol ediniz.", guncelle.txtguncel.text);
        Assert.Contains(Engine.Logs, l => l.StartsWith("ERROR: ") && l.Contains("404"));
        Assert.Single(new SqliteDatabase("optikus").ExecuteQuery("SELECT * FROM Testler WHERE testkodu = 'K9'").Rows);
    }

    [Fact]
    public void UpdateWithAnUnreadableLineSaysSoStopsTheLoaderAndKeepsTheOldDate()
    {
        // A type line with only three fields is the unreadable input; its date must not be stored.
        Serve("data/update.php", "<data><tarih>2026-12-01</tarih><testtype><ttype>1|2|3</ttype></testtype><testler></testler></data>");
        guncelle.ilkclickGuncelle();
        RunUntilIdle();
        Assert.Equal("Bir sorun var!", guncelle.txtguncel.text);
        Assert.False(new DatabaseManager().Guncelmi("2026-12-01"));
        Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void FirstUpdateRunsOnceAndMovesTheSlider()
    {
        ServeUpdate("2026-12-01", "Deneme 1");
        guncelle.ilkclickGuncelle();
        // Stepping 21 frames before running to idle shows that the slider moves while the update
        // is still in progress.
        for (int i = 0; i < 21; i++) Engine.Frame();
        Assert.True(guncelle.sl.value > 0);
        RunUntilIdle();
        Assert.Equal("Uygulama güncellendi.", guncelle.txtguncel.text);
        Assert.True(mydata.guncellendi);

        guncelle.txtguncel.text = string.Empty;
        // Once mydata.guncellendi is set, a second first-update call does nothing: it starts no
        // work and leaves the text empty.
        guncelle.ilkclickGuncelle();
        Assert.False(Engine.Busy);
        Assert.Equal(string.Empty, guncelle.txtguncel.text);
    }

    [Fact]
    public void DownloadWritesTheServedDatabase()
    {
        // Zero and high bytes check that the file arrives byte for byte.
        byte[] served = { 1, 2, 3, 250, 0, 7 };
        Directory.CreateDirectory(Path.Combine(site, "files"));
        File.WriteAllBytes(Path.Combine(site, "files/optikus2"), served);
        Guncelle2 indir = new GameObject("indir").AddComponent<Guncelle2>();
        indir.loadingBar = Ui<Slider>("bar");
        indir.StartDownload();
        RunUntilIdle();
        Assert.Equal(served, File.ReadAllBytes(Path.Combine(dataPath, "optikus2")));
        Assert.Equal(1f, indir.loadingBar.value);
    }
}
