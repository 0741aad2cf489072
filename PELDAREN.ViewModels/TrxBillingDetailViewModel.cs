/*
 * Pairs one invoice header with a list of its detail lines. The class does not link the lines to
 * the header. The list stays null until a caller sets it.
 */
using System.Collections.Generic;

namespace PELDAREN.ViewModels {

    public class TrxBillingDetailViewModel {
        private TrxLicenseInvoiceViewModel invoice;

        private List<TrxLicenseInvoiceDtlViewModel> invoiceDetail;

        public TrxLicenseInvoiceViewModel Invoice {
            get => invoice;
            set => invoice = value;
        }

        public List<TrxLicenseInvoiceDtlViewModel> InvoiceDetail {
            get => invoiceDetail;
            set => invoiceDetail = value;
        }
    }

}
