// Stand-in for the Lean.Pool asset (not Unity, not this game): the scripts import the namespace
// and call nothing from it, so it only has to exist.
namespace Lean.Pool
{
    public static class LeanPool
    {
    }
}
