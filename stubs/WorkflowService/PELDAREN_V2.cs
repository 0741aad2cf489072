// Stand-in for the outside workflow SOAP service PELDAREN_V2.asmx that the program calls through
// PELDAREN.Services/WorkflowService/Reference.cs (StartWorkflow, DoAction, SendEmail). It keeps the workflow
// instances in the program's own database, where the worklists (the sp_wf_* functions) read them:
// - a workflow is named in t_mst_mapping_sop_wf (wf_name of an SOP type; form_url is the applicant's form that a
//   revision sends the application back to);
// - its steps are the t_mst_wf_activity rows of that SOP type, in the order of their ids; wf_process_name is the
//   activity code (ACT01, ...) and form_url the step's page;
// - the approval group of a step comes from t_mst_mapping_sop_approval (SOP type, activity code);
// - each step of an instance is a t_trx_wf row with its own serial number (sn); the open step is the active one.
// Form URLs keep "{0}" for the site's address (the worklists fill it in); "{1}" becomes the sn, "{2}" the record id.
using System;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web;
using System.Web.Services;
using Npgsql;

namespace WorkflowService
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class PELDAREN_V2 : WebService
    {
        // The record a workflow routes: a licence, an organisation or an aircraft application.
        const string RecordSql =
            "SELECT 't_trx_license', id_wf_status FROM t_trx_license WHERE id_trx_license = @id " +
            "UNION ALL SELECT 't_trx_organization', id_wf_status FROM t_trx_organization WHERE id_trx_org = @id " +
            "UNION ALL SELECT 't_trx_aircraft', id_wf_status FROM t_trx_aircraft WHERE id_trx_aircraft = @id LIMIT 1";

        // An activity of an SOP type with the approval group of its step.
        const string ActivitySql =
            "SELECT a.id_wf_activity, a.wf_process_name, a.form_url, a.sla_in_hour, g.group_code " +
            "FROM t_mst_wf_activity a " +
            "LEFT JOIN t_mst_mapping_sop_approval m ON m.id_sop_type = a.id_sop_type AND m.id_wf_activity = a.wf_process_name AND m.is_active " +
            "LEFT JOIN t_mst_approval_group g ON g.id_approval_group = m.id_approval_group ";

        /// <summary>Starts the named workflow for a record: opens its first step. Returns the step's sn, "0" when
        /// the workflow or the record is unknown.</summary>
        [WebMethod]
        public string StartWorkflow(string p_wf_name, string p_id_trx_license, string p_originator)
        {
            using (var db = Open())
            using (var tx = db.BeginTransaction())
            {
                string sop = Scalar(db, "SELECT id_sop_type FROM t_mst_mapping_sop_wf WHERE wf_name = @wf AND is_active LIMIT 1", "wf", p_wf_name);
                string table = Scalar(db, RecordSql, "id", p_id_trx_license);
                if (sop == null || table == null)
                    return "0";
                string sn = OpenActivity(db, ActivitySql + "WHERE a.id_sop_type = @sop ORDER BY a.id_wf_activity LIMIT 1", sop,
                    p_id_trx_license, table, p_wf_name, p_originator);
                if (sn == null)
                    return "0";
                tx.Commit();
                return sn;
            }
        }

        /// <summary>Closes the open step sn with action_code (Y, N or R) and opens the next one: Y the next activity
        /// (none after the last: the workflow is complete; from the applicant's revision back to the activity that asked
        /// for it), R the applicant's revision, N nothing (rejected). Logs the action. Returns "1", or "0" when sn is not
        /// an open step or the action is unknown.</summary>
        [WebMethod]
        public string DoAction(string action_code, string sn, string loginname)
        {
            if (action_code != "Y" && action_code != "N" && action_code != "R")
                return "0";
            using (var db = Open())
            using (var tx = db.BeginTransaction())
            {
                string id_activity, id_tx, table, wf, dest;
                using (var cmd = Command(db, "SELECT id_activity, id_tx, table_name, wf_proc_name, dest_user FROM t_trx_wf WHERE sn = @sn AND is_active FOR UPDATE", "sn", sn))
                using (var r = cmd.ExecuteReader())
                {
                    if (!r.Read())
                        return "0";
                    id_activity = Text(r, 0); id_tx = Text(r, 1); table = Text(r, 2); wf = Text(r, 3); dest = Text(r, 4);
                }
                Execute(db, "UPDATE t_trx_wf SET is_active = false, action_name = @a, action_by = @u, updated_by = @u, updated_dt = now() WHERE sn = @sn",
                    "a", action_code, "u", loginname, "sn", sn);

                if (action_code == "R")
                    OpenRevision(db, id_tx, table, wf, loginname);
                else if (action_code == "Y" && id_activity == null)
                {
                    // The applicant has revised: back to the activity that asked for the revision.
                    string back = Scalar(db, "SELECT id_activity FROM t_trx_wf WHERE id_tx = @id AND wf_proc_name = @wf AND action_name = 'R' " +
                        "AND id_activity IS NOT NULL ORDER BY updated_dt DESC LIMIT 1", "id", id_tx, "wf", wf);
                    OpenActivity(db, ActivitySql + "WHERE a.id_wf_activity = @act", back, id_tx, table, wf, loginname);
                }
                else if (action_code == "Y")
                    OpenActivity(db, ActivitySql + "WHERE a.id_sop_type = (SELECT id_sop_type FROM t_mst_wf_activity WHERE id_wf_activity = @act) " +
                        "AND a.id_wf_activity > @act ORDER BY a.id_wf_activity LIMIT 1", id_activity, id_tx, table, wf, loginname);

                Execute(db, "INSERT INTO t_log_wf_activity (id_log_wf_act, id_trx_license, wf_sn, id_wf_status, id_action, id_approval_group, " +
                    "is_revised, is_active, created_by, created_date) SELECT @log, @id, @sn, (SELECT s FROM (" + RecordSql + ") r(t, s)), @a, " +
                    "(SELECT id_approval_group FROM t_mst_approval_group WHERE group_code = @dest LIMIT 1), @a = 'R', true, @u, now()",
                    "log", NewId(), "id", id_tx, "sn", sn, "a", action_code, "dest", dest, "u", loginname);
                tx.Commit();
                return "1";
            }
        }

        /// <summary>Hands the message to SmtpClient as web.config's system.net/mailSettings say.</summary>
        [WebMethod]
        public void SendEmail(string from, string to, string cc, string subject, string content)
        {
            using (var message = new MailMessage(from, to, subject, content) { IsBodyHtml = true })
            using (var smtp = new SmtpClient())
            {
                if (!string.IsNullOrEmpty(cc))
                    message.CC.Add(cc);
                // Mono's SmtpClient doesn't take the delivery method and pickup folder from the configuration.
                var settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                smtp.DeliveryMethod = settings.DeliveryMethod;
                if (settings.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                    smtp.PickupDirectoryLocation = Path.Combine(HttpRuntime.AppDomainAppPath, settings.SpecifiedPickupDirectory.PickupDirectoryLocation);
                smtp.Send(message);
            }
        }

        // Opens the step of the activity the query finds for key; null when there is none.
        static string OpenActivity(NpgsqlConnection db, string activitySql, string key, string id, string table, string wf, string by)
        {
            string act, code, form, group;
            decimal? sla;
            using (var cmd = Command(db, activitySql, "sop", key, "act", key))
            using (var r = cmd.ExecuteReader())
            {
                if (!r.Read())
                    return null;
                act = Text(r, 0); code = Text(r, 1); form = Text(r, 2); sla = r.IsDBNull(3) ? (decimal?)null : r.GetDecimal(3); group = Text(r, 4);
            }
            return OpenStep(db, act, code, form, group, sla, id, table, wf, by);
        }

        // Opens the applicant's revision step: the form of the workflow's SOP type, for whoever started the workflow.
        static void OpenRevision(NpgsqlConnection db, string id, string table, string wf, string by)
        {
            string form = Scalar(db, "SELECT form_url FROM t_mst_mapping_sop_wf WHERE wf_name = @wf AND is_active LIMIT 1", "wf", wf);
            string originator = Scalar(db, "SELECT created_by FROM t_trx_wf WHERE id_tx = @id AND wf_proc_name = @wf ORDER BY created_dt LIMIT 1", "id", id, "wf", wf);
            OpenStep(db, null, null, form, originator, null, id, table, wf, by);
        }

        static string OpenStep(NpgsqlConnection db, string act, string code, string form, string dest, decimal? sla, string id, string table, string wf, string by)
        {
            string sn = NewId();
            string link = form == null ? null : form.Replace("{1}", sn).Replace("{2}", id);
            Execute(db, "INSERT INTO t_trx_wf (sn, id_activity, activity_name, dest_user, form_link, is_active, id_tx, table_name, wf_proc_name, " +
                "sla_in_hour, created_by, created_dt) VALUES (@sn, @act, @code, @dest, @link, true, @id, @table, @wf, @sla, @by, now())",
                "sn", sn, "act", act, "code", code, "dest", dest, "link", link, "id", id, "table", table, "wf", wf, "sla", sla, "by", by);
            return sn;
        }

        static string NewId()
        {
            return Guid.NewGuid().ToString().ToUpper();
        }

        static NpgsqlConnection Open()
        {
            var db = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["Workflow"].ConnectionString);
            db.Open();
            return db;
        }

        static NpgsqlCommand Command(NpgsqlConnection db, string sql, params object[] args)
        {
            var cmd = new NpgsqlCommand(sql, db);
            for (int i = 0; i < args.Length; i += 2)
                cmd.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
            return cmd;
        }

        static string Scalar(NpgsqlConnection db, string sql, params object[] args)
        {
            using (var cmd = Command(db, sql, args))
            {
                object value = cmd.ExecuteScalar();
                return value == null || value is DBNull ? null : value.ToString();
            }
        }

        static void Execute(NpgsqlConnection db, string sql, params object[] args)
        {
            using (var cmd = Command(db, sql, args))
                cmd.ExecuteNonQuery();
        }

        static string Text(NpgsqlDataReader r, int i)
        {
            return r.IsDBNull(i) ? null : r.GetString(i);
        }
    }
}
