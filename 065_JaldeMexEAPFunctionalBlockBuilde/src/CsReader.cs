using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
  /// <summary>
  /// Custom exception for catching invalid columns or sheets in Excel
  /// </summary>
  public class InvalidExcelTemplateException : Exception
  {
    /// <summary>
    /// Without a message, Message falls back to the generic default text from Exception.
    /// </summary>
    public InvalidExcelTemplateException()
    {
    }
    public InvalidExcelTemplateException(string msg) : base(msg)
    {
    }
    /// <summary>
    /// Keeps the caught exception as InnerException, so the original cause and its stack trace
    /// survive the wrap.
    /// </summary>
    public InvalidExcelTemplateException(string msg, Exception inner) : base(msg, inner)
    {
    }
  }
  /// <summary>
  /// Custom exception for catching closed excel templates
  /// </summary>
  public class ExcelTemplateLockedException : Exception
  {
    public ExcelTemplateLockedException()
    {
    }
    public ExcelTemplateLockedException(string msg) : base(msg)
    {
    }
    public ExcelTemplateLockedException(string msg, Exception inner) : base(msg, inner)
    {
    }
  }
  /// <summary>
  /// Custom exception for catching when the power value is already validated and connected powers are yet to be validated
  /// </summary>
  public class PowerSumValidatedException : Exception
  {
    public PowerSumValidatedException()
    {
    }
    public PowerSumValidatedException(string msg) : base(msg)
    {
    }
    /// <summary>
    /// Same wrapping rule as the other exception types.
    /// </summary>
    public PowerSumValidatedException(string msg, Exception inner) : base(msg, inner)
    {
    }
  }
}
