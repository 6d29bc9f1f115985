using System.Collections.Generic;

/// <summary>
/// One subject's result: correct (dogru), wrong (yanlis), blank (bos) and net, with its questions,
/// key and the student's answers.
/// </summary>
public class DYBN
{
    public int dogru;
    public int yanlis;
    public int bos;
    public float net;
    public List<Soru> sorularim;
    public char[] cevapanahtari;
    public char[] ogrencicevaplari;
}
