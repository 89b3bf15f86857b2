/*
 * Collects generation results, each an error or a non-error entry with its source, item and
 * message. The list can report whether any real error is present and can join all messages into
 * one text.
 */
using System;
using System.Collections.Generic;

namespace CTEdit.Core
{
    public class GenerationError
    {
        public GenerationError(string sourceName, string item, bool isError, string message)
        {
            SourceName = sourceName;
            Item = item;
            IsError = isError;
            Message = message;
        }
        /// <summary>
        /// gets the source name
        /// </summary>
        public string SourceName { get; set; }

        /// <summary>
        /// gets the item
        /// </summary>
        public string Item { get; set; }

        /// <summary>
        /// gets the isError flag
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// gets the message
        /// </summary>
        public string Message { get; set; }

    }
    public class GenerationErrorHandler : List<GenerationError>
    {
        /// <summary>
        /// True as soon as one entry has IsError set; an empty list, or one whose entries all have
        /// it cleared, gives false.
        /// </summary>
        public bool IsError
        {
            get
            {
                foreach (GenerationError e in this)
                {
                    if( e.IsError ) return true;
                }
                return false;
            }
        }

        public string FormatErrors(bool withItem)
        {
            string retVal = "";

            foreach (GenerationError error in this)
            {
                // A newline is added only once retVal already holds text. For example, items A and
                // B with messages x and y and withItem true give "A: x\nB: y".
                retVal+= "".Equals(retVal)?"":"\n";
                if( withItem)
                {
                    retVal += error.Item + ": ";
                }
                retVal += error.Message;
            }
            return retVal;
        }
    }
}
