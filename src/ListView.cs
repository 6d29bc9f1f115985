using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list of the graded test's sections: one item a section, named by the section's index, which
/// fills its own texts on its first Update.
/// </summary>
public class ListView : MonoBehaviour
{
    public List<item> items = new List<item>();

    public void ListeyiOlustur()
    {
        items.Clear();
        for (int i = 0; i < mydata.test.testBolumler.Bolumlerim.Count; i++)
        {
            item it = new GameObject(i.ToString()).AddComponent<item>();
            it.ders = new GameObject("ders").AddComponent<Text>();
            it.sonuc = new GameObject("sonuc").AddComponent<Text>();
            items.Add(it);
        }
    }
}
