/*
 * Links a license record to an earlier one through id_trx_license_old, with a Guid key, a nullable
 * active flag and audit fields.
 */
using System;

namespace PELDAREN.ViewModels
{
	public class TrxLicenseHisViewModel
	{
		public Guid id_trx_license_his { get; set; }
		public string id_trx_license { get; set; }
		public string id_trx_license_old { get; set; }
		public Boolean? is_active { get; set; }
		public string created_by { get; set; }
		public DateTime? created_date { get; set; }
		public string updated_by { get; set; }
		public DateTime? updated_date { get; set; }
	}

}
