/*
 * Each custom action is run through ActionHost.Program.Main with the same argument list a
 * command-line run would use, and the tests check both the exit code and the printed text. Run
 * builds that argument list and sends Console.Out to a StringWriter for the length of the call.
 * Context writes log lines, validation errors and events with Console.WriteLine, so all of them
 * end up in the captured text. The tests check 0 for success and 1 for a failed or invalid action;
 * exit code 2, a class that is not an action, is never tested.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each action run through the host stand-in's entry point, as the README runs it.
    /// </summary>
    public class ActionTests
    {
        static (int Code, string Output) Run(Type Action, params string[] Properties)
        {
            // The argument layout is: the assembly file at index 0, the full class name at index
            // 1, then the properties from index 2. Main splits each property at its first '=', so
            // "Password=a=b" stores "a=b".
            string[] args = new string[Properties.Length + 2];
            args[0] = Action.Assembly.Location;
            args[1] = Action.FullName;
            Properties.CopyTo(args, 2);
            // Keep the original writer so the finally block can restore it. Without that, later
            // tests would keep writing into this test's StringWriter.
            TextWriter Out = Console.Out;
            StringWriter Output = new StringWriter();
            Console.SetOut(Output);
            try
            {
                // Main runs before Output.ToString() is evaluated, so the returned text holds
                // everything the run printed.
                return (ActionHost.Program.Main(args), Output.ToString());
            }
            finally
            {
                Console.SetOut(Out);
            }
        }

        [Fact]
        public void CSharpActionLogsInWithTheFixedPassword()
        {
            // Exit code 0 needs both OnValidate and OnExecute to return true.
            var Run1 = Run(typeof(FBCSharpExamples.FBSimpleCSharpAction), "UserID=alice", "Password=1234");
            Assert.Equal(0, Run1.Code);
            Assert.Contains("Congratulations alice - you have logged in!", Run1.Output);
            // Context.ExecuteEvent prints an event as "Event <name>: " followed by its parameters
            // joined as Key=Value with ", ".
            Assert.Contains("Event OnLogin: UserID=alice", Run1.Output);

            var Run2 = Run(typeof(FBCSharpExamples.FBSimpleCSharpAction), "UserID=alice", "Password=4321");
            Assert.Equal(1, Run2.Code);
            Assert.Contains("Invalid User ID or Password", Run2.Output);
            // After a rejected password, no OnLogin event line may appear.
            Assert.DoesNotContain("OnLogin", Run2.Output);
        }

        [Fact]
        public void VBActionLogsInWithAnExpandedUserID()
        {
            // Context.TryExpandExpression reads this process's environment, so
            // "%ACTION_TEST_USER%" becomes "bob" during Run1.
            Environment.SetEnvironmentVariable("ACTION_TEST_USER", "bob");
            var Run1 = Run(typeof(FBVBDotNetExamples.FBSimpleVBDotNetAction), "UserID=%ACTION_TEST_USER%", "Password=1234");
            Assert.Equal(0, Run1.Code);
            Assert.Contains("Congratulations bob - logged in OK.", Run1.Output);
            Assert.Contains("Event OnLogin: UserID=bob", Run1.Output);

            var Run2 = Run(typeof(FBVBDotNetExamples.FBSimpleVBDotNetAction), "UserID=bob", "Password=123");
            Assert.Equal(1, Run2.Code);
            Assert.Contains("Invalid UserID or Password", Run2.Output);

            // The variable is expected to be unset. The regex then leaves "%ACTION_TEST_NOBODY%"
            // as it is, and the assertion requires the "unknown variable" log line, which is only
            // written when ReportErrors is true.
            var Run3 = Run(typeof(FBVBDotNetExamples.FBSimpleVBDotNetAction), "UserID=%ACTION_TEST_NOBODY%", "Password=1234");
            Assert.Equal(1, Run3.Code);
            Assert.Contains("UserID: unknown variable ACTION_TEST_NOBODY", Run3.Output);
            Assert.DoesNotContain("Congratulations", Run3.Output);
        }

        [Fact]
        public void DelphiActionLogsInWhenUserIDEqualsPassword()
        {
            var Run1 = Run(typeof(FBDelphiDotNetExample.TFBSimpleDelphiDotNetAction), "UserID=carol", "Password=carol");
            Assert.Equal(0, Run1.Code);
            Assert.Contains("Congratulations carol - you are logged in!", Run1.Output);

            var Run2 = Run(typeof(FBDelphiDotNetExample.TFBSimpleDelphiDotNetAction), "UserID=carol", "Password=carla");
            Assert.Equal(1, Run2.Code);
            Assert.Contains("Invalid UserID or Password", Run2.Output);
        }

        [Fact]
        public void ValidationReportsEachBadProperty()
        {
            // With no properties given, get_PropertyAsString returns "" for both.
            // SendValidationErrorMessage prints "PropertyName: Message", so each bad property gets
            // its own line.
            var CSharp = Run(typeof(FBCSharpExamples.FBSimpleCSharpAction));
            Assert.Equal(1, CSharp.Code);
            Assert.Contains("UserID: UserID cannot be blank!", CSharp.Output);
            Assert.Contains("Password: Password cannot be blank!", CSharp.Output);

            var VB = Run(typeof(FBVBDotNetExamples.FBSimpleVBDotNetAction), "Password=1234");
            Assert.Equal(1, VB.Code);
            Assert.Contains("UserID: UserID cannot be blank!", VB.Output);
            // Password=1234 was supplied, so no "Password:" error line may appear.
            Assert.DoesNotContain("Password:", VB.Output);

            var Delphi = Run(typeof(FBDelphiDotNetExample.TFBSimpleDelphiDotNetAction), "Password=abc");
            Assert.Equal(1, Delphi.Code);
            Assert.Contains("UserID: UserID cannot be blank", Delphi.Output);
            Assert.Contains("Password: Password must be at least 4 characters!", Delphi.Output);

            // OnValidate runs before Execute, so a false result here ends the run without starting
            // any process.
            var Execute = Run(typeof(FBCSharpExamples.FBExecuteCSharpAction), "Recurse=true");
            Assert.Equal(1, Execute.Code);
            Assert.Contains("StartDir: startDir cannot be blank!", Execute.Output);
            Assert.Contains("FileSpec: FileSpec cannot be blank!", Execute.Output);
        }

        [Fact]
        public void ExecuteActionListsMatchingFiles()
        {
            // The layout is top.txt and top.log in a random temp folder, plus sub/deep.txt. The
            // .log file checks that FileSpec filters, and the subfolder checks that Recurse is
            // needed to reach deep.txt.
            string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(Folder, "sub"));
            File.WriteAllText(Path.Combine(Folder, "top.txt"), "top");
            File.WriteAllText(Path.Combine(Folder, "top.log"), "log");
            File.WriteAllText(Path.Combine(Folder, "sub", "deep.txt"), "deep");
            try
            {
                // The working directory passed to the child comes from GetStartDir, so dir lists
                // Folder. Without /s, only that one folder is searched.
                var Here = Run(typeof(FBCSharpExamples.FBExecuteCSharpAction), "StartDir=" + Folder, "FileSpec=*.txt");
                Assert.Equal(0, Here.Code);
                Assert.Contains("top.txt", Here.Output);
                Assert.DoesNotContain("deep.txt", Here.Output);
                Assert.DoesNotContain("top.log", Here.Output);
                Assert.EndsWith("Success!" + Environment.NewLine, Here.Output);

                // "True" counts as set because get_PropertyAsBoolean compares with
                // OrdinalIgnoreCase.
                var Below = Run(typeof(FBCSharpExamples.FBExecuteCSharpAction), "StartDir=" + Folder, "FileSpec=*.txt", "Recurse=True");
                Assert.Equal(0, Below.Code);
                Assert.Contains("top.txt", Below.Output);
                Assert.Contains("deep.txt", Below.Output);
                Assert.Contains(" Directory of " + Path.Combine(Folder, "sub"), Below.Output);
                // The cmd program writes the count right-aligned in 16 columns, so Contains
                // matches the padded "2 File(s)" line.
                Assert.Contains("2 File(s)", Below.Output);

                // No file matches, so the cmd program writes "File Not Found" to standard error
                // and exits with 1.
                var None = Run(typeof(FBCSharpExamples.FBExecuteCSharpAction), "StartDir=" + Folder, "FileSpec=*.none");
                Assert.Equal(1, None.Code);
                Assert.Contains("File Not Found", None.Output);
                Assert.EndsWith("Failed!" + Environment.NewLine, None.Output);

                // An unset variable in StartDir must stop the run before any result is reported,
                // so "Failed!" must not appear.
                var Unexpanded = Run(typeof(FBCSharpExamples.FBExecuteCSharpAction), "StartDir=%ACTION_TEST_NODIR%", "FileSpec=*.txt");
                Assert.Equal(1, Unexpanded.Code);
                Assert.Contains("StartDir: unknown variable ACTION_TEST_NODIR", Unexpanded.Output);
                Assert.DoesNotContain("Failed!", Unexpanded.Output);
            }
            finally
            {
                // Deletes the folder recursively, with sub and its file, even when an assertion
                // fails.
                Directory.Delete(Folder, true);
            }
        }
    }
}
