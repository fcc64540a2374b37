/*
 * Declares shared types for code built on these Delphi units: a mutable struct of index, length,
 * digit and double fields, boolean enums sized as sbyte and short whose true value is -1,
 * interfaces for free notification, method lookup and text devices, package and line-break enums,
 * callback delegates, and attribute classes that keep their constructor arguments in readonly
 * fields.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Borland.Delphi
{
    /// <summary>
    /// Auto layout lets the runtime order these fields freely, so the struct cannot be marshaled to
    /// unmanaged code.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    internal struct ConversionState
    {
        public int Index;
        public int Len;
        public int Shift;
        public double LDouble;
        public string Source;
        public int Digit;
        public double LResult;
    }

    [TInt32Subrange(int.MinValue, int.MaxValue, typeof(ByteBool))]
    [TSubrange]
    public enum ByteBool : sbyte
    {
        MinValue = 0,
        /// <summary>
        /// -1 in an sbyte has every bit set (0xFF), so true is all ones and false is zero.
        /// </summary>
        MaxValue = -1
    }

    public interface IFreeNotify
    {
        void BeforeFree();
    }

    public interface IProxySystemSupport
    {
        /// <summary>
        /// Reports success by the return value and hands the found member back through ACode.
        /// </summary>
        bool GetMethodAddress([TAliasType(typeof(ObjectClass))] ObjectClass AClass, [In] string AName, out MemberInfo ACode);
    }

    public interface ITextDeviceFactory
    {
        int Open(Text t, ushort Mode);
        int Close(Text t);
    }

    public enum TPackageFlag : byte
    {
        pf_NeverBuild = 0,
        pf_DesignOnly = 1,
        pf_RunOnly = 2,
        pfDuplicateEnable = 3
    }

    [Serializable]
    [TSetElementType(typeof(TPackageFlag))]
    [Flags]
    public enum TPackageFlags : byte
    {
        /// <summary>
        /// Each value is 1 shifted left by the matching TPackageFlag ordinal, e.g. pf_RunOnly 2
        /// gives 1 &lt;&lt; 2 = 4, so members combine as a bit set.
        /// </summary>
        pf_NeverBuild = 1,
        pf_DesignOnly = 2,
        pf_RunOnly = 4,
        pfDuplicateEnable = 8
    }

    public enum TTextLineBreakStyle : byte
    {
        tlbsLF = 0,
        tlbsCRLF = 1
    }

    public delegate void TVCLFreeNotify(object AInstance);
    public delegate string TVCLGetClassName(Type AType, string ASuggestedName);
    public delegate void TVCLInitLocaleOverride();

    [TSubrange]
    [TInt32Subrange(int.MinValue, int.MaxValue, typeof(WordBool))]
    public enum WordBool : short
    {
        MinValue = 0,
        /// <summary>
        /// As in ByteBool, -1 sets all 16 bits (0xFFFF).
        /// </summary>
        MaxValue = -1
    }

    public delegate void _FinalizeHandler();

    /// <summary>
    /// The attributes that the Delphi compiler puts on what it emits, each keeping its argument.
    /// </summary>
    public class TUnitName : Attribute
    {
        public readonly string UnitName;
        public TUnitName(string AUnitName) { UnitName = AUnitName; }
    }

    public class TAliasType : Attribute
    {
        public readonly Type AliasType;
        public TAliasType(Type AAliasType) { AliasType = AAliasType; }
    }

    public class TMethod : Attribute
    {
        public readonly uint Kind;
        public TMethod(uint AKind) { Kind = AKind; }
    }

    public class TSubrange : Attribute
    {
    }

    public class TInt32Subrange : Attribute
    {
        /// <summary>
        /// BaseType names the type the range belongs to, as ByteBool and WordBool pass themselves.
        /// </summary>
        public readonly int MinValue, MaxValue;
        public readonly Type BaseType;
        public TInt32Subrange(int AMinValue, int AMaxValue, Type ABaseType) { MinValue = AMinValue; MaxValue = AMaxValue; BaseType = ABaseType; }
    }

    public class TSetElementType : Attribute
    {
        public readonly Type ElementType;
        public TSetElementType(Type AElementType) { ElementType = AElementType; }
    }
}
