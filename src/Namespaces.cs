// Namespaces the game names only in `using` lines.
namespace Extension {}
namespace PerformanceConst {}
namespace Interactive {}
