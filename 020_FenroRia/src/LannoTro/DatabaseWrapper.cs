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

        /// <summary>
        /// Opens the store of parsed MEP objects at path; throws when it cannot be opened.
        /// </summary>
        public unsafe DatabaseWrapper(string path)
        {
            SQLite.Database* ptrDB = (SQLite.Database*)Module1.mxz(1ul, 40ul, true);
            if (Module1.OpenDatabase(ptrDB, path) != 0)
            {
                Module1.delete((void*)ptrDB, 40ul);
                throw new System.IO.IOException("The MEP object store " + path + " could not be opened.");
            }
            this.m_sqlDB = ptrDB;
        }

        /// <summary>
        /// Inserts every segment of the list in one transaction; returns how many rows were written.
        /// </summary>
        internal unsafe int BatchInsertToMEPSegmentInTransaction(NativeSegmentList* segments)
        {
            return (this.m_sqlDB == null || segments == null) ? 0 : Module1.InsertMEPSegments(this.m_sqlDB, segments);
        }

        /// <summary>
        /// Inserts every family instance of the list in one transaction; returns how many rows were written.
        /// </summary>
        internal unsafe int BatchInsertToMEPFamilyInTransaction(NativeFamilyList* families)
        {
            return (this.m_sqlDB == null || families == null) ? 0 : Module1.InsertMEPFamilies(this.m_sqlDB, families);
        }

        private unsafe void Destroy()
        {
            SQLite.Database* ptrDB = this.m_sqlDB;
            if (ptrDB != null)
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
            if (ptrDB != null)
            {
                Module1.CloseDatabase(ptrDB);
                Module1.delete((void*)ptrDB, 40ul);
                this.m_sqlDB = (SQLite.Database*)0;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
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
