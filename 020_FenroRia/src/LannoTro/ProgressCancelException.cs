/*
 * An exception type that adds no message, data or members of its own.
 */
using System;

namespace LannoTro
{
    public class ProgressCancelException: Exception
    {
        public ProgressCancelException()
        {

        }
    }
}
