// Stand-in for the help-text part of the old command-line parser library; only the members that
// CommandOptions uses.
namespace CommandLine.Text
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// The program's name and version, the first line of the help.
    /// </summary>
    public class HeadingInfo
    {
        private readonly string text;

        public HeadingInfo(string programName, string version)
        {
            this.text = programName + " " + version;
        }

        public override string ToString()
        {
            return this.text;
        }
    }

    /// <summary>
    /// The copyright line of the help.
    /// </summary>
    public class CopyrightInfo
    {
        private readonly string text;

        public CopyrightInfo(string author, int year)
        {
            this.text = "Copyright (C) " + year + " " + author;
        }

        public override string ToString()
        {
            return this.text;
        }
    }

    /// <summary>
    /// Builds the usage text: heading, copyright, pre-options lines, then each option.
    /// </summary>
    public class HelpText
    {
        private readonly List<string> preOptionsLines = new List<string>();
        private readonly StringBuilder optionsText = new StringBuilder();

        public HeadingInfo Heading { get; set; }

        public CopyrightInfo Copyright { get; set; }

        public bool AdditionalNewLineAfterOption { get; set; }

        public bool AddDashesToOption { get; set; }

        public static implicit operator string(HelpText helpText)
        {
            return helpText.ToString();
        }

        public void AddPreOptionsLine(string line)
        {
            this.preOptionsLines.Add(line);
        }

        /// <summary>
        /// Adds a line for each option of the options object, the names in one column.
        /// </summary>
        public void AddOptions(object options)
        {
            var dash = this.AddDashesToOption ? "-" : string.Empty;
            var optionList = OptionAttribute.Of(options).ToList();
            var width = optionList.Max(o => o.Value.Names(dash).Length) + 4;
            foreach (var option in optionList)
            {
                this.optionsText.AppendLine("  " + option.Value.Names(dash).PadRight(width) + option.Value.HelpText);
                if (this.AdditionalNewLineAfterOption)
                {
                    this.optionsText.AppendLine();
                }
            }
        }

        /// <summary>
        /// Renders the errors of the last parse, one line each, indented.
        /// </summary>
        public string RenderParsingErrorsText(CommandLineOptionsBase options, int indent)
        {
            return string.Join(Environment.NewLine, options.LastPostParsingState.Errors.Select(e => new string(' ', indent) + e));
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            text.AppendLine(this.Heading.ToString());
            text.AppendLine(this.Copyright.ToString());
            foreach (var line in this.preOptionsLines)
            {
                text.AppendLine(line);
            }

            text.AppendLine();
            return text.Append(this.optionsText).ToString();
        }
    }
}
