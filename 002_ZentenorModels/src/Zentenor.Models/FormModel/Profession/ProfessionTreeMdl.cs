/*
 * Holds one node of a tree, with its children in subs, which stays null until assigned.
 */
using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Profession
{
    public class ProfessionTreeMdl
    {
        public int id { get; set; }
        public int parentId { get; set; }
        public string title { get; set; }
        public List<ProfessionTreeMdl> subs { get; set; }
    }
}
