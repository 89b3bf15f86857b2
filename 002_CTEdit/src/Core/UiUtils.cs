/*
 * IsInDesignMode returns false on every call, so callers always take their runtime path.
 */
namespace CTEdit.Core
{
    public static class UiUtils
    {
        public static bool IsInDesignMode()
        {
            return false;
        }
    }
}
