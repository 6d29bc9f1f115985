/*
 * Drives MainMenuControl through its click handlers, with plain slider and image objects attached.
 * Each step checks mydata.Ogrenci, which of the two images is highlighted, and the scene clickqr
 * loads for the current mode.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : AppTest
{
    /// <summary>
    /// The highlight colour, from the bytes F0 59 8B at full alpha.
    /// </summary>
    static readonly Color pink = new Color(0xF0 / 255f, 0x59 / 255f, 0x8B / 255f, 1f);

    static void AssertColor(Color expected, Color actual)
    {
        // Compares the printed forms of the colours rather than their float fields.
        Assert.Equal(expected.ToString(), actual.ToString());
    }

    [Fact]
    public void ModeTapsAndSliderChooseTheReadingScene()
    {
        MainMenuControl menu = new GameObject("menu").AddComponent<MainMenuControl>();
        menu.mSlider = Ui<Slider>("slider");
        menu.imgOgrenci = Ui<Image>("ogrenci");
        menu.imgOgretmen = Ui<Image>("ogretmen");
        // Wires the slider to sliderChanged by hand, the way a scene's event binding would.
        menu.mSlider.onValueChanged.AddListener(v => menu.sliderChanged());
        Engine.Frame();

        menu.clickOgretmen();
        Assert.False(mydata.Ogrenci);
        AssertColor(pink, menu.imgOgretmen.color);
        AssertColor(Color.white, menu.imgOgrenci.color);
        menu.clickqr();
        Assert.Equal("YGSOgretmen", Engine.Loaded[^1]);

        menu.clickOgrenci();
        Assert.True(mydata.Ogrenci);
        AssertColor(pink, menu.imgOgrenci.color);
        AssertColor(Color.white, menu.imgOgretmen.color);
        menu.clickqr();
        Assert.Equal("YGSOptikokuma", Engine.Loaded[^1]);
        Assert.True(mydata.yeniOptik);

        // Each call flips the mode, so two calls return it to the student side.
        menu.sliderButton();
        Assert.False(mydata.Ogrenci);
        menu.sliderButton();
        Assert.True(mydata.Ogrenci);
    }
}
