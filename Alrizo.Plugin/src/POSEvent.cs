/*
 * Base for events passed to plugins: each starts with no error, an empty message and an Ok result,
 * and SetError later flags a failure with a formatted message.
 */
using Alrizo.Core.Interfaces;
using System;

namespace Alrizo.Plugin
{
    public abstract class POSEvent : IPOSEvent
    {
        public abstract string Name { get; }

        public abstract int Type { get; }

        public string ErrorMessage { get; private set; }

        public bool HasError { get; private set; }

        public int Result { get; set; }

        public POSEvent()
        {
            ErrorMessage = "";
            HasError = false;
            Result = POSEventResult.Ok;
        }

        /// <summary>
        /// Formats with string.Format, so placeholders in format must match args.
        /// </summary>
        public void SetError(string format, params object[] args)
        {
            HasError = true;
            ErrorMessage = string.Format(format, args);
        }
    }
}
