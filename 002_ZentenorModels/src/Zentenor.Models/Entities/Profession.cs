/*
 * Maps each row of the profession table to an object with a required name, an optional parent_id,
 * a type byte and four code strings of at most 10 characters each.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;



namespace Zentenor.Models.Entities
{
	#region Profession
	/// <summary>
	/// Đối tượng thể hiện bảng <c>profession</c>
	/// </summary>
	[Table("profession")]
	public class profession
	{
		public int id { get; set; }
		public int? parent_id { get; set; }
		[Required]
		[StringLength(255)]
		public string name { get; set; }
		public byte type { get; set; }
		[StringLength(10)]
		public string code_map { get; set; }
		[StringLength(10)]
		public string map_zentenor { get; set; }
		[StringLength(10)]
		public string map_gics { get; set; }
		[StringLength(10)]
		public string map_naics { get; set; }
		/// <summary>
		/// A byte rather than a bool, so any value from 0 to 255 fits and nothing here limits it to
		/// 0 or 1.
		/// </summary>
		public byte is_active { get; set; }
	}
	#endregion
}
