// Stand-in for the host program that loads custom actions, which is a Windows program not rebuilt
// here. It does the host's part from the command line: loads the action class, hands it the
// properties given, validates it and runs it, printing what the action logs.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Interop.FB30CustomActionInterfaces;

namespace ActionHost
{
    public class Program
    {
        /// <summary>
        /// ActionHost.exe &lt;action assembly&gt; &lt;Namespace.Class&gt; [Property=Value ...]; the exit
        /// code is 0 when the action succeeds, 1 when it fails or doesn't validate.
        /// </summary>
        public static int Main(string[] args)
        {
            object Action = args.Length < 2 ? null : Assembly.LoadFrom(args[0]).CreateInstance(args[1]);
            IFBCustomAction SimpleAction = Action as IFBCustomAction;
            IFBCustomExecuteAction ExecuteAction = Action as IFBCustomExecuteAction;
            if (SimpleAction == null && ExecuteAction == null)
            {
                Console.Error.WriteLine("usage: ActionHost <action assembly> <Namespace.Class> [Property=Value ...]: the class must be a custom action");
                return 2;
            }
            Context Context = new Context();
            for (int i = 2; i < args.Length; i++)
            {
                string[] Pair = args[i].Split(new[] { '=' }, 2);
                Context.Values[Pair[0]] = Pair.Length > 1 ? Pair[1] : "";
            }
            try
            {
                if (SimpleAction != null)
                    return SimpleAction.OnValidate(Context) && SimpleAction.OnExecute(Context) ? 0 : 1;
                return ExecuteAction.OnValidate(Context) && Execute(ExecuteAction, Context) ? 0 : 1;
            }
            catch (Exception Error)
            {
                // An action that throws fails, as a failed call through the host's interfaces does.
                Console.WriteLine("Action failed: " + Error.Message);
                return 1;
            }
        }

        /// <summary>
        /// Runs the action's program and hands each line it prints, and its exit code, back to the
        /// action. The host always waits for the program and hands lines on as they come, which is
        /// what LiveCapture and WaitForCompletion ask for.
        /// </summary>
        static bool Execute(IFBCustomExecuteAction Action, Context Context)
        {
            bool RedirectStdOut = false, RedirectStdErr = false, LiveCapture = false, HideWindow = false, WaitForCompletion = false;
            if (!Action.GetCommandLine(Context, Context)
                || !Action.BeforeExecute(Context, Context, ref RedirectStdOut, ref RedirectStdErr, ref LiveCapture, ref HideWindow, ref WaitForCompletion))
                return false;
            ProcessStartInfo Start = new ProcessStartInfo(FindExecutable(Action.GetExecutablePath(Context)), Context.CommandLine.ToString())
            {
                WorkingDirectory = Action.GetStartDir(Context),
                UseShellExecute = false,
                RedirectStandardOutput = RedirectStdOut,
                RedirectStandardError = RedirectStdErr,
                CreateNoWindow = HideWindow
            };
            using (Process Child = new Process { StartInfo = Start })
            {
                Child.OutputDataReceived += (Sender, Line) => { if (Line.Data != null) Action.OnStdOut(Context, Line.Data); };
                Child.ErrorDataReceived += (Sender, Line) => { if (Line.Data != null) Action.OnStdErr(Context, Line.Data); };
                Child.Start();
                if (RedirectStdOut)
                    Child.BeginOutputReadLine();
                if (RedirectStdErr)
                    Child.BeginErrorReadLine();
                Child.WaitForExit();
                int Result = Child.ExitCode;
                return Action.OnInterpretResult(Context, Result) ? Action.OnSuccess(Context, Result) : Action.OnFailure(Context, Result);
            }
        }

        /// <summary>
        /// Windows' system folder has no counterpart here, so a program that isn't where the action
        /// says is looked for by its file name in the host's own folder, where the stand-ins are.
        /// </summary>
        static string FindExecutable(string FilePath)
        {
            if (File.Exists(FilePath))
                return FilePath;
            string Name = FilePath.Substring(FilePath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Name);
        }
    }
}
