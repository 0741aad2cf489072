/*
 * Carries one manufacturer's contact and registration details plus audit fields, with no behaviour
 * of its own.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstManufacturerViewModel
    {
        public string id_manufacturer { get; set; }
        public string manufacturer_code { get; set; }
        public string manufacturer_name { get; set; }
        public string address { get; set; }
        public string id_nationality { get; set; }
        public string telp_no { get; set; }
        public string fax_no { get; set; }
        public string email { get; set; }
        public string website { get; set; }
        /// <summary>
        /// is_active is a nullable int here rather than a bool, so callers compare it as a number
        /// and must allow for null.
        /// </summary>
        public Nullable<int> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> creation_date { get; set; }
        public string update_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
