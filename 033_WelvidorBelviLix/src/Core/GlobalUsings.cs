// The features' bases (Features.Core.Implementation) and data objects (Features.Core.DataTransferObjects);
// their users, written against the namespaces these used to have, find them through these usings.
global using Welvidor.BelviLix.Features.Core.Implementation;
global using Welvidor.BelviLix.Features.Core.DataTransferObjects;
