/*
 * Carries a success flag, an error code and a message shared by result models.
 */
namespace Zentenor.Models.FormModel.Common
{
    public class BaseModel
    {
        public bool IsSuccess { get; set; }
        public string ErrCode { get; set; }
        public string Message { get; set; }
    }
}
