// The dialogs' view-model base is the product browser's (stubs/BrowserControlLib), as in 048.
global using CBaseViewModel = BrowserControlLib.WPF.ViewModels.CBaseViewModel;
// The product-picture types of the browser controls (own code; no part holds them).
global using BelviLix.Plugins.BrowserControls;
// The family conditions' shape and direction values are the model's MEP shape and direction.
global using SHSystemShapeType = BrabeRex.MEPSystemShape;
global using SHSystemDirectionType = BrabeRex.MEPSystemDirection;
