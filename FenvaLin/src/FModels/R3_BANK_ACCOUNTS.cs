/*
 * Entity with an integer ID and nullable ACCOUNT_NUMBER and DESCRIPTION strings.
 */
using FenvaLin.FModels;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenvaLin.FModels
{
    public class R3_BANK_ACCOUNTS
    {
        public int ID { get; set; }
        public string? ACCOUNT_NUMBER { get; set; }
        public string? DESCRIPTION { get; set; }
    }
}
