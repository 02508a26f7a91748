/*
 * Entity with an integer ID and two length-limited strings, SKROT and NAZWA.
 */
using System.ComponentModel.DataAnnotations;

namespace VelbeLor.FModels;

public class GM_MIARY
{
    public int ID { get; set; }
    [StringLength(25)] public string SKROT { get; set; }
    [StringLength(250)] public string NAZWA { get; set; }
}
