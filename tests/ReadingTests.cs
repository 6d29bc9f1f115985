/*
 * Runs the reading scene YgsOpticalFlowSample on a sheet picture drawn into the data folder, which
 * Engine hands over as the camera image. Test R1 is stored from packed text, and the form type's
 * data "01101" matches the data drawn on the sheet. OpenScene wires the scene's UI, sound and list
 * objects, then runs frames. The tests check the grading, the shown text and panels, the sounds
 * and vibrations, and the scenes loaded.
 */
using System.IO;
using System.Linq;
using OpenCVForUnitySample;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ReadingTests : AppTest
{
    /// <summary>
    /// One field ABCDE, one section with keys ABC and CBA, and one question.
    /// </summary>
    const string Packed = "((t))KTT|R1|Deneme 1|Kitap((t))((e))60|20|150|40|N((e))((ex))-((ex))((a))0|2|4|3|7|1|ABCDE|1((a))" +
        "((b))1|Türkçe|ABC|CBA|0|1((b))((s))1|1|k1|-|-((s))";

    readonly DatabaseManager db = new DatabaseManager();
    YgsOpticalFlowSample sample;

    public ReadingTests()
    {
        Engine.CameraPicture = Path.Combine(dataPath, "sheet.png");
        SheetPicture.Draw(Engine.CameraPicture, "01101", "ALI", 2, 3, 5, 0, 3, -1);
        db.TestEkle4(new System.Collections.Generic.List<Soru1> { new Soru1 { testNo = "R1", kitapAdi = "Kitap", uniteAdi = "-", testAdi = "Deneme 1", s = Packed } }, string.Empty);
        db.GetKitaplar();
        // The type is found by the sheet's data "01101". The last test deletes it to cover a sheet
        // of unknown type.
        db.TestTypeEkle(new TestType { formTipi = 1, data = "01101", alan = new Alan { KARAKTER = "01" } });
    }

    /// <summary>Opens the reading scene and runs its frames until idle, or the given number of frames.</summary>
    void OpenScene(int frames = 0)
    {
        GameObject quad = new GameObject("sample");
        quad.AddComponent<Renderer>();
        sample = quad.AddComponent<YgsOpticalFlowSample>();
        sample.sp = new GameObject("sound").AddComponent<soundPlayer>();
        sample.sp.source = sample.sp.gameObject.AddComponent<AudioSource>();
        // Both clip lists share two clips. The asserts expect bip1 after a reading and bip2 when
        // no test is found.
        sample.sp.bipClips = sample.sp.speechClips = new[] { AudioClip.Create("bip1", 4410, 1, 44100, false), AudioClip.Create("bip2", 4410, 1, 44100, false) };
        sample.lv = new GameObject("list").AddComponent<ListView>();
        sample.imgIsim = Ui<Image>("isim");
        sample.OptikImage = Ui<Image>("optik");
        sample.cv = Ui<CanvasGroup>("cv");
        sample.cvListe = Ui<CanvasGroup>("cvListe");
        sample.cvPuan = Ui<CanvasGroup>("cvPuan");
        sample.mText = Ui<Text>("mText");
        sample.resultText = Ui<Text>("resultText");
        // Starts the result panel hidden, so alpha 1 later shows the result was displayed.
        sample.cv.alpha = 0;
        mydata.yeniOptik = true;
        // RunUntilIdle fails while the scene still waits for frames, so a fixed frame count is
        // given for a reading that never finishes.
        if (frames == 0) RunUntilIdle();
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    [Fact]
    public void TeacherReadsAndGradesTheSheet()
    {
        db.setSecim("R1");
        OpenScene();
        Assert.Equal(new string[0], Engine.Logs.Where(l => l.StartsWith("Exception")));
        Bolum b = mydata.ogrenci.test.testBolumler.Bolumlerim.Single();
        // The answers "AD " against key ABC give A right, D wrong and one blank. With yanlisDogru
        // 4 that is net 1 - 1/4 = 0.75.
        Assert.Equal(("AD ", 1, 1, 1, 0.75f), (b.bolumOgrenciCevaplari, b.bolumDogru, b.bolumYanlis, b.bolumBos, b.bolumNet));
        // The list row appears only after one more frame.
        Engine.Frame();
        item row = Assert.Single(sample.lv.items);
        Assert.Equal(("0", "Türkçe"), (row.name, row.ders.text));
        Assert.StartsWith("Dogru : 1 - Yanlış : 1 - Boş : 1", row.sonuc.text);
        Assert.Equal(1f, sample.cv.alpha);
        Assert.Equal(new[] { "bip1" }, Engine.Played);
        Assert.Equal((150, 40), (sample.imgIsim.sprite.texture.width, sample.imgIsim.sprite.texture.height));
        OgrenciClass kept = Assert.Single(mydata.kttOgrenciler);
        // The kept class-list entry is the same object as mydata.ogrenci.
        Assert.Same(mydata.ogrenci, kept);
        Assert.Equal((1, 1, 1, 0.75f), (kept.toplamDogru, kept.toplamYanlis, kept.toplamBos, kept.toplamNet));

        sample.OnResultButton();
        Assert.Equal("kttSinavlar", Engine.Loaded[^1]);
        sample.OnNewButton();
        // A new search resets the text, hides the result and keeps the scene busy. Changing the
        // camera leaves it idle.
        Assert.Equal(("Optik aranıyor...", 0f, true), (sample.mText.text, sample.cv.alpha, Engine.Busy));
        sample.OnChangeCameraButton();
        Assert.False(Engine.Busy);
        sample.OnBackButton();
        Assert.Equal("0", Engine.Loaded[^1]);
    }

    [Fact]
    public void StudentModeShowsTheScoreAndKeepsNoClassList()
    {
        // Student mode shows the score panel instead of the list and adds nothing to the class
        // list.
        mydata.Ogrenci = true;
        db.setSecim("R1");
        OpenScene();
        Assert.Equal((0f, 1f), (sample.cvListe.alpha, sample.cvPuan.alpha));
        Assert.Equal((1, 0.75f), (mydata.ogrenci.toplamDogru, mydata.ogrenci.toplamNet));
        Assert.Empty(mydata.kttOgrenciler);
        sample.OnResultButton();
        Assert.Equal("kttPuanlama", Engine.Loaded[^1]);
    }

    [Fact]
    public void NoChosenTestIsNotFound()
    {
        // Without setSecim the starting choice stays. Expects the not-found text, bip2 and one
        // vibration.
        OpenScene();
        Assert.Equal("Test bulunamadı!", sample.mText.text);
        Assert.Equal(new[] { "bip2" }, Engine.Played);
        Assert.Equal(1, Engine.Vibrations);
        Assert.Null(mydata.ogrenci);
    }

    [Fact]
    public void SheetOfAFormTypeMissingFromTheDatabaseCannotBeRead()
    {
        db.TestTypeSil();
        db.setSecim("R1");
        OpenScene(60);
        Assert.Equal("Optik form bilgisi okunamadı!", sample.mText.text);
        Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("Exception"));
        Assert.Null(mydata.ogrenci);
        Assert.Empty(mydata.kttOgrenciler);
    }
}
