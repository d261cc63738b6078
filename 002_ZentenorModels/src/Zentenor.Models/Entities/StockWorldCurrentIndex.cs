/*
 * Keeps one latest-quote row per code, since code alone is the key. Each row has price, change,
 * percent, the day and 52-week ranges, volume averages, currency and a last_update time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
	#region StockWorldCurrentIndex
	/// <summary>
	/// Đối tượng thể hiện bảng <c>stock_world_current_index</c>
	/// </summary>
	public class stock_world_current_index
	{
		[Key]
		[StringLength(20)]
		public string code { get; set; }
		public double? price { get; set; }
		public double? change { get; set; }
		public double? percent { get; set; }
		public double? previous_close { get; set; }
		public double? open { get; set; }
		public double? volume { get; set; }
		public double? day_low { get; set; }
		public double? day_high { get; set; }
		public double? low_52_week { get; set; }
		public double? high_52_week { get; set; }
		public double? average_volume { get; set; }
		public double? average_daily_volume_10_day { get; set; }
		public double? average_daily_volume_3_month { get; set; }
		[StringLength(10)]
		public string currency { get; set; }
		/// <summary>
		/// A full DateTime with no date TypeName, so the time of day is kept, unlike the date-typed
		/// keys of the daily tables.
		/// </summary>
		public DateTime? last_update { get; set; }
	}
	#endregion
}
