namespace FenvaLin.R3Models
{
	/// <summary>
	/// Firm registered in the main database; EF Core uses ID as the primary key by convention.
	/// </summary>
	public class AD_FIRMS
	{
		public int ID { get; set; }
	}
}
