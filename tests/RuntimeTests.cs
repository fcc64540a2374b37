/*
 * Tests the TObjectHelper class-reference functions on the action class and on the runtime
 * exception classes, the CreateInstance factories of the exception metaclasses, and the open and
 * close cycle of FileTextDevice on a Text record. The metaclass checks rely on ClassType finding a
 * nested metaclass through reflection, and on InheritsFrom walking the FClassParent chain.
 */
using System;
using System.IO;
using Borland.Delphi;
using FBDelphiDotNetExample;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Delphi runtime's class references, runtime errors and text-file device.
    /// </summary>
    public class RuntimeTests
    {
        [Fact]
        public void ClassReferencesDescribeTheirClass()
        {
            TFBSimpleDelphiDotNetAction Action = new TFBSimpleDelphiDotNetAction();
            TFBSimpleDelphiDotNetAction.ActionClass Class = TFBSimpleDelphiDotNetAction.ActionClass.Instance;
            // ClassType scans the nested types for a static field of the nested type's own type
            // and returns its value. Assert.Same therefore needs exactly the ActionClass.Instance
            // singleton.
            Assert.Same(Class, Action.ClassType());
            Assert.Equal("TFBSimpleDelphiDotNetAction", TFBSimpleDelphiDotNetAction.ClassName(Class));
            // The comparison uses OrdinalIgnoreCase, so the differently cased name matches.
            Assert.True(TFBSimpleDelphiDotNetAction.ClassNameIs(Class, "tfbSimpleDelphiDotNetAction"));
            Assert.False(TFBSimpleDelphiDotNetAction.ClassNameIs(Class, "TFBSimpleAction"));
            Assert.Equal(typeof(TFBSimpleDelphiDotNetAction), TFBSimpleDelphiDotNetAction.ClassInfo(Class));
            Assert.Null(TFBSimpleDelphiDotNetAction.ClassParent(Class));
            Assert.True(TFBSimpleDelphiDotNetAction.InheritsFrom(Class, Class));
            // InheritsFrom compares type handles along the FClassParent chain. The action's chain
            // holds only itself, because its parent is null, so FileTextDevice's handle never
            // matches.
            Assert.False(TFBSimpleDelphiDotNetAction.InheritsFrom(Class, FileTextDevice.FileTextDeviceClass.Instance));

            // MethodAddress passes BindingFlags.IgnoreCase, so "onvalidate" finds the member.
            // MethodName then returns its declared spelling.
            var Method = TFBSimpleDelphiDotNetAction.MethodAddress(Class, "onvalidate");
            Assert.Equal("OnValidate", TFBSimpleDelphiDotNetAction.MethodName(Class, Method));
            Assert.Null(TFBSimpleDelphiDotNetAction.MethodAddress(Class, "NoSuchMethod"));
            // FileTextDevice cannot be assigned to the method's declaring type, so MethodName
            // returns an empty string.
            Assert.Equal("", FileTextDevice.MethodName(FileTextDevice.FileTextDeviceClass.Instance, Method));
            Assert.Null(Action.FieldAddress("NoSuchField"));

            object Message = "message";
            // Dispatch does nothing, so this only checks that the call does not throw.
            Action.Dispatch(ref Message);
            Action.Free();
            StringWriter Disposable = new StringWriter();
            // Free calls Dispose on anything that implements IDisposable, and a disposed
            // StringWriter throws on Write.
            TObjectHelper.Free(Disposable);
            Assert.Throws<ObjectDisposedException>(() => Disposable.Write("x"));
        }

        [Fact]
        public void RuntimeErrorsAreMadeThroughTheirMetaclasses()
        {
            Exception Inner = new Exception("inner");
            Assert.IsType<EDiskFull>(EDiskFull.DiskFullClass.Instance.CreateInstance());
            var InvalidInput = Assert.IsType<EInvalidInput>(EInvalidInput.InvalidInputClass.Instance.CreateInstance("bad input"));
            Assert.Equal("bad input", InvalidInput.Message);
            var Delegator = Assert.IsType<EClassDelegatorError>(EClassDelegatorError.ClassDelegatorErrorClass.Instance.CreateInstance("no delegate", Inner));
            Assert.Equal("no delegate", Delegator.Message);
            Assert.Same(Inner, Delegator.InnerException);

            // EDiskFull and EInvalidInput both reach this object through FClassParent.
            // EClassDelegatorError does not.
            ObjectClass RuntimeError = ERuntimeError.RuntimeErrorClass.dc;
            Assert.Same(RuntimeError, TObjectHelper.ClassParent(EDiskFull.DiskFullClass.Instance));
            Assert.True(TObjectHelper.InheritsFrom(EDiskFull.DiskFullClass.Instance, RuntimeError));
            Assert.True(TObjectHelper.InheritsFrom(EInvalidInput.InvalidInputClass.Instance, RuntimeError));
            Assert.False(TObjectHelper.InheritsFrom(EClassDelegatorError.ClassDelegatorErrorClass.Instance, RuntimeError));
            // Sibling classes share a parent but do not inherit from each other.
            Assert.False(TObjectHelper.InheritsFrom(EDiskFull.DiskFullClass.Instance, EInvalidInput.InvalidInputClass.Instance));
            Assert.Same(EDiskFull.DiskFullClass.Instance, TObjectHelper.ClassType(new EDiskFull()));
        }

        [Fact]
        public void FileTextDeviceOpensAndClosesFiles()
        {
            // The test uses these mode values only through their names, comparing them with
            // File.Mode.
            const ushort Closed = 55216, Input = 55217, Output = 55218, Append = 55219;
            ITextDeviceFactory Device = (ITextDeviceFactory)FileTextDevice.FileTextDeviceClass.Instance.CreateInstance();
            Text File = new Text { Filename = Path.GetTempFileName(), Mode = Output };
            try
            {
                // Open and Close return 0 when they succeed.
                Assert.Equal(0, Device.Open(File, Output));
                File.Writer.WriteLine("one");
                File.Writer.Flush();
                Assert.Equal(0, Device.Close(File));
                // Close sets Mode back to Closed and releases the writer.
                Assert.Equal(Closed, File.Mode);
                Assert.Null(File.Writer);

                // A closed file isn't reopened until it is given a mode again.
                Device.Open(File, Append);
                Assert.Null(File.Writer);
                Assert.Equal(Closed, File.Mode);

                // Setting Mode to Append before Open is what allows the reopen; the write below
                // then goes after "one".
                File.Mode = Append;
                Device.Open(File, Append);
                File.Writer.WriteLine("two");
                File.Writer.Flush();
                Device.Close(File);

                File.Mode = Input;
                Device.Open(File, Input);
                Assert.Null(File.Writer);
                // Both lines are present, so Append kept the earlier content instead of
                // overwriting it.
                Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, File.Reader.ReadToEnd());
                Device.Close(File);
                Assert.Null(File.Reader);
            }
            finally
            {
                // The full name System.IO.File is needed because the local variable File hides the
                // File class here.
                System.IO.File.Delete(File.Filename);
            }
        }
    }
}
