// The dialogs' view-model base is the product browser's (stubs/BrowserControlLib), as in 048.
global using CBaseViewModel = BrowserControlLib.WPF.ViewModels.CBaseViewModel;
// The product-picture types of the browser controls (own code; no part holds them).
global using BelviLix.Plugins.BrowserControls;
