/*
 * Finds the first mapping row for a SOP type and skill type pair, moves the current local time by
 * that row's day, month and year offsets, and returns the date as dd/MM/yyyy text, or an empty
 * string when nothing matches.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Linq;
using System.Data.Entity.Validation;
using System.Linq.Expressions;
namespace PELDAREN.DAL
{
    public class MstMappingSkillLessTimeDAL
    {
        public static string GetMinDateBySopTypeAndSkill(string id_sop_type, string id_skill_type)
        {
            string minDate = "";
            DateTime now = DateTime.Now;
            t_mst_mapping_skill_less_time mstSkillLessTime = new t_mst_mapping_skill_less_time();
            using(DbEntities db = new DbEntities())
            {
                mstSkillLessTime = db.t_mst_mapping_skill_less_time
                    .Where(a => a.id_sop_type == id_sop_type && a.id_skill_type == id_skill_type)
                        .FirstOrDefault();


            }
            if (mstSkillLessTime != null)
            {
                // Days are added first, so order matters: from 30 Jan, one day then one month
                // gives 28 or 29 Feb, not 1 Mar.
                now = now.AddDays(mstSkillLessTime.less_days);
                now = now.AddMonths(mstSkillLessTime.less_months);
                now = now.AddYears(mstSkillLessTime.less_years);
                minDate = String.Format("{0:dd/MM/yyyy}",now);
            }
            return minDate;
        }
    }
}
