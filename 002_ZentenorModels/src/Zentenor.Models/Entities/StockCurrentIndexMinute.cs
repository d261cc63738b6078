/*
 * Keeps one current snapshot row per code, since code alone is the key, so a code can have only
 * one row at a time. Each row has its hour, minute, the full last_update timestamp and nullable
 * price and volume figures.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;



namespace Zentenor.Models.Entities
{
	#region StockCurrentIndexMinute
	/// <summary>
	/// Đối tượng thể hiện bảng <c>stock_current_index_minute</c>
	/// </summary>
	public class stock_current_index_minute
	{
		[Key]
		[StringLength(20)]
		public string code { get; set; }
		[StringLength(15)]
		public string exchange_code { get; set; }
		/// <summary>
		/// Plain ints with no range check here, kept next to the full last_update value.
		/// </summary>
		public int hour { get; set; }
		public int minute { get; set; }
		public DateTime last_update { get; set; }
		public double? index_price { get; set; }
		public double? change { get; set; }
		public double? change_percent { get; set; }
		public double? basic_price { get; set; }
		public double? total_vol { get; set; }
		public double? total_val { get; set; }
		public double? vol_value { get; set; }
		public double? highest { get; set; }
		public double? lowest { get; set; }
		public double? celling { get; set; }
		public double? floor { get; set; }
	}
	#endregion
}
