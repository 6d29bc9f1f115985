using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a fresh engine, a fresh persistentDataPath folder and the app's starting state.
/// </summary>
public abstract class AppTest : IDisposable
{
    // The app starts with this choice (no test chosen) and only ever replaces it.
    static readonly secimClass noChoice = mydata.testyeni;

    protected readonly string dataPath = Directory.CreateTempSubdirectory("optikus-test").FullName;

    protected AppTest()
    {
        Engine.Clear();
        Engine.Logs.Clear();
        Engine.Loaded.Clear();
        Engine.Opened.Clear();
        Engine.Played.Clear();
        Engine.Vibrations = 0;
        Engine.DataPath = dataPath;
        Engine.InternetReachable = true;
        mydata.guncellendi = mydata.Ogrenci = mydata.yeniOptik = mydata.speechActive = false;
        mydata.test = null;
        mydata.testyeni = noChoice;
        mydata.testType = null;
        mydata.ogrenci = null;
        foreach (var list in new System.Collections.IList[] { mydata.kitaplar, mydata.uniteler, mydata.testler, mydata.ygsOgrenciler, mydata.kttOgrenciler, mydata.oncekiSonuclar })
            list.Clear();
        mydata.yanlisDogru = 4;
        mydata.maxPuan = 100;
    }

    protected static T Ui<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>Runs frames until nothing waits for one (at least one frame, at most 400).</summary>
    protected static void RunUntilIdle()
    {
        int frames = 0;
        do
        {
            Engine.Frame();
            System.Threading.Thread.Sleep(5);
        } while (Engine.Busy && ++frames < 400);
        Assert.False(Engine.Busy);
    }

    public void Dispose()
    {
        Engine.Clear();
        Directory.Delete(dataPath, true);
    }
}
