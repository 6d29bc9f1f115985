/*
 * Fills one result row once its GameObject has been renamed, parsing the name as an index into
 * mydata.test's sections. Type-1 sections show counts and a percentage: 12 correct out of 20 gives
 * 60 with two decimals. Other types show the raw answers.
 */
using UnityEngine;
using UnityEngine.UI;

public class item : MonoBehaviour {

	public Text ders;
	public Text sonuc;

	private int id;
	private bool baslangic = true;
	
	void Update()
	{
		if (transform.name != "item" && baslangic)
		{    //transform.name != "item " denildiğinde çalışır
			// Cleared before parsing, so a name that fails to parse is not retried. The resulting
			// FormatException is not caught by the UnityException handler.
			baslangic = false;
			try
			{
				id = int.Parse(transform.name);
				Bolum bolum = mydata.test.testBolumler.Bolumlerim[id];

				ders.text = bolum.bolumAdi;

				if(bolum.bolumTipi == 1)
				{
                    // A section with no counted answers shows 0 instead of dividing by zero.
                    int toplam = bolum.bolumBos + bolum.bolumDogru + bolum.bolumYanlis;
                    string puan = (toplam == 0 ? 0f : ( 100f / toplam) * bolum.bolumDogru).ToString("F2");
					sonuc.text = "Dogru : " + bolum.bolumDogru + " - Yanlış : " + bolum.bolumYanlis + " - Boş : " + bolum.bolumBos + " - Puan: " + puan;
				}else{
					
					sonuc.text = bolum.bolumOgrenciCevaplari;
				}

			}
			catch (UnityException)
			{
			}
		}
	}
}
