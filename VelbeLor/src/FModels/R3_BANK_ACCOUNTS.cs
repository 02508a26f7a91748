/*
 * Plain entity pairing an integer ID with ACCOUNT_NUMBER and DESCRIPTION strings that have no
 * length limits.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels;

public class R3_BANK_ACCOUNTS
{
    public int ID { get; set; }
    public string ACCOUNT_NUMBER { get; set; }
    public string DESCRIPTION { get; set; }
}
