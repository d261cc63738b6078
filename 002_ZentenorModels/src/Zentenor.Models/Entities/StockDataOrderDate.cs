/*
 * Holds one row per date and code with close price, matched volume and value, the best buy and
 * sell prices with their volumes, and order and volume totals on each side.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;



namespace Zentenor.Models.Entities
{
	#region StockDataOrderDate
	/// <summary>
	/// Đối tượng thể hiện bảng <c>stock_data_order_date</c>
	/// </summary>
	public class stock_data_order_date
	{
		/// <summary>
		/// Date is stored as a calendar day and comes first in the (date, code) key.
		/// </summary>
		[Key, Column(Order = 0, TypeName = "date")]
		public DateTime date { get; set; }
		[Key, Column(Order = 1)]
		[StringLength(20)]
		public string code { get; set; }
		public double? close_price { get; set; }
		public double? match_total_vol { get; set; }
		public double? match_total_val { get; set; }
		/// <summary>
		/// Each best price has a separate _vol column; the two are set independently and either may
		/// be null.
		/// </summary>
		public double? best_buy_price { get; set; }
		public double? best_buy_price_vol { get; set; }
		public double? best_sell_price { get; set; }
		public double? best_sell_price_vol { get; set; }
		public double? total_order_buy { get; set; }
		public double? total_order_sell { get; set; }
		public double? total_vol_buy { get; set; }
		public double? total_vol_sell { get; set; }
	}
	#endregion
}
