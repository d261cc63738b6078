using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;



namespace Zentenor.Models.Entities
{
	#region SysConfigCommon
	/// <summary>
	/// Đối tượng thể hiện bảng <c>sys_config_common</c>
	/// </summary>
	public class sys_config_common
	{
		/// <summary>
		/// code is the primary key, so there is at most one row per code of up to 50 characters.
		/// </summary>
		[Key]
		[StringLength(50)]
		public string code { get; set; }
		/// <summary>
		/// Mapped to a text column with no StringLength, so data has no declared length cap.
		/// </summary>
		[Column(TypeName = "text")]
		public string data { get; set; }
	}
	#endregion
}
