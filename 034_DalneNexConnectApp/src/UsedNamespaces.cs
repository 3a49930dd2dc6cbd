// Namespaces that the files name in using directives but that hold no type this code base uses;
// declared here so that those directives resolve.
namespace DalneNex.Connect.Common.GenericUI { }
