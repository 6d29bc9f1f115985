using System.Collections.Generic;

/// <summary>
/// The fields of an answer-sheet format.
/// </summary>
public class FMT
{
    public List<Alan> ALANLAR = new List<Alan>();
}
