/*
 * Extends the aircraft record with one attached document's name, label, bytes, extension, order
 * and size, plus change-log and description text. It also holds a separate TrxAircraftViewModel,
 * so aircraft data can be both inherited and nested.
 */
namespace PELDAREN.ViewModels
{
   public class OperationAircraftViewModel : TrxAircraftViewModel
    {
        public TrxAircraftViewModel TrxAircraftViewModel { get; set; }

        public string DokName { get; set; }

        public string changeLog { get; set; }

        public string desc { get; set; }

        public string id_attach { get; set; }

        public string label_name { get; set; }

        public string doc_file_name { get; set; }

        public string doc_file_extension { get; set; }

        public byte[] doc_file_data { get; set; }

        /// <summary>
        /// Nullable, so an unset order or size stays null rather than 0.
        /// </summary>
        public int? doc_order { get; set; }

        public long? doc_file_size { get; set; }
    }

}
