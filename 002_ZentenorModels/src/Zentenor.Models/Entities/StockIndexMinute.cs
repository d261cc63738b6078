/*
 * Stores intraday index points keyed by code and time of day, so each code holds at most one row
 * per TimeSpan value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;



namespace Zentenor.Models.Entities
{
	#region StockIndexMinute
	/// <summary>
	/// Đối tượng thể hiện bảng <c>stock_index_minute</c>
	/// </summary>
	public class stock_index_minute
	{
		[Key, Column(Order = 0)]
		[StringLength(20)]
		public string code { get; set; }
		[Key, Column(Order = 1)]
		public TimeSpan time { get; set; }
		[StringLength(15)]
		public string exchange_code { get; set; }
		public double? index_price { get; set; }
		public double? change { get; set; }
		public double? change_percent { get; set; }
		public double? total_vol { get; set; }
		public double? total_val { get; set; }
		public double? vol_value { get; set; }
		public double? highest { get; set; }
		public double? lowest { get; set; }
		/// <summary>
		/// Because date is not in the key, rows from two days at the same time share a key and only
		/// one can exist; stock_index_minute_x_day keys on date as well.
		/// </summary>
		[Column(TypeName = "date")]
		public DateTime? date { get; set; }
	}
	#endregion
}
