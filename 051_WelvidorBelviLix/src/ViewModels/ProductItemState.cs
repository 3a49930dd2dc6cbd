namespace Welvidor.BelviLix.ViewModels
{
  // set the order of enum items the way they are useful in button gui solution
  enum ProductItemState { None, Ready, Attached, Detached, Failed, Locked }
}
