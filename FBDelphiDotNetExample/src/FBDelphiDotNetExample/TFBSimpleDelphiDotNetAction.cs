/*
 * Implements a custom action that checks a user ID against a password. OnValidate checks the raw
 * UserID and Password properties. OnExecute expands expressions in them through the context,
 * compares the results and logs the outcome. It returns true only when both expansions succeed and
 * the expanded strings compare equal. Abort is not supported, the remaining members forward
 * Delphi-style object and metaclass calls to TObjectHelper, and the static constructor initializes
 * the program's unit type first.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace FBDelphiDotNetExample
{
    public class TFBSimpleDelphiDotNetAction : Interop.FB30CustomActionInterfaces.IFBCustomAction
    {
        public void AbortAction(Interop.FB30CustomActionInterfaces.IFBCustomActionExecuteContext Context)
        {
            // do nothing - we don't support the cancel action
        }

        public bool OnExecute(Interop.FB30CustomActionInterfaces.IFBCustomActionExecuteContext Context)
        {
            bool res = false;
            string UserName = null;
            string Password = null;
            // The out values are read only after TryExpandExpression returns true; if either
            // expansion fails, nothing is logged and false is returned.
            if (Context.TryExpandExpression("UserID", Context.Properties.get_PropertyAsString("UserID"), true, out UserName))
            {
                if (Context.TryExpandExpression("Password", Context.Properties.get_PropertyAsString("Password"), true, out Password))
                {
                    // CompareTo is culture-sensitive, so this is not a strict ordinal equality
                    // test. UserName is only non-null here because TryExpandExpression succeeded
                    // and set it through out.
                    if (UserName.CompareTo(Password) == 0)
                    {
                        // Example: expanded UserID "admin" and Password "admin" compare equal, so
                        // this message is logged and true is returned. "admin" against "secret"
                        // logs the invalid message instead and returns false.
                        Context.SendLogMessage("Congratulations " + UserName + " - you are logged in!");
                        res = true;
                    }
                    else
                    {
                        Context.SendLogMessage("Invalid UserID or Password");
                    }
                }
            }

            return res;
        }

        public bool OnValidate(Interop.FB30CustomActionInterfaces.IFBCustomActionValidateContext Context)
        {
            // Both checks run even after the first one fails, so a blank UserID and a short
            // password each produce their own message in one pass.
            bool Result = true;

            if (Context.Properties.get_PropertyAsString("UserID").Length == 0)
            {
                Context.SendValidationErrorMessage("UserID", "UserID cannot be blank");
                Result = false;
            }
            // This checks the raw property before any expression expansion; "abc" has length 3 and
            // is rejected, while "abcd" passes.
            if (Context.Properties.get_PropertyAsString("Password").Length < 4)
            {
                Context.SendValidationErrorMessage("Password", "Password must be at least 4 characters!");
                Result = false;
            }

            return Result;
        }

        public bool SupportsAbort()
        {
            // Matches AbortAction, which ignores the request.
            return false;
        }

        /// <summary>
        /// These members forward to TObjectHelper with the action instance or its ActionClass
        /// metaclass as Self.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        [return: TAliasType(typeof(ObjectClass))]
        public ObjectClass ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        [TMethod(4u)]
        public static string ClassName(ActionClass Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        [TMethod(4u)]
        public static bool ClassNameIs(ActionClass Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        [TMethod(4u)]
        [return: TAliasType(typeof(ObjectClass))]
        public static ObjectClass ClassParent(ActionClass Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        [TMethod(4u)]
        public static Type ClassInfo(ActionClass Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        [TMethod(4u)]
        public static bool InheritsFrom(ActionClass Self, ObjectClass AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        [TMethod(4u)]
        public static MemberInfo MethodAddress(ActionClass Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        [TMethod(4u)]
        public static string MethodName(ActionClass Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        static TFBSimpleDelphiDotNetAction()
        {
            // Runs the program unit's static initializer before this action type is first used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(FBDelphiDotNetExample.Units.FBDelphiDotNetExample).TypeHandle);
        }
        public TFBSimpleDelphiDotNetAction()
        {
        }
        [ComVisible(false)]
        [CLSCompliant(false)]
        public class ActionClass : ObjectClass
        {
            public static ActionClass Instance;
            public ActionClass()
            {
                FInstanceTypeHandle = typeof(TFBSimpleDelphiDotNetAction).TypeHandle;
            }
            static ActionClass()
            {
                // The shared Instance is created first, then the action type's static constructor
                // is forced.
                Instance = new ActionClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TFBSimpleDelphiDotNetAction).TypeHandle);
            }
            /// <summary>
            /// Each call returns a new action built through the parameterless constructor.
            /// </summary>
            public virtual object CreateInstance()
            {
                return new TFBSimpleDelphiDotNetAction();
            }
        }
    }
}
