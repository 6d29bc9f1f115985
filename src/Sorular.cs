/*
 * Wraps the list of a section's questions, kept in Bolum.bolumSorulari.
 */
using System.Collections.Generic;

public class Sorular
{
    public List<Soru> Sorularim = new List<Soru>();
}
