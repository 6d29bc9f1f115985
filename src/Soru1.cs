/// <summary>
/// Carries one row for the bulk inserts: a Soru plus the test code and Testler text fields.
/// </summary>
public class Soru1
{
    public Soru1()
    {
    }

    public Soru soru1{get;set;}
    public string testNo{ get; set; }
    public string s { get; set; }

    public string kitapAdi { get; set; }
    public string uniteAdi { get; set; }
    public string testAdi { get; set; }


}
