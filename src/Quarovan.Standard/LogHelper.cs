namespace Quarovan.Standard.Application
{
    using System;
    using log4net;

    /// <summary>
    /// Writes messages to a log4net logger and remembers whether an exception was logged.
    /// </summary>
    public class LogHelper
    {
        private readonly ILog log;

        private LogHelper(string name)
        {
            this.log = LogManager.GetLogger(typeof(LogHelper).Assembly, name);
        }

        /// <summary>
        /// Gets a value indicating whether a message was logged with an exception.
        /// </summary>
        public bool HasLoggedExceptions { get; private set; }

        /// <summary>
        /// Creates a helper that logs under the full name of <typeparamref name="T"/>.
        /// </summary>
        public static LogHelper Create<T>()
        {
            return new LogHelper(typeof(T).FullName);
        }

        /// <summary>
        /// Creates a helper that logs under the given name.
        /// </summary>
        public static LogHelper Create(string name)
        {
            return new LogHelper(name);
        }

        public void LogInfo(string message, Exception exception)
        {
            this.log.Info(this.Compose(message, exception));
        }

        public void LogWarning(string message, Exception exception)
        {
            this.log.Warn(this.Compose(message, exception));
        }

        public void LogError(string message, Exception exception)
        {
            this.log.Error(this.Compose(message, exception));
        }

        public void LogFatal(string message, Exception exception)
        {
            this.log.Fatal(this.Compose(message, exception));
        }

        /// <summary>
        /// Adds the exception's message where it differs from the message, and notes that an
        /// exception was logged.
        /// </summary>
        private string Compose(string message, Exception exception)
        {
            if (exception == null)
            {
                return message;
            }

            this.HasLoggedExceptions = true;
            return exception.Message == message ? message : message + ": " + exception.Message;
        }
    }
}
