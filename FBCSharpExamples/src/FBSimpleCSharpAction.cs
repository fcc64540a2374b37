/*
 * Checks a user ID and password taken from context properties and expanded first. On a match it
 * logs a greeting and copies the user ID into the UserID parameter of the OnLogin event. It then
 * fires that event. OnValidate rejects blank raw values beforehand, and abort is not supported.
 */
using Interop.FB30CustomActionInterfaces;

namespace FBCSharpExamples
{
    public class FBSimpleCSharpAction :  IFBCustomAction
    {
        public FBSimpleCSharpAction()
        {
        }

        public bool OnExecute(IFBCustomActionExecuteContext Context)
        {
            string UserID = Context.Properties.PropertyAsString["UserID"];
            // If UserID cannot be expanded, the method returns false before Password is read.
            if (!Context.TryExpandExpression("UserID", UserID, true, out UserID))
                return false;
            string Password = Context.Properties.PropertyAsString["Password"];
            if (!Context.TryExpandExpression("Password", Password, true, out Password))
                return false;
            // The check runs on the expanded values with exact string equality. For example, a
            // password of " 1234" with a leading space fails.
            if ((UserID != "") && (Password == "1234"))
            {
                Context.SendLogMessage("Congratulations " + UserID + " - you have logged in!");
                IFBCustomActionEvents ActionEvents = Context.ActionEvents();
                // The parameter is set before ExecuteEvent, so the handler for OnLogin receives
                // the expanded user ID.
                ActionEvents.ActionEventsByName["OnLogin"].ParameterValues["UserID"] = UserID;
                Context.ExecuteEvent("OnLogin");
                return true;
            }
            else
            {
                Context.SendLogMessage("Invalid User ID or Password");
                return false;
            }
        }

        public bool SupportsAbort()
        {
            // Because abort is reported as unsupported, AbortAction does nothing.
            return false;
        }

        public bool OnValidate(IFBCustomActionValidateContext Context)
        {
            bool Result = true;
            string UserID = Context.Properties.PropertyAsString["UserID"];
            string Password = Context.Properties.PropertyAsString["Password"];
            // Both checks run, so blank UserID and Password errors can be reported together.
            if (UserID == null || UserID.Length == 0)
            {
                Context.SendValidationErrorMessage("UserID", "UserID cannot be blank!");
                Result = false;
            };
            if (Password == null || Password.Length == 0)
            {
                Context.SendValidationErrorMessage("Password", "Password cannot be blank!");
                Result = false;
            };
            return Result;
        }

        public void AbortAction(IFBCustomActionExecuteContext Context)
        {
        }

    }
}
