/*
 * Copies a set of loose field values into a new t_trx_uploaded_document and returns it. No lookup,
 * validation or database access takes place, so each argument, null included, becomes the property
 * of the same name unchanged.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Stateless holder for a single static conversion method; it needs no instance.
    /// </summary>
    public class ConverterTrxDocumentUpload
    {
        public static t_trx_uploaded_document ConfertViewModelToModel(string id_trx_uploaded_doc, string id_trx_license, string id_doc_category, string doc_file_name, string doc_file_extension, byte[] doc_file_data, int? doc_file_size, bool? is_satisfied, bool? is_active, string created_by, DateTime? created_date, string updated_by, DateTime? updated_date)
        {
            t_trx_uploaded_document model = new t_trx_uploaded_document();

            // Every property takes its argument as given. doc_file_data is an array, so the model
            // refers to the caller's byte array, and later writes to that array show through the
            // model.
            model = new t_trx_uploaded_document()
            {
                id_trx_uploaded_doc = id_trx_uploaded_doc,
                id_trx_license = id_trx_license,
                id_doc_category = id_doc_category,
                doc_file_name = doc_file_name,
                doc_file_extension = doc_file_extension,
                doc_file_data = doc_file_data,
                doc_file_size = doc_file_size,
                is_satisfied = is_satisfied,
                is_active = is_active,
                created_by = created_by,
                created_date = created_date,
                updated_by = updated_by,
                updated_date = updated_date
            };
            // Always returns a fresh instance, even when every argument is null.
            return model;
        }
    }
}
