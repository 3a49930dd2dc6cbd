using System;

namespace CalleRia
{
    /// <summary>
    /// A pick that the user ended with the tools' undo rather than a plain cancel; callers restart their round on it.
    /// </summary>
    public class OperationUndoException : Exception
    {
        public OperationUndoException()
        {
        }
    }
}
