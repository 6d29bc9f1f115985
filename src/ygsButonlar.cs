using UnityEngine;

/// <summary>
/// The results scene's buttons: shows or hides the PDF panel through its Animator's "Visible" bool.
/// </summary>
public class ygsButonlar : MonoBehaviour
{
    public GameObject pdfPanel;
    static int visibleVariable = Animator.StringToHash("Visible");

    public void TogglePdfPanel()
    {
        pdfPanel.GetComponent<Animator>().SetBool(visibleVariable, !pdfPanel.GetComponent<Animator>().GetBool(visibleVariable));
    }
}
