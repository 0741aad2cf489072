/*
 * Holds one lookup entry: an id, a group, an abbreviation, a value, an optional order and audit
 * fields. Data-annotation attributes mark id_lookup as the key, make four string properties
 * required, and give display labels. These take effect only when a caller runs annotation-based
 * validation or label rendering. The two-argument constructor fills only the id and the value.
 */
using System;
using System.Linq;

namespace PELDAREN.ViewModels
{
    public class MstLookupViewModel
    {
        private string _idLookup;
        /// <summary>
        /// Key marks id_lookup as the identifying property for annotation-aware tooling. Required
        /// makes validation reject null, empty or whitespace-only text.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Display(Name = "Id")]
        [System.ComponentModel.DataAnnotations.Key]
        public string id_lookup { get { return _idLookup; } set { _idLookup = value; } }

        private string _lookupGroup;
        [System.ComponentModel.DataAnnotations.Display(Name = "Lookup Group")]
        [System.ComponentModel.DataAnnotations.Required]
        public string lookup_group { get { return _lookupGroup; } set { _lookupGroup = value; } }

        private string _lookupAbbr;
        [System.ComponentModel.DataAnnotations.Display(Name = "Lookup Abbr")]
        [System.ComponentModel.DataAnnotations.Required]
        public string lookup_abbr { get { return _lookupAbbr; } set { _lookupAbbr = value; } }

        private string _lookupValue;
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.Display(Name = "Lookup Value")]
        public string lookup_value { get { return _lookupValue; } set { _lookupValue = value; } }

        /// <summary>
        /// Nullable, so an unset order stays null and is distinct from an explicit 0.
        /// </summary>
        private Nullable<int> _lookupOrder;
        [System.ComponentModel.DataAnnotations.Display(Name = "Lookup Order")]
        public Nullable<int> lookup_order { get { return _lookupOrder; } set { _lookupOrder = value; } }

        /// <summary>
        /// Has no annotations, so it is neither validated nor given a display label.
        /// </summary>
        private Nullable<int> _countData;
        public Nullable<int> count_data { get { return _countData; } set { _countData = value; } }

        /// <summary>
        /// Nullable bool: null means unset and is not treated as false.
        /// </summary>
        private Nullable<bool> _isActive;
        public Nullable<bool> is_active { get { return _isActive; } set { _isActive = value; } }

        private string _createdBy;
        public string created_by { get { return _createdBy; } set { _createdBy = value; } }

        private Nullable<DateTime> _createdDate;
        public Nullable<DateTime> created_date { get { return _createdDate; } set { _createdDate = value; } }

        private string _updatedBy;
        public string updated_by { get { return _updatedBy; } set { _updatedBy = value; } }

        private Nullable<DateTime> _updatedDate;
        public Nullable<DateTime> updated_date { get { return _updatedDate; } set { _updatedDate = value; } }

        /// <summary>
        /// Only id and value are set, so lookup_group and lookup_abbr stay null. An instance built
        /// this way fails Required validation if it is validated.
        /// </summary>
        public MstLookupViewModel(string id, string vlookup)
        {
            id_lookup = id;
            lookup_value = vlookup;
        }

        public MstLookupViewModel() { }

        /// <summary>
        /// Nullable, like the other flags; it keeps null until assigned.
        /// </summary>
        private Nullable<bool> _isLastUpdate;
        public Nullable<bool> is_last_update { get { return _isLastUpdate; } set { _isLastUpdate = value; } }
    }
}
