' Stand-in for the interop assembly of the host program that loads custom actions, which can't be
' had here: its interfaces with only the members that the actions in this project call. The host
' itself is stood in for by stubs/ActionHost.
Imports System.Runtime.InteropServices

''' <summary>
''' Declares COM-imported interfaces for two kinds of action: one validates and runs itself through
''' a context that reads properties, expands expressions, logs and fires named events, while the
''' other validates, supplies an executable path, start folder and command-line arguments, and
''' receives output text and an integer result through its callbacks.
''' </summary>
Public Enum ArgQuoteType
    atDoubleQuote
End Enum

<ComImport, Guid("6E1B3F20-5C4D-4A8E-9B71-0D2C3E4F5A01"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
Public Interface IFBCustomActionProperties
    ReadOnly Property PropertyAsString(Name As String) As String
    ReadOnly Property PropertyAsBoolean(Name As String) As Boolean
End Interface

<ComImport, Guid("6E1B3F20-5C4D-4A8E-9B71-0D2C3E4F5A02"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
Public Interface IFBCustomActionEvent
    WriteOnly Property ParameterValues(Name As String) As String
End Interface

<ComImport, Guid("6E1B3F20-5C4D-4A8E-9B71-0D2C3E4F5A03"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
Public Interface IFBCustomActionEvents
    ReadOnly Property ActionEventsByName(Name As String) As IFBCustomActionEvent
End Interface

<ComImport, Guid("6E1B3F20-5C4D-4A8E-9B71-0D2C3E4F5A04"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
Public Interface IFBCustomActionValidateContext
    ReadOnly Property Properties As IFBCustomActionProperties
    Sub SendValidationErrorMessage(PropertyName As String, Message As String)
End Interface

<ComImport, Guid("6E1B3F20-5C4D-4A8E-9B71-0D2C3E4F5A05"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
Public Interface IFBCustomActionExecuteContext
    ReadOnly Property Properties As IFBCustomActionProperties
    Function TryExpandExpression(PropertyName As String, Expression As String, ReportErrors As Boolean, <Out> ByRef Result As String) As Boolean
    Sub SendLogMessage(Message As String)
    Function ActionEvents() As IFBCustomActionEvents
    Sub ExecuteEvent(EventName As String)
End Interface

<ComImport, Guid("6E1B3F20-5C4D-4A8E-9B71-0D2C3E4F5A06"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
Public Interface IFBCommandLineBuilder
    Sub AddArgument(Switch As String, Value As String, QuoteType As ArgQuoteType)
End Interface

<ComImport, Guid("6E1B3F20-5C4D-4A8E-9B71-0D2C3E4F5A07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
Public Interface IFBCustomAction
    Function OnValidate(Context As IFBCustomActionValidateContext) As Boolean
    Function OnExecute(Context As IFBCustomActionExecuteContext) As Boolean
    Function SupportsAbort() As Boolean
    Sub AbortAction(Context As IFBCustomActionExecuteContext)
End Interface

<ComImport, Guid("6E1B3F20-5C4D-4A8E-9B71-0D2C3E4F5A08"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
Public Interface IFBCustomExecuteAction
    Function OnValidate(Context As IFBCustomActionValidateContext) As Boolean
    Function GetCommandLine(Context As IFBCustomActionExecuteContext, CommandLine As IFBCommandLineBuilder) As Boolean
    Function BeforeExecute(Context As IFBCustomActionExecuteContext, CommandLine As IFBCommandLineBuilder, ByRef RedirectStdOut As Boolean, ByRef RedirectStdErr As Boolean, ByRef LiveCapture As Boolean, ByRef HideWindow As Boolean, ByRef WaitForCompletion As Boolean) As Boolean
    Function GetExecutablePath(Context As IFBCustomActionExecuteContext) As String
    Function GetStartDir(Context As IFBCustomActionExecuteContext) As String
    Sub OnStdOut(Context As IFBCustomActionExecuteContext, Data As String)
    Sub OnStdErr(Context As IFBCustomActionExecuteContext, Data As String)
    Function OnInterpretResult(Context As IFBCustomActionExecuteContext, iRes As Integer) As Boolean
    Function OnSuccess(Context As IFBCustomActionExecuteContext, iRes As Integer) As Boolean
    Function OnFailure(Context As IFBCustomActionExecuteContext, iRes As Integer) As Boolean
End Interface
