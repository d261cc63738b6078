/*
 * Stores one row per date and code with room figures, owner_ratio, and buy and sell volumes and
 * values, each paired with a per_ field.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;



namespace Zentenor.Models.Entities
{
	#region StockDataMatchNdtnnDate
	/// <summary>
	/// Đối tượng thể hiện bảng <c>stock_data_match_ndtnn_date</c>
	/// </summary>
	public class stock_data_match_ndtnn_date
	{
		[Key, Column(Order = 0, TypeName = "date")]
		public DateTime date { get; set; }
		[Key, Column(Order = 1)]
		[StringLength(20)]
		public string code { get; set; }
		/// <summary>
		/// All figures are nullable doubles, so a day can record some of them without the others.
		/// </summary>
		public double? total_room { get; set; }
		public double? owner_ratio { get; set; }
		public double? current_room { get; set; }
		public double? remain_room { get; set; }
		public double? buy_vol { get; set; }
		/// <summary>
		/// Each per_ field is its own column; it is not derived here from the matching buy or sell
		/// figure.
		/// </summary>
		public double? per_buy_vol { get; set; }
		public double? sell_vol { get; set; }
		public double? per_sell_vol { get; set; }
		public double? buy_val { get; set; }
		public double? per_buy_val { get; set; }
		public double? sell_val { get; set; }
		public double? per_sell_val { get; set; }
	}
	#endregion
}
