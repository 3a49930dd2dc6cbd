// The view-model base and the command of the dialogs stand in WelvidorWPFAPI under these names.
global using CBaseViewModel = Welvidor.WPFAPI.ViewModels.VMBase;
global using RelayCommand = Welvidor.WPFAPI.Utils.RelayCommand;
// The picture conversion stands in 031 (compiled here from its file).
global using CommonFunction = BelviLix.Plugins.SH.UI.CommonFunction;
