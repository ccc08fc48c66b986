// Stand-in for the old command-line parser library that CommandOptions and Program were written
// against; the served package has another API. It holds only the members that they use.
namespace CommandLine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Marks a property as an option, given as -short value or --long value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OptionAttribute : Attribute
    {
        public OptionAttribute(string shortName, string longName)
        {
            this.ShortName = shortName;
            this.LongName = longName;
        }

        public string ShortName { get; private set; }

        public string LongName { get; private set; }

        public string HelpText { get; set; }

        public bool Required { get; set; }

        public object DefaultValue { get; set; }

        /// <summary>
        /// Gets the option properties of an options object with their attributes.
        /// </summary>
        internal static IEnumerable<KeyValuePair<PropertyInfo, OptionAttribute>> Of(object options)
        {
            return options.GetType().GetProperties()
                .Select(p => new KeyValuePair<PropertyInfo, OptionAttribute>(p, p.GetCustomAttribute<OptionAttribute>()))
                .Where(o => o.Value != null);
        }

        internal string Names(string dash)
        {
            return dash + this.ShortName + ", " + dash + dash + this.LongName;
        }
    }

    /// <summary>
    /// Marks the method that renders the usage; --help asks for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class HelpOptionAttribute : Attribute
    {
    }

    /// <summary>
    /// What the last parse found wrong.
    /// </summary>
    public sealed class PostParsingState
    {
        private readonly List<string> errors = new List<string>();

        public List<string> Errors
        {
            get { return this.errors; }
        }
    }

    /// <summary>
    /// Base of an options class; keeps the state of the last parse.
    /// </summary>
    public abstract class CommandLineOptionsBase
    {
        private readonly PostParsingState lastPostParsingState = new PostParsingState();

        public PostParsingState LastPostParsingState
        {
            get { return this.lastPostParsingState; }
        }
    }

    /// <summary>
    /// Fills an options object from the command line.
    /// </summary>
    public class CommandLineParser
    {
        /// <summary>
        /// Sets the options given in args and the defaults of the others.
        /// </summary>
        /// <returns>False on --help, or when an option is unknown, has no value or is required and missing.</returns>
        public bool ParseArguments(string[] args, CommandLineOptionsBase options)
        {
            var errors = options.LastPostParsingState.Errors;
            errors.Clear();
            var optionList = OptionAttribute.Of(options).ToList();
            var given = new HashSet<PropertyInfo>();
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--help")
                {
                    return false;
                }

                var option = optionList.FirstOrDefault(o => args[i] == "-" + o.Value.ShortName || args[i] == "--" + o.Value.LongName);
                if (option.Key == null)
                {
                    errors.Add(args[i] + " is an unknown option.");
                }
                else if (i + 1 == args.Length)
                {
                    errors.Add(option.Value.Names("-") + " needs a value.");
                }
                else
                {
                    option.Key.SetValue(options, args[++i]);
                    given.Add(option.Key);
                }
            }

            foreach (var option in optionList.Where(o => !given.Contains(o.Key)))
            {
                if (option.Value.Required)
                {
                    errors.Add(option.Value.Names("-") + " is required and missing.");
                }
                else if (option.Value.DefaultValue != null)
                {
                    option.Key.SetValue(options, option.Value.DefaultValue);
                }
            }

            return errors.Count == 0;
        }
    }
}
