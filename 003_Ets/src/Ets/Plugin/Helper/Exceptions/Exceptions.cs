/*
 * Defines exceptions that carry two things besides the technical message and inner exception
 * passed in: a fixed text for the user and a help identifier. Each concrete class returns a static
 * text from ExceptionMessages for UserMessage, whatever message the thrower supplied. Four of them
 * return HelpId.NULL, whose value is null, and SampleException alone returns a named help id. A
 * catch of the base type can therefore read both values without knowing the concrete class.
 */
using Ets.Plugin.Helper.Core;
using System;

namespace Ets.Plugin.Helper.Exceptions
{
    public abstract class ExceptionWithHelpIdBase : System.Exception
    {
        protected ExceptionWithHelpIdBase(string message)
            : base(message)
        {}

        protected ExceptionWithHelpIdBase(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Kept apart from Exception.Message, which holds the caller's technical message, so the
        /// two can differ for the same failure.
        /// </summary>
        public abstract string UserMessage
        {
            get;
        }

        /// <summary>
        /// Subclasses return a shared static instance, so callers can compare it with == against
        /// the predefined HelpId fields.
        /// </summary>
        public abstract HelpId HelpId
        {
            get;
        }
    }

    public class UnableToLoadProjectFileException : ExceptionWithHelpIdBase
    {
        public UnableToLoadProjectFileException(string message, System.Exception inner)
            : base(message, inner)
        {
        }

        public override string UserMessage
        {
            get
            {
                return ExceptionMessages.UnableToLoadProjectFile;
            }
        }

        public override HelpId HelpId
        {
            get
            {
                // HelpId.NULL wraps a null value, so GetHelpTopicName on it yields just ".htm"
                // rather than a named topic.
                return Exceptions.HelpId.NULL;
            }

        }
    }

    public class UnableToSaveProjectFileException : ExceptionWithHelpIdBase
    {
        public UnableToSaveProjectFileException(string message, System.Exception inner)
            : base(message, inner)
        {
        }

        public override string UserMessage
        {
            get
            {
                return ExceptionMessages.UnableToSaveProjectFile;
            }
        }

        public override HelpId HelpId
        {
            get
            {
                return Exceptions.HelpId.NULL;
            }

        }
    }

    public class ProjectLoadVersionConflictException : ExceptionWithHelpIdBase
    {
        public ProjectLoadVersionConflictException(string message, System.Exception inner)
            : base(message, inner)
        {
        }

        public override string UserMessage
        {
            get
            {
                // The user text is the same for every throw of this type; the constructor's
                // message only reaches Exception.Message.
                return ExceptionMessages.ProjectLoadVersionConflict;
            }
        }

        public override HelpId HelpId
        {
            get
            {
                return Exceptions.HelpId.NULL;
            }

        }
    }

    public class SynchronizeDynamicLayersForOutputException : ExceptionWithHelpIdBase
    {
        public SynchronizeDynamicLayersForOutputException(string message, System.Exception inner)
            : base(message, inner)
        {
        }

        public override string UserMessage
        {
            get
            {
                // This type has no help topic of its own either; only its user text tells it apart
                // from the other subclasses.
                return ExceptionMessages.SynchronizeDynamicLayersForOutput;
            }
        }

        public override HelpId HelpId
        {
            get
            {
                return Exceptions.HelpId.NULL;
            }
        }
    }

    public class SampleException : ExceptionWithHelpIdBase
    {
        public SampleException(string message, System.Exception inner)
            : base(message, inner)
        {
        }

        public override string UserMessage
        {
            get
            {
                return ExceptionMessages.SampleMessage;
            }
        }

        public override HelpId HelpId
        {
            get
            {
                // The only subclass bound to a named id, whose topic name works out to
                // "SampleErrorMessage.htm".
                return Exceptions.HelpId.SampleErrorMessage;
            }
        }
    }
}
