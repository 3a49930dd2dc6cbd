// The features' bases live in Features.Core.Implementation; their subclasses, written against the
// namespaces the bases used to have, find them through this using.
global using Welvidor.BelviLix.Features.Core.Implementation;
