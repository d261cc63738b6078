/*
 * Maps one row per date and code of stock_data_date, with the day's prices, change, matched and
 * put-through volumes and values, their totals and market cap.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;



namespace Zentenor.Models.Entities
{
	#region StockDataDate
	/// <summary>
	/// Đối tượng thể hiện bảng <c>stock_data_date</c>
	/// </summary>
	public class stock_data_date
	{
		[Key, Column(Order = 0, TypeName = "date")]
		public DateTime date { get; set; }
		[Key, Column(Order = 1)]
		[StringLength(20)]
		public string code { get; set; }
		public double? basic_price { get; set; }
		public double? open_price { get; set; }
		public double? close_price { get; set; }
		public double? highest { get; set; }
		public double? lowest { get; set; }
		public double? avg_price { get; set; }
		public double? change { get; set; }
		public double? change_percent { get; set; }
		/// <summary>
		/// The match_ and pt_ pairs sit beside total_vol and total_val; no sum between them is
		/// enforced here.
		/// </summary>
		public double? match_total_vol { get; set; }
		public double? match_total_val { get; set; }
		public double? pt_total_vol { get; set; }
		public double? pt_total_val { get; set; }
		public double? total_vol { get; set; }
		/// <summary>
		/// Unlike the other figures, total_val is a non-nullable double, so every row must supply
		/// it and a new entity starts at 0.
		/// </summary>
		public double total_val { get; set; }
		public double? market_cap { get; set; }
	}
	#endregion
}
