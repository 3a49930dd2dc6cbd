/*
 * Holds a source and a target file path; its dispose pattern releases nothing and only suppresses
 * finalisation.
 */
using System;

namespace Welvidor.BelviLix.Developer
{
  class CRevInstallResultTarget : IDisposable
  {
    string m_sourceFilePath;
    string m_targetFilePath;

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
}
