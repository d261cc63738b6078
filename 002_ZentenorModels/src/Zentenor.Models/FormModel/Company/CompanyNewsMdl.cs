/*
 * Holds one company news entry with its title, content, file name and date.
 */
using Newtonsoft.Json;
using Zentenor.Models.FormModel.Common;
using System;

namespace Zentenor.Models.FormModel.Company
{
    public class CompanyNewsMdl
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public string File { get; set; }
        public DateTime Date { get; set; }
    }
}
