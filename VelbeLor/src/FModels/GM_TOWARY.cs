/*
 * Entity row with length-limited SKROT and NAZWA, integer GRUPA, STAWKAVAT and ARCHIWALNY, and a
 * unit link.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels;

public class GM_TOWARY
{
    public int ID { get; set; }
    [StringLength(25)] public string SKROT { get; set; }
    [StringLength(250)] public string NAZWA { get; set; }
    public int GRUPA { get; set; }
    /// <summary>
    /// ForeignKey names Units, so this value must match the ID of the GM_MIARY row that Units
    /// refers to.
    /// </summary>
    [ForeignKey("Units")] public int JEDNOSTKA { get; set; }
    public int STAWKAVAT { get; set; }
    public int ARCHIWALNY { get; set; }
    public virtual GM_MIARY Units { get; set; }
}
