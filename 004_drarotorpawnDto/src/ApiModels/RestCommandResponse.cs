using System;
using System.Collections.Generic;

namespace drarotor.pawn.Dto.ApiModels
{
    /// <summary>
    /// Provides a common implementation of a REST command's response with functionality that can be used generically.
    /// </summary>
    public abstract class BaseRestCommandResponse
    {
        /// <summary>
        /// Errors with no field go under this key. IsSuccess only checks the error count, so one
        /// summary error is enough to make the response fail.
        /// </summary>
        private const string _summaryKey = "summary";

        /// <summary>
        /// Whether 0 errors exist and the command should be considered successful.
        /// </summary>
        public bool IsSuccess => Errors.Count == 0;

        /// <summary>
        /// All existing errors with a key representing where the error occurred so that clients
        /// of this API can appropriately display the error information back to the user.
        /// </summary>
        /// <remarks>Use <see cref="_summaryKey"/> for errors not tied to a specific field.</remarks>
        public Dictionary<string, List<string>> Errors { get; } = new(StringComparer.OrdinalIgnoreCase);


        /// <summary>
        /// Messages accumulate per key. A second call with the same key appends and never replaces.
        /// </summary>
        public void AddError(string key, string message)
        {
            _addError(key, message);
        }

        /// <summary>
        /// Only null, or a string that is empty or whitespace, adds the error. Any other non-null
        /// value passes, including zero or an empty collection.
        /// </summary>
        public void AddErrorIfValueIsNullOrWhiteSpace(object value, string key, string message)
        {
            if (value is string str)
            {
                if (string.IsNullOrWhiteSpace(str))
                {
                    _addError(key, message);
                }
            }
            else if (value is null)
            {
                _addError(key, message);
            }
        }

        public void AddSummaryError(string message)
        {
            _addError(_summaryKey, message);
        }

        /// <summary>
        /// Keys match ignoring case, so "Name" and "name" share one list. Duplicate messages are
        /// kept as separate entries.
        /// </summary>
        private void _addError(string key, string message)
        {
            if (Errors.ContainsKey(key))
            {
                Errors[key].Add(message);
            }
            else
            {
                Errors.Add(key, new List<string>() { message });
            }
        }
    }

    /// <inheritdoc cref="BaseRestCommandResponse"/>
    public class RestCommandResponse : BaseRestCommandResponse
    {
        /// <summary>
        /// Convenience method that contains a reusable instance of <see cref="RestCommandResponse"/> with 0 errors.
        /// </summary>
        public static RestCommandResponse Success { get; } = new();
    }

    /// <inheritdoc cref="BaseRestCommandResponse"/>
    public class RestCommandResponse<T> : BaseRestCommandResponse
    {
        /// <summary>
        /// Leaves Data at its default, with no errors.
        /// </summary>
        public RestCommandResponse() { }

        public RestCommandResponse(T data)
        {
            Data = data;
        }

        /// <summary>
        /// The data object that was requested when this response was created.
        /// </summary>
        public T Data { get; set; }
    }
}
