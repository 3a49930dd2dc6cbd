/*
 * Groups every transaction that an action commits on a document into one named undo entry. The
 * TransactionGroup is assimilated on success and rolled back on any exception.
 */
using Autodesk.Revit.DB;
using System;

namespace DalneNex.Connect.Revit.Extensions
{
    public static class GroupTransaction
    {
        public static void MakeTransaction(this Document document, string name, Action action)
        {
            using (var transactionGroup = new TransactionGroup(document, name))
            {
                transactionGroup.Start("");

                try
                {
                    action();
                }
                catch (TransactionCancelledException)
                {
                    // TransactionCancelledException lets the action stop quietly. The whole group
                    // is rolled back and the caller sees a normal return.
                    transactionGroup.RollBack();
                    return;
                }
                catch
                {
                    transactionGroup.RollBack();
                    throw;
                }


                transactionGroup.Assimilate();
            }
        }
    }

    public class TransactionCancelledException : Exception
    {
        public TransactionCancelledException() : base() { }
    }
}
