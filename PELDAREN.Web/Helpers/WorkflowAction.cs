using System.Collections.Generic;

namespace PELDAREN.Helpers
{
    /// <summary>
    /// One button of an approval page. kode is the action code sent to the workflow service and
    /// names the posted button (action_Y, action_N, action_R); name is its label.
    /// </summary>
    public class WorkflowAction
    {
        /// <summary>The action that passes a step on, as an applicant's resubmission does.</summary>
        public const string OK = "Y";

        public string kode { get; set; }
        public string name { get; set; }

        /// <summary>
        /// The actions whose flag is set, in the order approve (Y), reject (N), revise (R). An
        /// approval page passes the buttons it offers; its POST passes the button that was pressed,
        /// so the first code is the action to run.
        /// </summary>
        public static List<WorkflowAction> GetWFActions(bool Y, bool N = false, bool R = false)
        {
            List<WorkflowAction> actions = new List<WorkflowAction>();
            if (Y) actions.Add(new WorkflowAction { kode = "Y", name = "Yes" });
            if (N) actions.Add(new WorkflowAction { kode = "N", name = "No" });
            if (R) actions.Add(new WorkflowAction { kode = "R", name = "Revise" });
            return actions;
        }

        public static List<WorkflowAction> GetButtonPrint()
        {
            return new List<WorkflowAction> { new WorkflowAction { kode = OK, name = "Print" } };
        }

        public static List<WorkflowAction> GetButtonFinish()
        {
            return new List<WorkflowAction> { new WorkflowAction { kode = OK, name = "Finish" } };
        }

        public static List<WorkflowAction> GetButtonDelivered()
        {
            return new List<WorkflowAction> { new WorkflowAction { kode = OK, name = "Delivered" } };
        }
    }
}
