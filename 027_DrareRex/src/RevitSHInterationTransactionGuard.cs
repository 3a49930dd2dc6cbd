using System;
using Autodesk.Revit.DB;


namespace DrareRex
{
    /// <summary>
    /// Safely sets and reset transaction to revit sh interaction,  normally should be soon after new transaction is created
    /// </summary>
    public class RevitSHInterationTransactionGuard : IDisposable
    {
        private RevitSHInteration m_Interaction;
        private bool              m_isNeedCommited;

        /// <summary>
        /// Construct from given transaction and given sh interaction
        /// </summary>
        /// <param name="transaction"></param>
        public RevitSHInterationTransactionGuard( Transaction transaction, AlveVia.ISHInteraction interaction, bool isNeedCommited )
        {
            m_isNeedCommited = false;
            // Any interaction that is not a RevitSHInteration, or is null, leaves the guard inert:
            // nothing is attached here and Dispose changes nothing.
            m_Interaction    = interaction as RevitSHInteration;
            if ( m_Interaction != null )
            {
                m_Interaction.SetTranstion( transaction );
                m_Interaction.SetNeedCommited( isNeedCommited );
            }
        }

        /// <summary>
        /// Construct from given transaction and current sh interaction
        /// </summary>
        /// <param name="transaction"></param>
        public RevitSHInterationTransactionGuard( Transaction transaction, bool isNeedCommited )
            : this( transaction, AlveVia.SHInteractionManager.GetInstance().SHInteraction, isNeedCommited )
        {
        }

        private void ResetInteraction()
        {
            RevitSHInteration interaction = m_Interaction;
            if ( interaction != null )
            {
                // The flag is cleared to false whatever value the constructor set, so after
                // disposal the interaction keeps no commit request from this guard.
                interaction.SetNeedCommited( false );
                m_Interaction.SetTranstion( null );
            }
        }

        // IDisposable implementation, required for using statement
        #region IDisposable Members

        protected virtual void Dispose( bool disposing )
        {
            if (disposing)
            {
                // Each Dispose call repeats the reset with the same values, false and null.
                ResetInteraction();
            }
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }
        #endregion
    }
}
