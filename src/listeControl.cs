/// <summary>
/// The class list scene's controls: its PDF panel shows and hides as ygsButonlar's does.
/// </summary>
public class listeControl : ygsButonlar
{
}
