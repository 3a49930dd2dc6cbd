/*
 * Runs a delegate inside a Revit Transaction. The transaction is started, then committed on
 * success, or rolled back and rethrown on failure.
 */
using Autodesk.Revit.DB;
using System;

namespace DalneNex.Connect.Revit.Extensions
{
    public static class TransactionExtensions
    {
        public static T Do<T>(this Transaction transaction, Func<T> func)
        {
            transaction.Start();
            T result;

            try
            {
                result = func.Invoke();
            }
            catch (Exception)
            {
                transaction.RollBack();
                throw;
            }

            transaction.Commit();

            return result;
        }

        public static void Do(this Transaction transaction, Action action)
        {
            // The Action overload wraps its delegate to return null, so both overloads share one
            // start, commit and rollback path.
            transaction.Do<object>(() =>
            {
                action.Invoke();
                return null;
            });
        }
    }
}
