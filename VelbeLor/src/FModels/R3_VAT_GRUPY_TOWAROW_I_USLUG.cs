using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels;

/// <summary>
/// Tabela ewidencji stawek VAT z podstawowymi parametrami
/// </summary>
public partial class R3_VAT_GRUPY_TOWAROW_I_USLUG
{
    /// <summary>
    /// Pole klucza głownego
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]

    public int ID { get; set; }

    /// <summary>
    /// Nullable, so code reading rate designations must handle rows without one.
    /// </summary>
    public string? OZNACZENIE { get; set; }

    /// <summary>
    /// Nazwa VAT rate
    /// </summary>
    public string? OPIS_SKROT { get; set; }

    /// <summary>
    /// Opis VAT Rate
    /// </summary>
    public string? OPIS { get; set; }
}
