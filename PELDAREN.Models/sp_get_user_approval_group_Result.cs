/*
 * Holds a user's approval group entry: user ids, group code and organisation.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_get_user_approval_group_Result
    {
        public string id_user { get; set; }
        public string username { get; set; }
        public string group_code { get; set; }
        public string id_org { get; set; }
        /// <summary>
        /// Nullable, so null here means no role value was supplied.
        /// </summary>
        public Nullable<System.Guid> id_role { get; set; }
    }
}
