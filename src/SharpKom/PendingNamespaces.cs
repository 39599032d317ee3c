// Namespaces whose classes come with the cache (later issues).
namespace SharpKom.Cache { }
