namespace Quarovan.Standard.Logging
{
    /// <summary>
    /// The kind of a log message.
    /// </summary>
    public enum LogMessageType
    {
        /// <summary>
        /// The engine failed; logged at fatal level.
        /// </summary>
        EngineIndicateFatal
    }

    /// <summary>
    /// A message for the <see cref="LogManager"/>.
    /// </summary>
    public class LogMessage
    {
        public LogMessage(LogMessageType messageType, object subject, string message)
        {
            this.MessageType = messageType;
            this.Subject = subject;
            this.Message = message;
        }

        public LogMessageType MessageType { get; private set; }

        /// <summary>
        /// Gets what the message is about, for example the type that raised it.
        /// </summary>
        public object Subject { get; private set; }

        public string Message { get; private set; }
    }
}
