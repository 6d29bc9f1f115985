/// <summary>
/// A form type: the field that holds the sheet's code and the reader (formTipi) its sheets need.
/// </summary>
public class TestType
{
    public int id = -1;
    public string data;
    public int formTipi;
    public Alan alan = new Alan();
}
