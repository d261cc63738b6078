/*
 * Holds one total_count for each code and date, since the two form the composite key with code
 * first.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Zentenor.Models.Entities
{
	#region StatsRequestCode
	/// <summary>
	/// Đối tượng thể hiện bảng <c>stats_request_code</c>
	/// </summary>
	public class stats_request_code
	{
		[Key, Column(Order = 0)]
		[StringLength(3)]
		public string code { get; set; }
		/// <summary>
		/// TypeName date stores only the calendar day, so the time part of this DateTime is not
		/// kept.
		/// </summary>
		[Key, Column(Order = 1, TypeName = "date")]
		public DateTime date { get; set; }
		public int total_count { get; set; }
	}
	#endregion
}
