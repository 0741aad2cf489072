/*
 * Records a sign-in session with start and end times plus creation stamps; a null signout_date
 * means no end time is stored.
 */
using System;

namespace PELDAREN.Models
{
    public class t_trx_login
    {
        public string id_login { get; set; }
        public Nullable<System.DateTime> signin_date { get; set; }
        public Nullable<System.DateTime> signout_date { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
    }
}
