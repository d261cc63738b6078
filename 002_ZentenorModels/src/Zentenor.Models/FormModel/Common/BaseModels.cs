/*
 * Pairs BaseModel's status fields with one generic payload in DataObject.
 */
namespace Zentenor.Models.FormModel.Common
{
    public class BaseModels<T> : BaseModel
    {
        public T DataObject { get; set; }
        public BaseModels() { }
    }
}
