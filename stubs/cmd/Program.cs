// Stand-in for Windows' cmd.exe, which this machine doesn't have. It runs the one command that the
// execute action gives it, cmd /c "dir <spec>" or cmd /c "dir <spec> /s": the files matching
// <spec> in the current folder and, with /s, in every folder below it.
using System;
using System.IO;
using System.Linq;

namespace Cmd
{
    public class Program
    {
        public static int Main(string[] args)
        {
            string[] Command = args.Length == 2 && args[0].Equals("/c", StringComparison.OrdinalIgnoreCase)
                ? args[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            bool Recurse = Command.Length == 3 && Command[2].Equals("/s", StringComparison.OrdinalIgnoreCase);
            if (Command.Length != (Recurse ? 3 : 2) || !Command[0].Equals("dir", StringComparison.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine("cmd stand-in: only /c \"dir <spec>\" and /c \"dir <spec> /s\" are run");
                return 1;
            }
            string Here = Directory.GetCurrentDirectory();
            string[] Folders = new[] { Here };
            if (Recurse)
                Folders = Folders.Concat(Directory.GetDirectories(Here, "*", SearchOption.AllDirectories)).ToArray();
            int Count = 0;
            foreach (string Folder in Folders)
            {
                string[] Files = Directory.GetFiles(Folder, Command[1]);
                if (Files.Length == 0)
                    continue;
                Console.WriteLine(" Directory of " + Folder);
                foreach (string File in Files)
                    Console.WriteLine("{0,17:N0} {1}", new FileInfo(File).Length, Path.GetFileName(File));
                Count += Files.Length;
            }
            if (Count == 0)
            {
                Console.Error.WriteLine("File Not Found");
                return 1;
            }
            Console.WriteLine("{0,16} File(s)", Count);
            return 0;
        }
    }
}
