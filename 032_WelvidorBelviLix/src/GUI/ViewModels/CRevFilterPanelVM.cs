/*
 * Exposes a list of filter items as a WPF ListCollectionView for binding, with a flag telling
 * whether any filters exist.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Data;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.ViewModels
{
  public class CRevFilterPanelVM : VMBase
  {
    public CRevFilterPanelVM( List<CRevFilterItemVM> filters )
    {
      Filters = new ListCollectionView( filters );
      // This is computed only here: an empty list gives false, and the flag is not refreshed if
      // Filters is replaced later.
      HasFilters = Filters.Count > 0;
    }

    public ListCollectionView Filters
    {
      get { return PropertyValue( () => Filters ); }
      set { SetPropertyValue( () => Filters, value ); }
    }

    public bool HasFilters
    {
      get { return PropertyValue( () => HasFilters ); }
      set { SetPropertyValue( () => HasFilters, value ); }
    }
  }
}
