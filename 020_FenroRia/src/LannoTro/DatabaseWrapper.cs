using System;

namespace LannoTro
{
    /// <summary>
    /// Owns a native database handle. Closing nulls the pointer, so repeated closes or a later
    /// Dispose do nothing.
    /// </summary>
    public class DatabaseWrapper : IDisposable
    {
        private unsafe SQLite.Database* m_sqlDB;

        private unsafe void Destroy()
        {
            SQLite.Database* ptrDB = this.m_sqlDB;
            bool flag = ptrDB != null;
            if (flag)
            {
                Module1.CloseDatabase(ptrDB);
                Module1.delete((void*)ptrDB, 40ul);
                // Nulling after delete keeps a second Destroy or CloseDatabase from freeing twice.
                this.m_sqlDB = (SQLite.Database*)0;
            }
        }
        
        public unsafe void CloseDatabase()
        {
            SQLite.Database* ptrDB = this.m_sqlDB;
            bool flag = ptrDB != null;
            if (flag)
            {
                Module1.CloseDatabase(ptrDB);
                Module1.delete((void*)ptrDB, 40ul);
                this.m_sqlDB = (SQLite.Database*)0;
            }
        }

        protected virtual void Dispose(bool flag)
        {
            if (flag)
            {
                this.Destroy();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
