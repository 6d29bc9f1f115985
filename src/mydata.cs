using System.Collections.Generic;

/// <summary>
/// The app's state shared between scenes: the mode, the chosen and graded tests, the browsing lists
/// and the graded students.
/// </summary>
public static class mydata
{
    public static bool guncellendi;
    public static bool Ogrenci;
    public static bool yeniOptik;
    public static bool speechActive;

    public static Test test;
    public static secimClass testyeni = new secimClass();
    public static TestType testType;
    public static OgrenciClass ogrenci;

    public static List<secimClass> kitaplar = new List<secimClass>();
    public static List<secimClass> uniteler = new List<secimClass>();
    public static List<secimClass> testler = new List<secimClass>();
    public static List<OgrenciClass> ygsOgrenciler = new List<OgrenciClass>();
    public static List<OgrenciClass> kttOgrenciler = new List<OgrenciClass>();
    public static List<string> oncekiSonuclar = new List<string>();

    // Each yanlisDogru wrong answers take one correct answer away; maxPuan is the full score.
    public static int yanlisDogru = 4;
    public static float maxPuan = 100;
}
