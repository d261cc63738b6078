// Stand-in for the maker's M.Common BaseException: an error whose message the services hand on to their callers.
using System;

namespace M.Common.Helpers
{
    public class BaseException : Exception
    {
        public BaseException(string message) : base(message)
        {
        }
    }
}
