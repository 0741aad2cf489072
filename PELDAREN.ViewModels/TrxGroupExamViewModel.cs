/*
 * Describes one exam group: an id, a name, a finish flag, and created/updated audit fields. A list
 * of report rows can be attached to the group. All properties pass values straight through to
 * private fields.
 */
using System.Collections.Generic;
using System;

namespace PELDAREN.ViewModels {

    public class TrxGroupExamViewModel {
        private string idGroupExam;

        private string groupName;

        /// <summary>
        /// Nullable, so it has three states: true, false, and null for not recorded. A plain truth
        /// test needs GetValueOrDefault or an explicit comparison.
        /// </summary>
        private bool? isFinish;

        private string createdBy;

        /// <summary>
        /// The audit timestamps are nullable and are never filled in by this class.
        /// </summary>
        private DateTime? createdDate;

        private string updatedBy;

        private DateTime? updatedDate;

        /// <summary>
        /// Null until assigned, so callers must not assume an empty list.
        /// </summary>
        private List<SpSelectExamReportsViewModel> spSelectExamReportsViewModel;

        public string id_group_exam {
            get => idGroupExam;
            set => idGroupExam = value;
        }

        public string group_name {
            get => groupName;
            set => groupName = value;
        }

        public bool? is_finish {
            get => isFinish;
            set => isFinish = value;
        }

        public string created_by {
            get => createdBy;
            set => createdBy = value;
        }

        public DateTime? created_date {
            get => createdDate;
            set => createdDate = value;
        }

        public string updated_by {
            get => updatedBy;
            set => updatedBy = value;
        }

        public DateTime? updated_date {
            get => updatedDate;
            set => updatedDate = value;
        }

        public List<SpSelectExamReportsViewModel> SpSelectExamReportsViewModel {
            get => spSelectExamReportsViewModel;
            set => spSelectExamReportsViewModel = value;
        }
    }

}
