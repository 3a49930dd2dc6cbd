namespace Welvidor.BelviLix;

public abstract partial class CExtAddComponent
{
	/// <summary>Closes the component's tool bar, if it is shown, and lets go of its view model.</summary>
	private void removeToolbar()
	{
		if (m_toolWnd != null)
		{
			m_toolWnd.Close();
			m_toolWnd.DataContext = null;
			m_toolWnd = null;
		}
		m_toolVM = null;
	}
}
