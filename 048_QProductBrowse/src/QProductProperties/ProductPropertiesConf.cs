/*
 * Describes a user database, given either as an in-memory stream or as a file path, together with
 * the part class, model version limit and market area to use with it. applyTo switches a product
 * search to the user database source, applies those settings and then loads the database,
 * preferring the path whenever it is non-empty.
 */
using System;
using System.IO;

using MagiQpdSrv;

namespace QProductProperties
{
	public class ProductPropertiesConf
	{
        public ProductPropertiesConf(MemoryStream stream, partClassId pcId, short qmdMaxVer, string marketArea)
        {
            dbStream = stream;
            this.pcId = pcId;
            this.qmdMaxVer = qmdMaxVer;
            dbFullPath = String.Empty;
            this.marketArea = marketArea;
        }

        public ProductPropertiesConf(string dbPath, partClassId pcId, short qmdMaxVer, string marketArea)
        {
            dbFullPath = dbPath;
            this.pcId = pcId;
            this.qmdMaxVer = qmdMaxVer;
            dbStream = null;
            this.marketArea = marketArea;
        }

        public MemoryStream dbStream { get; private set; }

        public string dbFullPath { get; private set; }

        public MagiQpdSrv.partClassId pcId { get; private set; }

        public short qmdMaxVer { get; private set; }

        public string marketArea { get; set; }

        /// <summary>
        /// Throws ArgumentNullException for a null search, and InvalidOperationException when
        /// neither a path nor a stream was given, as with the path constructor and an empty path.
        /// The bool comes from setUserDb.
        /// </summary>
        public bool applyTo(CProductSearch ps)
        {
            if (ps == null)
                throw new ArgumentNullException("ps");

            ps.setDataSource(dataSourceIds.DATASOURCE_USERDB);
            ps.setPc(pcId);
            ps.setQmodelMaxVersionId(qmdMaxVer);
            ps.setMarketArea(marketArea);
            if (String.IsNullOrEmpty(dbFullPath))
            {
                if (dbStream == null)
                    throw new InvalidOperationException("User db not set properly");
                MemoryStream stream = dbStream;
                return ps.setUserDb(ref stream);
            }
            return ps.setUserDb(dbFullPath);
        }
	}
}
