using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels;

/// <summary>
/// Tabela z definicjami stosowanych procedur VAT
/// </summary>
public partial class R3_VAT_PROCEDURY
{
    /// <summary>
    /// Pole klucza głownego
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]

    public int ID { get; set; }

    /// <summary>
    /// <para>Rejestr VAT - Type</para>
    /// <para>ZADOCHODOWY - Attract Revenu VAT</para>
    /// <para> ZWROTY - Returns</para>
    /// <para>SAMOCZYNNY - Scroll VAT</para>
    /// <para>NABYCIE - Profit</para>
    /// </summary>
    public string TYP_VAT { get; set; } = null!;

    /// <summary>
    /// VAT REJESTER - Oznaczenie
    /// <para> DOMESTIC - Krajowe</para>
    /// <para> INTRACOMMUNITY - Wewnatrzwspolnotowe </para>
    /// <para> EXPORT - nie stwierdzono</para>
    /// </summary>
    public string OZNACZENIE { get; set; } = null!;

    /// <summary>
    /// Skrózony opis rejestru VAT
    /// </summary>
    public string OPIS_SKROT { get; set; } = null!;

    /// <summary>
    /// Opis procedury VAT
    /// </summary>
    public string OPIS { get; set; } = null!;

    /// <summary>
    /// Header count for register VAT values
    /// </summary>
    public int DLA_NAGLOWKOW { get; set; }

    /// <summary>
    /// Position count for register VAT values
    /// </summary>
    public int DLA_POZYCJI { get; set; }
}
