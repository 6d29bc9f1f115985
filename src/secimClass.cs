/// <summary>
/// One entry of the test browser: a book, a unit or a test (with its packed data and code).
/// </summary>
public class secimClass
{
    public int Id;
    public string Kitap;
    public string Unite;
    public string Test;
    public string data;
    public string testno;
}
