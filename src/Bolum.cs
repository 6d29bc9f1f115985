/// <summary>
/// One section of a test: its answer keys, the formula naming the fields it is read from, and the
/// student's answers and counts once graded.
/// </summary>
public class Bolum
{
    public int bolumId;
    public string bolumAdi;
    public string bolumCevapAnahtari_A;
    public string bolumCevapAnahtari_B;
    public string bolumkitapcikTuru;
    public string bolumCevapFormulu;
    public int bolumTipi;
    public int bolumSira;
    public Sorular bolumSorulari;
    public string bolumOgrenciCevaplari;
    public int bolumDogru;
    public int bolumYanlis;
    public int bolumBos;
    public float bolumNet;
}
