/*
 * Maps each row of the shareholder table, tying a named holder to a company through both
 * current_company_id and company_code and recording the stock count and percent held.
 * business_company is the navigation to the related company row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;



namespace Zentenor.Models.Entities
{
	#region Shareholder
	/// <summary>
	/// Đối tượng thể hiện bảng <c>shareholder</c>
	/// </summary>
	[Table("shareholder")]
	public class shareholder
	{
		public int id { get; set; }
		[Required]
		[StringLength(200)]
		public string name { get; set; }
		public int current_company_id { get; set; }
		[Required]
		[StringLength(20)]
		public string company_code { get; set; }
		/// <summary>
		/// Nullable, like the type, count, percent and index fields, so a row may leave these
		/// empty.
		/// </summary>
		public int? user_or_company_id { get; set; }
		public byte? type_data { get; set; }
		public byte? type { get; set; }
		public long? count_stock { get; set; }
		public double? percent { get; set; }
		[StringLength(30)]
		public string last_review { get; set; }
		public byte? index { get; set; }
		public byte is_active { get; set; }
		/// <summary>
		/// Virtual, so Entity Framework can override it to load the company lazily when proxies are
		/// enabled.
		/// </summary>
		public virtual business_company business_company { get; set; }
	}
	#endregion
}
