/*
 * Exposes one constant error message string for shared use.
 */
namespace Zentenor.Models.FormModel.Common
{
    public class Messages
    {
        public const string EXCEPTION_MESSAGE = "Lỗi";
    }
}
