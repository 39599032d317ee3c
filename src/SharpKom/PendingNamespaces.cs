// Namespaces whose classes come with the protocol library and the cache (later issues).
namespace SharpKom.Cache { }
namespace SharpKom.Requests { }
