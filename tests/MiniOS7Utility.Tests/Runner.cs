using Xunit.Runner.InProc.SystemConsole;

namespace MiniOS7Utility.Tests
{
    // Runs the tests without ConsoleRunner.Run, whose thread-pool watch for foreground threads
    // makes Mono abort at shutdown when the process ends while that watch starts.
    static class Runner
    {
        static int Main(string[] args)
        {
            using (ConsoleRunner runner = new ConsoleRunner(args))
            {
                return runner.EntryPoint().GetAwaiter().GetResult();
            }
        }
    }
}
