/*
 * Supplies runtime pieces for Delphi-style code on .NET: a text-file record, a small family of
 * exception types, and a device that opens and closes text files as streams. Each exception type
 * and the device carries a nested metaclass. The metaclass's static constructor builds one shared
 * instance and then forces the outer type's static constructor, which in turn forces the unit
 * type's. First use of any of them therefore initializes the unit. Virtual CreateInstance
 * overloads let a metaclass reference build the matching object, and FileTextDevice.Open and Close
 * read and rewrite a Text's Mode, Reader and Writer.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using static Borland.Delphi.Units.System;
namespace Borland.Delphi
{
    /// <summary>
    /// A Delphi text file: its name, its mode and the reader or writer it is open with.
    /// </summary>
    public class Text
    {
        /// <summary>
        /// Open acts only while this holds 55217, 55218 or 55219 and then replaces it with the
        /// requested mode; Close sets it to 55216.
        /// </summary>
        public ushort Mode;
        public string Filename;
        /// <summary>
        /// After Open picks a branch, at most one of Reader and Writer is non-null, because each
        /// branch clears the other field.
        /// </summary>
        public TextReader Reader;
        public TextWriter Writer;
    }
    /// <summary>
    /// The parent of the runtime errors; its metaclass is the FClassParent of theirs.
    /// </summary>
    [TUnitName("Borland.Delphi.System")]
    public class ERuntimeError : Exception
    {
        static ERuntimeError()
        {
            // Forces the unit type's static constructor to run before this exception type is first
            // used; RunClassConstructor does nothing if that initializer has already run.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
        }
        public ERuntimeError()
        {
        }
        public ERuntimeError(string message) : base(message)
        {
        }
        public ERuntimeError(string message, Exception innerException) : base(message, innerException)
        {
        }
        [CLSCompliant(false)]
        [ComVisible(false)]
        public class RuntimeErrorClass : ObjectClass
        {
            /// <summary>
            /// The subclass metaclasses use this shared instance as their FClassParent.
            /// </summary>
            public static ERuntimeError.RuntimeErrorClass dc;
            public RuntimeErrorClass()
            {
                FInstanceTypeHandle = typeof(ERuntimeError).TypeHandle;
            }
            static RuntimeErrorClass()
            {
                // The instance is stored before the outer type's initializer is forced, so dc is
                // already set if that initializer chain reads it.
                dc = new ERuntimeError.RuntimeErrorClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ERuntimeError).TypeHandle);
            }
            /// <summary>
            /// This base version always returns a plain ERuntimeError; the subclass metaclasses
            /// override it to return their own type.
            /// </summary>
            public virtual object CreateInstance()
            {
                return new ERuntimeError();
            }
            public virtual object CreateInstance(string message)
            {
                return new ERuntimeError(message);
            }
            public virtual object CreateInstance(string message, Exception innerException)
            {
                return new ERuntimeError(message, innerException);
            }
        }
    }
    [TUnitName("Borland.Delphi.System")]
    public class EDiskFull : ERuntimeError
    {
        static EDiskFull()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
        }
        public EDiskFull()
        {
        }
        public EDiskFull(string message) : base(message)
        {
        }
        public EDiskFull(string message, Exception innerException) : base(message, innerException)
        {
        }
        [CLSCompliant(false)]
        [ComVisible(false)]
        public class DiskFullClass : RuntimeErrorClass
        {
            public static EDiskFull.DiskFullClass Instance;
            public DiskFullClass()
            {
                FInstanceTypeHandle = typeof(EDiskFull).TypeHandle;
                // Reading RuntimeErrorClass.dc runs that metaclass's static constructor first if
                // it has not yet run.
                FClassParent = RuntimeErrorClass.dc;
            }
            static DiskFullClass()
            {
                // As in RuntimeErrorClass, Instance is assigned before EDiskFull's own static
                // constructor is forced.
                Instance = new EDiskFull.DiskFullClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EDiskFull).TypeHandle);
            }
            /// <summary>
            /// Through these overrides a DiskFullClass, even when held as a RuntimeErrorClass,
            /// produces EDiskFull objects.
            /// </summary>
            public override object CreateInstance()
            {
                return new EDiskFull();
            }
            public override object CreateInstance(string message)
            {
                return new EDiskFull(message);
            }
            public override object CreateInstance(string message, Exception innerException)
            {
                return new EDiskFull(message, innerException);
            }
        }
    }
    [TUnitName("Borland.Delphi.System")]
    public class EInvalidInput : ERuntimeError
    {
        static EInvalidInput()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
        }
        public EInvalidInput()
        {
        }
        public EInvalidInput(string message) : base(message)
        {
        }
        public EInvalidInput(string message, Exception innerException) : base(message, innerException)
        {
        }
        [CLSCompliant(false)]
        [ComVisible(false)]
        public class InvalidInputClass : RuntimeErrorClass
        {
            public static EInvalidInput.InvalidInputClass Instance;
            public InvalidInputClass()
            {
                FInstanceTypeHandle = typeof(EInvalidInput).TypeHandle;
                // Both runtime error subclasses link to the same single RuntimeErrorClass.dc as
                // their parent.
                FClassParent = RuntimeErrorClass.dc;
            }
            static InvalidInputClass()
            {
                Instance = new EInvalidInput.InvalidInputClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EInvalidInput).TypeHandle);
            }
            public override object CreateInstance()
            {
                return new EInvalidInput();
            }
            public override object CreateInstance(string message)
            {
                return new EInvalidInput(message);
            }
            public override object CreateInstance(string message, Exception innerException)
            {
                return new EInvalidInput(message, innerException);
            }
        }
    }
    /// <summary>
    /// Derives from Exception directly rather than from ERuntimeError, so a handler for
    /// ERuntimeError does not catch it, and its metaclass derives from ObjectClass instead of
    /// RuntimeErrorClass.
    /// </summary>
    [TUnitName("Borland.Delphi.System")]
    public class EClassDelegatorError : Exception
    {
        static EClassDelegatorError()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
        }
        public EClassDelegatorError()
        {
        }
        public EClassDelegatorError(string message) : base(message)
        {
        }
        public EClassDelegatorError(string message, Exception innerException) : base(message, innerException)
        {
        }
        [CLSCompliant(false)]
        [ComVisible(false)]
        public class ClassDelegatorErrorClass : ObjectClass
        {
            public static EClassDelegatorError.ClassDelegatorErrorClass Instance;
            public ClassDelegatorErrorClass()
            {
                // Unlike the runtime error subclasses, this constructor assigns no FClassParent.
                FInstanceTypeHandle = typeof(EClassDelegatorError).TypeHandle;
            }
            static ClassDelegatorErrorClass()
            {
                Instance = new EClassDelegatorError.ClassDelegatorErrorClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EClassDelegatorError).TypeHandle);
            }
            public virtual object CreateInstance()
            {
                return new EClassDelegatorError();
            }
            public virtual object CreateInstance(string message)
            {
                return new EClassDelegatorError(message);
            }
            public virtual object CreateInstance(string message, Exception innerException)
            {
                return new EClassDelegatorError(message, innerException);
            }
        }
    }
    /// <summary>
    /// Creates and releases the streams behind a Text record. The ObjectClass-style members further
    /// down forward to TObjectHelper.
    /// </summary>
    class FileTextDevice : ITextDeviceFactory
    {
        public int Open(Text t, ushort Mode)
        {
            int Result = 0;
            // Unless t.Mode already holds one of these three values, nothing changes and 0 is
            // returned. Close stores 55216, which is not among them.
            if ((t.Mode == 55217) || (t.Mode == 55218) || (t.Mode == 55219))
            {
                if (Mode == 55217)
                {
                    // Reads with the unit's AnsiEncoding; the true argument lets a byte order mark
                    // at the start of the file override that encoding.
                    t.Reader = new StreamReader(t.Filename, Borland.Delphi.Units.System.AnsiEncoding,true);
                    t.Writer = null;
                }
                else if ((Mode & 55218) == 55218)
                {
                    // The mask test passes for both 55218 and 55219, since 55219 is 55218 with its
                    // lowest bit set (55219 & 55218 = 55218). The append flag is true only for
                    // 55219, so 55218 creates or overwrites the file and 55219 appends to it.
                    t.Writer = new StreamWriter(t.Filename, Mode == 55219);
                    t.Reader = null;
                }
                // Result never changes from 0 in this method, so once the entry check passes the
                // requested mode is always stored, even for a Mode that opened neither stream.
                if (Result == 0)
                {
                    t.Mode = Mode;
                }
            }
            return Result;
        }
        public int Close(Text t)
        {
            // The casts assume the StreamReader and StreamWriter that Open creates; any other
            // TextReader or TextWriter here would throw InvalidCastException. The underlying
            // stream is closed, then both fields are cleared.
            if (t.Reader != null)
                ((StreamReader)t.Reader).BaseStream.Close();
            if (t.Writer != null)
                ((StreamWriter)t.Writer).BaseStream.Close();
            t.Reader = null;
            t.Writer = null;
            // Leaves the Text in mode 55216, which the entry check in Open does not accept.
            t.Mode = 55216;
            return 0;
        }
        public FileTextDevice()
        {
        }
        /// <summary>
        /// Each of these members forwards to TObjectHelper, passing either the instance or the
        /// metaclass as Self.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        [return: TAliasType(typeof(ObjectClass))]
        public ObjectClass ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        [TMethod(4u)]
        public static string ClassName(FileTextDeviceClass Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        [TMethod(4u)]
        public static bool ClassNameIs(FileTextDeviceClass Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        [TMethod(4u)]
        [return: TAliasType(typeof(ObjectClass))]
        public static ObjectClass ClassParent(FileTextDeviceClass Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        [TMethod(4u)]
        public static Type ClassInfo(FileTextDeviceClass Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        [TMethod(4u)]
        public static bool InheritsFrom(FileTextDeviceClass Self, ObjectClass AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        [TMethod(4u)]
        public static MemberInfo MethodAddress(FileTextDeviceClass Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        [TMethod(4u)]
        public static string MethodName(FileTextDeviceClass Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        static FileTextDevice()
        {
            // The same static chain as the exception types: the unit's initializer runs before
            // FileTextDevice is first used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
        }
        [ComVisible(false)]
        [CLSCompliant(false)]
        protected internal class FileTextDeviceClass : ObjectClass
        {
            public static FileTextDeviceClass Instance;
            public FileTextDeviceClass()
            {
                FInstanceTypeHandle = typeof(FileTextDevice).TypeHandle;
            }
            static FileTextDeviceClass()
            {
                Instance = new FileTextDeviceClass();
                // Instance is set before FileTextDevice's static constructor is forced, so it is
                // available during that initialization.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(FileTextDevice).TypeHandle);
            }
            public virtual object CreateInstance()
            {
                return new FileTextDevice();
            }
        }
    }
}
