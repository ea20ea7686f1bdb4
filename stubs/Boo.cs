// Stand-in for Boo's runtime (Boo.Lang.Runtime.RuntimeServices), which NuGet does not serve: only
// the truth test that the game's scripts call.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>Null is false, a bool is itself, a number is true when not zero, any other object is true.</summary>
        public static bool ToBool(object o)
        {
            if (o == null) return false;
            if (o is bool) return (bool)o;
            if (o is System.IConvertible && !(o is string)) return System.Convert.ToDouble(o) != 0;
            return true;
        }
    }
}
