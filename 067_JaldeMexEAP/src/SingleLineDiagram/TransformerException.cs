/*
 * Exception type for transformer errors, with an optional message.
 */
using System;

namespace JaldeMex.EAP.SingleLineDiagram {
   public class TransformerException : Exception {
      public TransformerException() { }
      public TransformerException(string msg) : base(msg) { }
   }
}
