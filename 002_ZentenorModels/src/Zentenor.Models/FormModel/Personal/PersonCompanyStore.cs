namespace Zentenor.Models.FormModel.Personal
{
    /// <summary>
    /// A row of the procedure Person_GetPersonSearchBox: a person and a company of theirs.
    /// </summary>
    public class PersonCompanyStore
    {
        public int personal_id { get; set; }
        public string personal_name { get; set; }
        public string code { get; set; }
        public string name { get; set; }
    }
}
