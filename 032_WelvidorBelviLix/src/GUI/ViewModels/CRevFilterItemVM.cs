/*
 * A single named filter entry with a count of matching targets and an on/off flag whose changes
 * are announced through AllowChanged.
 */
using System;
using System.Linq.Expressions;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.ViewModels
{
  public class CRevFilterItemVM : VMBase
  {
    public CRevFilterItemVM( string name, uint count )
    {
      Name = name;
      TargetCount = count;
      // A count of zero marks the entry unavailable. For example, count 0 gives IsAvailable false
      // and count 5 gives true.
      IsAvailable = count != 0;
      Allow = true;
    }

    public event EventHandler AllowChanged;

    public string Name
    {
      get { return PropertyValue( () => Name ); }
      private set { SetPropertyValue( () => Name, value ); }
    }

    public bool Allow
    {
      get { return PropertyValue( () => Allow ); }
      set
      {
        // Only a real change stores the value and fires AllowChanged, so assigning the same value
        // twice raises nothing. The event follows the store, so handlers read the new value.
        if( Allow != value )
        {
          SetPropertyValue( () => Allow, value );
          AllowChanged?.Invoke( this, EventArgs.Empty );
        }
      }
    }

    public bool IsAvailable
    {
      get { return PropertyValue( () => IsAvailable ); }
      set { SetPropertyValue( () => IsAvailable, value ); }
    }

    public uint TargetCount
    {
      get { return PropertyValue( () => TargetCount ); }
      private set { SetPropertyValue( () => TargetCount, value ); }
    }
  }
}
