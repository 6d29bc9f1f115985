using System.Collections.Generic;

/// <summary>
/// A test with its sections (testBolumler), its answer-sheet fields (testFMT) and, for YGS, its scores.
/// </summary>
public class Test
{
    public int testid;
    public string testAdi;
    public string testTipi;
    public string testBaslik;
    public string testTipiBilgisi;
    public string etiket;
    public string testKodu;
    public Bolumler testBolumler = new Bolumler();
    public FMT testFMT = new FMT();
    public List<float> ygsPuanlar;
}
