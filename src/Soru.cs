/// <summary>
/// One question of a section, with its learning outcome (kazanim), video and hint (joker).
/// </summary>
public class Soru
{
    public int soruId;
    public int soruBolumId;
    public int soruNo;
    public string soruKazanim;
    public string soruVideo;
    public string soruJoker;
    public string testNo;
}
