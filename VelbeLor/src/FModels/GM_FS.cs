/*
 * Holds one GM_FS row as a flat entity with no navigation properties and no logic. Its fields fall
 * into groups: numbering fields, parallel _PLATNIKA and _ODBIORCY groups of names, ids and address
 * parts, WAL_ and PLN_ amount pairs, DOSTAWA_ delivery fields, and FISKALIZACJA_ and VAT fields.
 * Values are only carried here. No code ties the WAL_ and PLN_ amounts together or checks them
 * against KURS.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelbeLor.FModels
{
	public class GM_FS
	{
		/// <summary>
		/// The application supplies ID and the database does not generate it, so every insert must
		/// carry a set value.
		/// </summary>
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public int ID { get; set; }
		/// <summary>
		/// Most numeric columns are nullable ints, so an absent value arrives as null rather than
		/// 0, and readers need HasValue checks or a default.
		/// </summary>
		public int? MAGNUM { get; set; }
		public string TYP_DOK_MAGAZYNOWEGO { get; set; }
		public string KOD { get; set; }
		public DateTime? DATA_WYSTAWIENIA { get; set; }
		public int? ROK { get; set; }
		public int? MIESIAC { get; set; }
		public int? NR { get; set; }
		public string NUMER { get; set; }
		public int? BLOKADA { get; set; }
		public int? FISKALNY { get; set; }
		public int? SPOSOB_LICZENIA { get; set; }
		public int? RODZAJ_CENY { get; set; }
		public int? RODZAJ_RABATU { get; set; }
		public int? ID_TABELI_KURSOWEJ { get; set; }
		public int? ID_WALUTY { get; set; }
		/// <summary>
		/// KURS is a nullable decimal. Nothing in this class derives the PLN_ amounts from the WAL_
		/// amounts with it, so both sets are stored as given.
		/// </summary>
		public decimal? KURS { get; set; }
		public DateTime? DATA_PLATNOSCI { get; set; }
		/// <summary>
		/// DATA_SPRZEDAZY is not nullable, unlike DATA_WYSTAWIENIA and DATA_PLATNOSCI, so an unset
		/// value reads as DateTime.MinValue instead of null.
		/// </summary>
		public DateTime DATA_SPRZEDAZY { get; set; }
		public string NUMER_TABELI_KURSOWEJ { get; set; }
		public string NAZWA_DOKUMENTU { get; set; }
		public int? ID_PLATNIKA { get; set; }
		public int? ID_ODBIORCY { get; set; }
		/// <summary>
		/// These ten _PLATNIKA fields match the ten _ODBIORCY fields that follow, name for name.
		/// Later pairs such as GLN, EORI and the name parts keep the same split.
		/// </summary>
		public string NAZWA_SKROCONA_PLATNIKA { get; set; }
		public string NAZWA_PELNA_PLATNIKA { get; set; }
		public string NIP_PLATNIKA { get; set; }
		public string KOD_KRESKOWY_PLATNIKA { get; set; }
		public string ULICA_PLATNIKA { get; set; }
		public string NRDOMU_PLATNIKA { get; set; }
		public string NRLOKALU_PLATNIKA { get; set; }
		public string MIEJSCOWOSC_PLATNIKA { get; set; }
		public string KOD_PLATNIKA { get; set; }
		public string PANSTWO_PLATNIKA { get; set; }
		public string NAZWA_SKROCONA_ODBIORCY { get; set; }
		public string NAZWA_PELNA_ODBIORCY { get; set; }
		public string NIP_ODBIORCY { get; set; }
		public string KOD_KRESKOWY_ODBIORCY { get; set; }
		public string ULICA_ODBIORCY { get; set; }
		public string NRDOMU_ODBIORCY { get; set; }
		public string NRLOKALU_ODBIORCY { get; set; }
		public string MIEJSCOWOSC_ODBIORCY { get; set; }
		public string KOD_ODBIORCY { get; set; }
		public string PANSTWO_ODBIORCY { get; set; }
		public int? ID_AKWIZYTORA { get; set; }
		public decimal? PROWIZJA_AKWIZYTORA { get; set; }
		public string NAZWISKO_PRZEDSTAWICIELA { get; set; }
		/// <summary>
		/// The decimals from here through PLN_WARTOSC_KAUCJ are not nullable, so each always holds
		/// a number, 0 when never set. The same holds for WARTOSC_ROZRACHUNKU, PLN_KWOTA_VAT and
		/// PLN_WARTOSC_BRUTTO.
		/// </summary>
		public decimal WAL_WARTOSC_NETTO { get; set; }
		public decimal WAL_KWOTA_VAT { get; set; }
		public decimal WAL_WARTOSC_BRUTTO { get; set; }
		public decimal PLN_WARTOSC_NETTO { get; set; }
		public decimal WARTOSC_ZAKUPU { get; set; }
		public decimal WARTOSC_ZAKUPU_KAUCJ { get; set; }
		public decimal WAL_WARTOSC_KAUCJ { get; set; }
		public decimal PLN_WARTOSC_KAUCJ { get; set; }
		public string OPERATOR { get; set; }
		public DateTime? DATAREJESTRACJI { get; set; }
		public string ZMIENIL { get; set; }
		public DateTime? DATAZMIANY { get; set; }
		/// <summary>
		/// The _FS_DO_PA fields repeat the shape of DATA_WYSTAWIENIA, ROK, MIESIAC, NR and NUMER as
		/// a separate, fully optional set.
		/// </summary>
		public DateTime? DATA_FS_DO_PA { get; set; }
		public int? ROK_FS_DO_PA { get; set; }
		public int? MIESIAC_FS_DO_PA { get; set; }
		public int? NR_FS_DO_PA { get; set; }
		public string NUMER_FS_DO_PA { get; set; }
		public string NAZWA_FS_DO_PA { get; set; }
		public decimal WARTOSC_ROZRACHUNKU { get; set; }
		public string SYGNATURA { get; set; }
		public string ZNACZNIKI { get; set; }
		public string GRUPOWANIE { get; set; }
		public decimal PLN_KWOTA_VAT { get; set; }
		public decimal PLN_WARTOSC_BRUTTO { get; set; }
		public int? MAGAZYNOWY { get; set; }
		/// <summary>
		/// UWAGI is a byte array rather than a string, so anyone who reads it as text must decode
		/// it; this class fixes no encoding.
		/// </summary>
		public byte[] UWAGI { get; set; }
		public int? TRANSAKCJA_TROJSTRONNA { get; set; }
		public int? KOD_KRAJU_PRZEZNACZENIA { get; set; }
		public int? KOD_WARUNKOW_DOSTAWY { get; set; }
		public int? KOD_RODZAJU_TRANSPORTU { get; set; }
		public string DOSTAWA_NAZWA { get; set; }
		public int? KOD_RODZAJU_TRANSAKCJI { get; set; }
		public int? ID_WNTT { get; set; }
		public string GUID { get; set; }
		public string DF_NAME { get; set; }
		public int? ID_RDS { get; set; }
		public int? ID_SPOSOBU_PLATNOSCI { get; set; }
		public string NAZWA_SPOSOBU_PLATNOSCI { get; set; }
		/// <summary>
		/// The DOSTAWA_ text fields keep a full address beside the optional DOSTAWA_ID_ADRESU id,
		/// so a row can hold both at once and nothing here keeps them in step.
		/// </summary>
		public int? DOSTAWA_ID_ADRESU { get; set; }
		public string DOSTAWA_ULICA { get; set; }
		public string DOSTAWA_NR_DOMU { get; set; }
		public string DOSTAWA_NR_LOKALU { get; set; }
		public string DOSTAWA_KOD_POCZTOWY { get; set; }
		public string DOSTAWA_MIEJSCOWOSC { get; set; }
		public string DOSTAWA_PANSTWO { get; set; }
		public string DOSTAWA_TELEFON { get; set; }
		public string DOSTAWA_EMAIL { get; set; }
		public int? DOSTAWA_PACZKOMAT_OPERATOR { get; set; }
		public string DOSTAWA_PACZKOMAT_KOD { get; set; }
		public int? ID_SP_DOSTAWY { get; set; }
		public DateTime? TERMIN_DOSTAWY { get; set; }
		public string DOSTAWA_INCOTERMS_SKROT { get; set; }
		public string DOSTAWA_INCOTERMS_CEL { get; set; }
		public int? DD_NUMERU { get; set; }
		public string GLN_PLATNIKA { get; set; }
		public string GLN_ODBIORCY { get; set; }
		public string DOSTAWA_GLN { get; set; }
		public int? CZY_METODA_KASOWA { get; set; }
		public int? ID_PODSTAWY_ZWOL_VAT { get; set; }
		public int? MECHANIZM_PODZIELONEJ_PLATNOSCI { get; set; }
		public string PROCEDURY_VAT { get; set; }
		public string NIP_KOD_KRAJU_PLATNIKA { get; set; }
		/// <summary>
		/// Being a DateTime, this value keeps a time of day as well as the date, which the field
		/// name also suggests.
		/// </summary>
		public DateTime? FISKALIZACJA_DATA_I_GODZINA { get; set; }
		public string FISKALIZACJA_NR_UNIKATOWY { get; set; }
		public string FISKALIZACJA_OPERATOR { get; set; }
		public string STATUS { get; set; }
		public int? UTWORZONO_PDF { get; set; }
		public string NR_PARAGONU_FISKALNEGO { get; set; }
		public string EORI_PLATNIKA { get; set; }
		public string EORI_ODBIORCY { get; set; }
		/// <summary>
		/// Names are split into IMIE_PIERWSZE, IMIE_DRUGIE and NAZWISKO for both sides, alongside
		/// the single NAZWA_SKROCONA and NAZWA_PELNA fields above.
		/// </summary>
		public string IMIE_PIERWSZE_PLATNIKA { get; set; }
		public string IMIE_DRUGIE_PLATNIKA { get; set; }
		public string NAZWISKO_PLATNIKA { get; set; }
		public string IMIE_PIERWSZE_ODBIORCY { get; set; }
		public string IMIE_DRUGIE_ODBIORCY { get; set; }
		public string NAZWISKO_ODBIORCY { get; set; }
		/// <summary>
		/// Together with ID_PODSTAWY_ZWOL_VAT, these give three optional and independent fields: an
		/// id, an int and free text. Any of them may be set without the others.
		/// </summary>
		public int? PODSTAWA_ZWOL_VAT_RODZAJ { get; set; }
		public string PODSTAWA_ZWOL_VAT_OPIS { get; set; }
	}
}
