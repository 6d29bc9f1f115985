using System.Collections.Generic;

/// <summary>
/// One field of bubbles on a sheet: its grid (X1..X2, Y1..Y2), its choice characters, how it is read,
/// and what was read from it with the points of the marks found for each question.
/// </summary>
public class Alan
{
    public enum ALANMODE { DÜZ, YATAY }
    public enum CEVAPMODE { TEKCEVAP, COKCEVAP }

    public int ID;
    public int X1;
    public int X2;
    public int Y1;
    public int Y2;
    public int SIRA;
    public string KARAKTER;
    public string OKUNAN_DEGER;
    public ALANMODE ALAN_MODE;
    public CEVAPMODE CEVAP_MODE;
    public List<List<OpenCVForUnity.Point>> points = new List<List<OpenCVForUnity.Point>>();
}
