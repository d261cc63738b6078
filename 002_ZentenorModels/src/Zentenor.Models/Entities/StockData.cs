/*
 * Maps one daily record per date and code in stock_data, with date first in the composite key and
 * stored without a time of day. Every price, volume, value, foreign trading and proprietary
 * trading figure is a nullable double, so a missing figure stays null instead of becoming zero.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
	#region StockData
	/// <summary>
	/// Đối tượng thể hiện bảng <c>stock_data</c>
	/// </summary>
	public class stock_data
	{
		/// <summary>
		/// Key order 0 makes the key (date, code), so a lookup by key must pass both values in that
		/// order.
		/// </summary>
		[Key, Column(Order = 0, TypeName = "date")]
		public DateTime date { get; set; }
		[Key, Column(Order = 1)]
		[StringLength(20)]
		public string code { get; set; }
		public double? highest { get; set; }
		public double? lowest { get; set; }
		public double? open_price { get; set; }
		public double? avg_price { get; set; }
		public double? close_price { get; set; }
		public double? basic_price { get; set; }
		/// <summary>
		/// Volumes and counts use double like the prices, so whole-number quantities are not
		/// enforced by the type.
		/// </summary>
		public double? total_volume { get; set; }
		public double? deal_volume { get; set; }
		public double? put_through_volume { get; set; }
		public double? put_through_value { get; set; }
		public double? total_value { get; set; }
		public double? buy_foreign_quantity { get; set; }
		public double? buy_foreign_value { get; set; }
		public double? sell_foreign_quantity { get; set; }
		public double? sell_foreign_value { get; set; }
		public double? buy_count { get; set; }
		public double? buy_quantity { get; set; }
		public double? sell_count { get; set; }
		public double? sell_quantity { get; set; }
		/// <summary>
		/// adj_ratio and adj_price are stored next to the raw prices; nothing here computes one
		/// from the other.
		/// </summary>
		public double? adj_ratio { get; set; }
		public double? current_foreign_room { get; set; }
		public double? prop_trading_net_deal_value { get; set; }
		public double? prop_trading_net_pt_value { get; set; }
		public double? prop_trading_net_value { get; set; }
		public double? adj_price { get; set; }
		public double? per_change { get; set; }
		public double? change { get; set; }
		public double? market_cap { get; set; } //vốn hóa thị trường
		public double? listing_volume { get; set; } //số lượng cổ phiếu niêm yết
	}
	#endregion
}
