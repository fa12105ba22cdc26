/*
 * Enumerates three framework version choices, Fx20, Fx30 and Fx35, in that order.
 */
namespace TorbeTor
{
    //////////////////////////////////////////////////////

    public enum FrameworkVersion
    {
        Fx20,
        Fx30,
        Fx35,
    }
}
