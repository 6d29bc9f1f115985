/*
 * Downloads one file with WWW in a coroutine and copies the download progress into loadingBar each
 * frame. On success it writes the bytes to "optikus2" under Application.persistentDataPath,
 * replacing any existing file. On error it only logs, and the WWW is disposed in both cases.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;

public class Guncelle2 : MonoBehaviour {

    WWW client;
    public Slider loadingBar;

    string url = "http://updates.example/files/optikus2";

    // Use this for initialization
    void Start()
    {
    }


	// Update is called once per frame
	void Update () {

    }

    public void StartDownload()
    {
        StartCoroutine(DownloadFile());
    }

    public IEnumerator DownloadFile()
    {
        client = new WWW(url);

        while (!client.isDone)
        {
            loadingBar.value = client.progress;
            // Yielding 0 resumes the loop on the next frame.
            yield return 0;
        }

        if (client.isDone && string.IsNullOrEmpty(client.error))
        {
            loadingBar.value = 1f;
            Debug.Log("downloading completed.");
            byte[] data = client.bytes;
            string dbPath =  Path.Combine(Application.persistentDataPath, "optikus2");
            File.WriteAllBytes(dbPath, data);
        }
        else
            Debug.Log("ERROR: " + client.error);
        client.Dispose();
    }
}
