// A namespace that a using line of this part names and draws no type from (no assembly holds a type
// in it): declared here so that the using line resolves.
namespace Elnolin.Sdk.ScanAndGo { }
