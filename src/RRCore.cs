// Namespace of the older shared core; UI files still name it in a using directive.
namespace RRCore {
}
