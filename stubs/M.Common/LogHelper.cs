// Stand-in for M.Common.Helpers.LogHelper of the maker's library: writes a line to the standard error output.
using System;

namespace M.Common.Helpers
{
    public static class LogHelper
    {
        public static void WriteLog(string message, string methodName, int level = 0)
        {
            Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{methodName}] {message}");
        }
    }
}
