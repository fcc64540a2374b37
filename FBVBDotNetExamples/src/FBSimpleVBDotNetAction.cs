/*
 * Implements a custom action that checks a user ID and password read from the action's properties.
 * At validation, OnValidate rejects either value if it is blank. At run time, OnExecute first
 * expands both values as expressions. It succeeds only for a non-empty user ID with password
 * "1234", logs the outcome and fires the OnLogin event with the user ID. SupportsAbort returns
 * false and AbortAction does nothing.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace FBVBDotNetExamples
{
    public class FBSimpleVBDotNetAction : Interop.FB30CustomActionInterfaces.IFBCustomAction
    {
        public FBSimpleVBDotNetAction()
        {
        }

        public void AbortAction(Interop.FB30CustomActionInterfaces.IFBCustomActionExecuteContext Context)
        {
        }

        public bool OnExecute(Interop.FB30CustomActionInterfaces.IFBCustomActionExecuteContext Context)
        {
            string userId = Context.Properties.get_PropertyAsString("UserID");
            string password = Context.Properties.get_PropertyAsString("Password");
            // Each expanded value overwrites the raw property value; if either expansion fails,
            // the action returns false without logging anything.
            if (!Context.TryExpandExpression("UserID", userId, true, out userId))
                return false;
            if (!Context.TryExpandExpression("Password", password, true, out password))
                return false;
            if (StringType.StrCmp(userId, "", false) != 0 && StringType.StrCmp(password, "1234", false) == 0)
            {
                Context.SendLogMessage("Congratulations " + userId + " - logged in OK.");
                // The parameter is set before ExecuteEvent so that OnLogin runs with the expanded
                // user ID.
                Context.ActionEvents().get_ActionEventsByName("OnLogin").set_ParameterValues("UserID", userId);
                Context.ExecuteEvent("OnLogin");
                return true;
            }
            else
            {
                Context.SendLogMessage("Invalid UserID or Password");
                return false;
            }
        }

        public bool OnValidate(Interop.FB30CustomActionInterfaces.IFBCustomActionValidateContext Context)
        {
            bool validated = true;
            string userId = Context.Properties.get_PropertyAsString("UserID");
            string password = Context.Properties.get_PropertyAsString("Password");
            // Both checks always run, even when the first fails, so each blank field gets its own
            // error message.
            if (StringType.StrCmp(userId, "", false) == 0)
            {
                validated = false;
                Context.SendValidationErrorMessage("UserID", "UserID cannot be blank!");
            }
            if (StringType.StrCmp(password, "", false) == 0)
            {
                validated = false;
                Context.SendValidationErrorMessage("Password", "Password cannot be blank!");
            }
            return validated;
        }

        public bool SupportsAbort()
        {
            return false;
        }
    }
}
