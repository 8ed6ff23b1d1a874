/*
 * An exception type with no added members, each constructor forwarding to Exception's matching
 * constructor.
 */
using System;

namespace ValnoRo
{
    public class MyException: Exception
    {
        public MyException() : base() { }

        public MyException(string message) : base(message) { }

        public MyException(string message, Exception inner) : base(message, inner) { }
    }
}
