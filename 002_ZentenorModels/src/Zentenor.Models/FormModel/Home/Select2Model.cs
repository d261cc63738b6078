/*
 * Holds one option with lowercase id, text and name strings and an int type.
 */
namespace Zentenor.Models.FormModel.Home
{
    public class Select2Model
    {
        public string id { get; set; }
        public string text { get; set; }
        public string name { get; set; }
        public int type { get; set; }
    }
}
