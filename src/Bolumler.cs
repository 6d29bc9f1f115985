/*
 * Wraps the list of a test's sections, each entry one Bolum.
 */
using System.Collections.Generic;

public class Bolumler
{
    public List<Bolum> Bolumlerim = new List<Bolum>();
}
