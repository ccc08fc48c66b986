// Stand-in for the DAM calculation engine: the XML output that it writes.
namespace Quarovan.DamEngine.Io.XmlOutput
{
    using System.Collections.Generic;
    using Quarovan.DamEngine.Io.XmlInput;

    public class Output
    {
        public OutputResults Results = new OutputResults();
    }

    public class OutputResults
    {
        public List<Message> CalculationMessages = new List<Message>();

        /// <summary>
        /// One series of factors for each calculated location.
        /// </summary>
        public List<TimeSerie> TimeSeries = new List<TimeSerie>();
    }

    public enum MessageMessageType
    {
        MessageInformation,
        MessageWarning,
        MessageError
    }

    public class Message
    {
        public MessageMessageType MessageType;

        /// <summary>
        /// The text of the message.
        /// </summary>
        public string Message1;
    }
}
