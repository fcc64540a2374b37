/*
 * Runs the Windows command processor as an external process to list files matching a configured
 * file spec. The command and its options come from the context properties StartDir, FileSpec and
 * Recurse. GetCommandLine and GetStartDir expand these values through the context first.
 * BeforeExecute asks for both output streams to be captured live with a hidden window, and each
 * captured chunk is forwarded to the context log. Exit code zero is the only success; OnSuccess
 * and OnFailure only log a fixed message.
 */
using System;
using Interop.FB30CustomActionInterfaces;

namespace FBCSharpExamples
{
    public class FBExecuteCSharpAction :  IFBCustomExecuteAction
    {
        public FBExecuteCSharpAction()
        {
        }

        /// <summary>
        /// Returns false whatever the exit code in iRes, and logs no detail beyond the fixed text.
        /// </summary>
        public bool OnFailure(IFBCustomActionExecuteContext Context, int iRes)
        {
            Context.SendLogMessage("Failed!");
            return false;
        }

        public string GetStartDir(IFBCustomActionExecuteContext Context)
        {
            string StartDir = Context.Properties.PropertyAsString["StartDir"];
            // If expansion fails, the error has been reported and the action stops before the
            // command runs.
            if (!Context.TryExpandExpression("StartDir", StartDir, true, out StartDir))
                throw new ArgumentException("StartDir cannot be expanded!");
            return StartDir;
        }

        public bool OnInterpretResult(IFBCustomActionExecuteContext Context, int iRes)
        {
            // Any nonzero exit code, negative values included, counts as failure.
            return  iRes == 0;
        }

        public void OnStdOut(IFBCustomActionExecuteContext Context, string Data)
        {
            Context.SendLogMessage( Data );
        }

        /// <summary>
        /// Returns false without adding any argument when FileSpec cannot be expanded. For example,
        /// FileSpec "*.txt" with Recurse true becomes the value "dir *.txt /s", passed after "/c"
        /// with double-quote quoting.
        /// </summary>
        public bool GetCommandLine(IFBCustomActionExecuteContext Context, IFBCommandLineBuilder CommandLine)
        {
            bool Recurse = Context.Properties.PropertyAsBoolean["Recurse"];
            string FileSpec = Context.Properties.PropertyAsString["FileSpec"];
            if (!Context.TryExpandExpression("FileSpec", FileSpec, true, out FileSpec))
                 return false;

            FileSpec = "dir " + FileSpec;

            if (Recurse)
                FileSpec += " /s";
                  
            CommandLine.AddArgument("/c", FileSpec, ArgQuoteType.atDoubleQuote);
            return true;
        }

        public string GetExecutablePath(IFBCustomActionExecuteContext Context)
        {
            // Built from the system directory, so on a typical install this is the cmd.exe under
            // the Windows System32 folder.
            return Environment.SystemDirectory + "\\cmd.exe";
        }

        public void OnStdErr(IFBCustomActionExecuteContext Context, string Data)
        {
            // Error output goes to the same log as standard output, so the two streams cannot be
            // told apart there.
            Context.SendLogMessage( Data );
        }

        /// <summary>
        /// Checks the raw, unexpanded properties, so an expression that later expands to an empty
        /// string still passes. Recurse is not checked.
        /// </summary>
        public bool OnValidate(IFBCustomActionValidateContext Context)
        {
            bool Result = true;
            string StartDir = Context.Properties.PropertyAsString["StartDir"];
            string FileSpec = Context.Properties.PropertyAsString["FileSpec"];
            // Each check runs on its own, so one pass can report both the StartDir and FileSpec
            // errors.
            if (StartDir == null || StartDir.Length == 0)
            {
                Context.SendValidationErrorMessage("StartDir", "startDir cannot be blank!");
                Result = false;
            };
            if (FileSpec == null || FileSpec.Length == 0)
            {
                Context.SendValidationErrorMessage("FileSpec", "FileSpec cannot be blank!");
                Result = false;
            };
            return Result;
        }

        public bool BeforeExecute(
                                IFBCustomActionExecuteContext Context, 
                                IFBCommandLineBuilder CommandLine, 
                                ref bool RedirectStdOut, 
                                ref bool RedirectStdErr, 
                                ref bool LiveCapture, 
                                ref bool HideWindow, 
                                ref bool WaitForCompletion)
        {
            // Live capture with both streams redirected is what feeds OnStdOut and OnStdErr as the
            // process runs. Waiting for completion makes an exit code available for
            // OnInterpretResult.
            RedirectStdOut = true;  
            RedirectStdErr = true;  
            LiveCapture = true;  
            HideWindow = true;  
            WaitForCompletion = true;
            return true;
        }

        public bool OnSuccess(IFBCustomActionExecuteContext Context, int iRes)
        {
            Context.SendLogMessage("Success!");
            return true;
        }
    }
}
