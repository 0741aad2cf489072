/*
 * Checks WorkflowAction's button lists. The three flags pick the approve, reject and revise
 * buttons in a fixed Y, N, R order, and the print, finish and deliver steps each get a single
 * button.
 */
using System.Linq;
using PELDAREN.Helpers;
using Xunit;

namespace PELDAREN.Tests
{
    // The approval controllers don't compile yet; these are the rules their GET and POST actions rest on.
    public class WorkflowActionTests
    {
        [Fact]
        public void FlagsGiveTheButtonsInApproveRejectReviseOrder()
        {
            var buttons = WorkflowAction.GetWFActions(true, true, true);
            Assert.Equal(new[] { "Y", "N", "R" }, buttons.Select(a => a.kode));
            Assert.Equal(new[] { "Yes", "No", "Revise" }, buttons.Select(a => a.name));
            // Turning off the middle flag drops only N; the order of the rest is kept.
            Assert.Equal(new[] { "Y", "R" }, WorkflowAction.GetWFActions(true, false, true).Select(a => a.kode));
            // With one argument only Y comes back, so the other two flags default to off.
            Assert.Equal(new[] { "Y" }, WorkflowAction.GetWFActions(true).Select(a => a.kode));
        }

        [Fact]
        public void PressedButtonGivesTheActionSentToTheWorkflow()
        {
            // An ApprovalAct POST passes which of action_Y, action_N, action_R was posted.
            Assert.Equal("N", WorkflowAction.GetWFActions(false, true, false).Select(a => a.kode).FirstOrDefault());
            // With only the revise flag set, the list starts with R.
            Assert.Equal("R", WorkflowAction.GetWFActions(false, false, true).Select(a => a.kode).FirstOrDefault());
            // With no flags set the list is empty, so FirstOrDefault gives null.
            Assert.Null(WorkflowAction.GetWFActions(false, false, false).Select(a => a.kode).FirstOrDefault());
        }

        [Fact]
        public void PrintFinishAndDeliverStepsOfferOnePassingButton()
        {
            Assert.Equal("Print", WorkflowAction.GetButtonPrint().Single().name);
            Assert.Equal("Finish", WorkflowAction.GetButtonFinish().Single().name);
            // The deliver step's only button carries the code WorkflowAction.OK.
            Assert.Equal(WorkflowAction.OK, WorkflowAction.GetButtonDelivered().Single().kode);
        }
    }
}
