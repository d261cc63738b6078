/*
 * Holds one row per date and code with the day's price, open, high, low, volume and change, all
 * nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
	#region StockWorldDataDate
	/// <summary>
	/// Đối tượng thể hiện bảng <c>stock_world_data_date</c>
	/// </summary>
	public class stock_world_data_date
	{
		/// <summary>
		/// Stored as a calendar day and first in the (date, code) key.
		/// </summary>
		[Key, Column(Order = 0, TypeName = "date")]
		public DateTime date { get; set; }
		[Key, Column(Order = 1)]
		[StringLength(20)]
		public string code { get; set; }
		public double? price { get; set; }
		public double? open_price { get; set; }
		public double? highest { get; set; }
		public double? lowest { get; set; }
		public double? volume { get; set; }
		public double? change { get; set; }
	}
	#endregion
}
