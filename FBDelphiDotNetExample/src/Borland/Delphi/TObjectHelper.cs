using System;
using System.Reflection;

namespace Borland.Delphi
{
    /// <summary>
    /// A class reference (metaclass). Each class has one singleton of its own metaclass, which
    /// names the class and, through FClassParent, the metaclass of its Delphi parent.
    /// </summary>
    public class ObjectClass
    {
        protected internal RuntimeTypeHandle FInstanceTypeHandle;
        protected internal ObjectClass FClassParent;
    }

    /// <summary>
    /// TObject's methods, for objects and class references of any .NET type.
    /// </summary>
    public static class TObjectHelper
    {
        public static void Free(object AObject)
        {
            (AObject as IDisposable)?.Dispose();
        }

        /// <summary>
        /// The metaclass singleton that the object's class declares, or null when it has none.
        /// </summary>
        public static ObjectClass ClassType(object AObject)
        {
            foreach (Type Nested in AObject.GetType().GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                foreach (FieldInfo Field in Nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (Field.FieldType == Nested && typeof(ObjectClass).IsAssignableFrom(Nested))
                        return (ObjectClass)Field.GetValue(null);
            return null;
        }

        public static string ClassName(ObjectClass Self)
        {
            return ClassInfo(Self).Name;
        }

        /// <summary>
        /// Delphi identifiers are case-insensitive, and so is this comparison.
        /// </summary>
        public static bool ClassNameIs(ObjectClass Self, string Name)
        {
            return string.Equals(ClassName(Self), Name, StringComparison.OrdinalIgnoreCase);
        }

        public static ObjectClass ClassParent(ObjectClass Self)
        {
            return Self.FClassParent;
        }

        public static Type ClassInfo(ObjectClass Self)
        {
            return Type.GetTypeFromHandle(Self.FInstanceTypeHandle);
        }

        /// <summary>
        /// True when AClass is Self or one of its parents, following FClassParent.
        /// </summary>
        public static bool InheritsFrom(ObjectClass Self, ObjectClass AClass)
        {
            for (ObjectClass Class = Self; Class != null; Class = Class.FClassParent)
                if (Class.FInstanceTypeHandle.Equals(AClass.FInstanceTypeHandle))
                    return true;
            return false;
        }

        /// <summary>
        /// The class's public method of that name, or null.
        /// </summary>
        public static MemberInfo MethodAddress(ObjectClass Self, string AName)
        {
            MemberInfo[] Methods = ClassInfo(Self).GetMember(AName, MemberTypes.Method,
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase);
            return Methods.Length > 0 ? Methods[0] : null;
        }

        /// <summary>
        /// The name of a method of the class, or an empty string for one the class doesn't have.
        /// </summary>
        public static string MethodName(ObjectClass Self, MemberInfo ACode)
        {
            return ACode != null && ACode.DeclaringType.IsAssignableFrom(ClassInfo(Self)) ? ACode.Name : "";
        }

        /// <summary>
        /// The object's field of that name, or null.
        /// </summary>
        public static object FieldAddress(object AObject, string AName)
        {
            return AObject.GetType().GetField(AName,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        /// <summary>
        /// No class here declares a message handler, so every message goes to TObject's default
        /// handler, which ignores it.
        /// </summary>
        public static void Dispatch(object AObject, ref object Message)
        {
        }
    }
}
