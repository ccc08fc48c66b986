namespace Quarovan.Standard.Logging
{
    using Quarovan.Standard.Application;

    /// <summary>
    /// Collects log messages from the calculation parts.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Writes the message to the log under the name of its subject.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Add(LogMessage message)
        {
            // EngineIndicateFatal is the only message type, and it is logged at fatal level.
            LogHelper.Create(message.Subject.ToString()).LogFatal(message.Message, null);
        }
    }
}
