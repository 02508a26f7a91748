/*
 * Entity holding ID, NAZWA, integer TERMIN and ARCHIWALNY, plus a KONTO reference that may be
 * null.
 */
using System.ComponentModel.DataAnnotations;

namespace VelbeLor.FModels;

public class GM_SPOSOBY_ZAP
{
    public int ID { get; set; }
    public string NAZWA { get; set; }

    public int TERMIN { get; set; }

    public int ARCHIWALNY { get; set; }

    //	Konto bankowe
    public int? KONTO { get; set; }
}
