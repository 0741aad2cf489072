/*
 * Holds one named entry of a document category list, with a nullable active flag and creator and
 * updater names and times, so a row can be active, inactive or unset.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_doc_category_confluent_ddl
    {
        public string id_doc_category_confluent { get; set; }
        public string doc_category_confluent_name { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
