/*
 * Its type initializer runs another class's setup first, then its own Initialize.
 */
namespace FBDelphiDotNetExample.Units
{
    public sealed class FBDelphiDotNetExample
    {
        static FBDelphiDotNetExample()
        {
            // Runs that class's static constructor, at most once, before Initialize.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
            Initialize();
        }

        public static void Initialize()
        {
        }
    }
}
