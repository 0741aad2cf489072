/*
 * Document list entry; bool and int fields default to false and 0.
 */
namespace PELDAREN.Models
{
    public class sp_select_doc_list_Result
    {
        public string id_doc_category { get; set; }
        public string label_name { get; set; }
        public bool is_mandatory { get; set; }
        public int order_doc { get; set; }
    }
}
