/*
 * Drives the main menu: buttons load other scenes by name or quit the application. The
 * student/teacher choice is kept in the shared mydata.Ogrenci flag and shown by tinting the chosen
 * image. The role can be changed by the two image buttons or by the slider, whose value 1 means
 * teacher. Start paints the current role on entry, and clickqr uses the flag to pick which reading
 * scene opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;
using UnityEngine.Networking;


public class MainMenuControl : MonoBehaviour
{
    public Slider mSlider;
    public Image imgExit1;
    public Image imgExit2;
    public Text imgExit3;
    public Text imgExit4;
    public Button imgExit5;
    public Button imgExit6;
    public Image imgOgretmen;
    public Image imgOgrenci;
    /// <summary>
    /// Highlight tint; it stays the default Color until Start parses it.
    /// </summary>
    Color myColor = new Color();

  

    void Awake()
    {
      
    }

    // Use this for initialization
    void Start()
    {
        // Parsed before the branch so the teacher branch, which does not parse, also gets the
        // highlight color.
        ColorUtility.TryParseHtmlString("#F0598BFF", out myColor);
        Debug.Log(mydata.guncellendi.ToString());
        if (mydata.Ogrenci)
        {
            ColorUtility.TryParseHtmlString("#F0598BFF", out myColor);
            imgOgrenci.color = myColor;
            imgOgretmen.color = Color.white;
        }
        else
        {
            imgOgrenci.color = Color.white;
            imgOgretmen.color = myColor;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void clicktest()
    {
        Application.LoadLevel("okumadeneme");
    }
    public void clickqr()
    {
        // The flag is set before the scene switch, so it is already true when the next scene
        // starts.
        mydata.yeniOptik = true;
        if (mydata.Ogrenci)
        {
            Application.LoadLevel("YGSOptikokuma");
        }
        else
        {
            Application.LoadLevel("YGSOgretmen");
        }
    }
    public void clickayarlar()
    {
    }
    public void clickkitap()
    {
        Application.LoadLevel("ScrollView");
    }
    public void clickCikis()
    {
        Application.Quit();

    }
    public void sliderChanged()
    {
        // Value 1 selects teacher; any other value, including one between 0 and 1, selects
        // student.
        if (mSlider.value == 1)
        {
            mydata.Ogrenci = false;
        }
        else
        {
            mydata.Ogrenci = true;
        }
    }
    /// <summary>
    /// Flips the slider between 0 and 1. This method itself sets only the slider value, not
    /// mydata.Ogrenci.
    /// </summary>
    public void sliderButton()
    {
        if (mSlider.value == 1)
        {

            mSlider.value = 0;
        }
        else
        {
            mSlider.value = 1;

        }
    }
    public void clickHakkimizda()
    {
        Application.LoadLevel("YGShakkimizda");
    }

    public void clickYardim()
    {
        Application.LoadLevel("yardim");
    }
    public void clickAnamenu()
    {
        Application.LoadLevel("bb");

    }
    public void ExitYes()
    {
        Application.Quit();
    }

    public void clickOgretmen()
    {
        imgOgrenci.color = Color.white;
        imgOgretmen.color = myColor;
        mydata.Ogrenci = false;

    }
    public void clickOgrenci()
    {
        imgOgrenci.color = myColor;
        imgOgretmen.color = Color.white;
        mydata.Ogrenci = true;
    }
}
