// Stand-in for the host program's side of a custom action: the properties, variables, log,
// events and command line that the host hands the action. One object serves all of them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Interop.FB30CustomActionInterfaces;

namespace ActionHost
{
    class Context : IFBCustomActionExecuteContext, IFBCustomActionValidateContext, IFBCustomActionProperties,
        IFBCustomActionEvents, IFBCommandLineBuilder
    {
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public readonly StringBuilder CommandLine = new StringBuilder();
        readonly Dictionary<string, Event> Events = new Dictionary<string, Event>();

        public IFBCustomActionProperties Properties
        {
            get { return this; }
        }

        /// <summary>
        /// A property that wasn't given is empty.
        /// </summary>
        public string get_PropertyAsString(string Name)
        {
            string Value;
            return Values.TryGetValue(Name, out Value) ? Value : "";
        }

        public bool get_PropertyAsBoolean(string Name)
        {
            return string.Equals(get_PropertyAsString(Name), "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Replaces each %NAME% with the environment variable NAME, the only source of variables
        /// here; false when one isn't set.
        /// </summary>
        public bool TryExpandExpression(string PropertyName, string Expression, bool ReportErrors, out string Result)
        {
            bool Expanded = true;
            Result = Regex.Replace(Expression, "%([^%]+)%", Variable =>
            {
                string Value = Environment.GetEnvironmentVariable(Variable.Groups[1].Value);
                if (Value != null)
                    return Value;
                if (ReportErrors)
                    SendLogMessage(PropertyName + ": unknown variable " + Variable.Groups[1].Value);
                Expanded = false;
                return Variable.Value;
            });
            return Expanded;
        }

        public void SendLogMessage(string Message)
        {
            Console.WriteLine(Message);
        }

        public void SendValidationErrorMessage(string PropertyName, string Message)
        {
            Console.WriteLine(PropertyName + ": " + Message);
        }

        public IFBCustomActionEvents ActionEvents()
        {
            return this;
        }

        public IFBCustomActionEvent get_ActionEventsByName(string Name)
        {
            if (!Events.ContainsKey(Name))
                Events[Name] = new Event();
            return Events[Name];
        }

        /// <summary>
        /// The host's event scripts aren't rebuilt: the event is printed with its parameters.
        /// </summary>
        public void ExecuteEvent(string EventName)
        {
            Event Event = (Event)get_ActionEventsByName(EventName);
            Console.WriteLine("Event " + EventName + ": " + string.Join(", ", Event.Select(Parameter => Parameter.Key + "=" + Parameter.Value)));
        }

        public void AddArgument(string Switch, string Value, ArgQuoteType QuoteType)
        {
            CommandLine.Append(CommandLine.Length > 0 ? " " : "").Append(Switch).Append(" \"").Append(Value).Append('"');
        }
    }

    /// <summary>
    /// An event of the action's, with the parameter values set on it.
    /// </summary>
    class Event : Dictionary<string, string>, IFBCustomActionEvent
    {
        public void set_ParameterValues(string Name, string Value)
        {
            this[Name] = Value;
        }
    }
}
