/*
 * Builds a one-line text from an exception chain and attaches caller diagnostic records to an
 * exception's Data dictionary. GetSingleMessage recurses: an extra first message becomes an outer
 * exception, an AggregateException contributes only the messages of its inner exceptions, and any
 * other exception contributes its own message followed by its inner exception's text in brackets.
 * The AddDiagnosticData overloads all end in the string-typed overload, which stores the record
 * under one Data key and turns repeated records into a list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;


namespace Drarotor.Pawn.Common
{
	public static class ExceptionUtils
	{
		public static string GetSingleMessage(this Exception exception, string firstMessage = null, string innerMessageOpening = "(", string innerMessageClosing = ")")
		{
			var result = new StringBuilder();

			firstMessage = firstMessage.ToNullIfWhiteSpace(true)?.TrimEnd('.');
			if (firstMessage != null) // добавить дополнительную ошибку
			{
				// Wrapping the original exception makes the first message the outer text and
				// pushes the original text into brackets; the recursive call passes null so the
				// wrap happens only once.
				exception = new InvalidOperationException(firstMessage, exception);
				return GetSingleMessage(exception, null, innerMessageOpening, innerMessageClosing);
			}
			// The aggregate's own Message is skipped, and each inner text is appended after a
			// space, so several inner errors read as one run of sentences.
			if (exception is AggregateException aggregateEx && aggregateEx.InnerExceptions != null && aggregateEx.InnerExceptions.Count > 0) // записать внутренние ошибки без текущей
			{
				foreach (var innerEx in aggregateEx.InnerExceptions)
				{
					var innerInnerMsg = GetSingleMessage(innerEx, null, innerMessageOpening, innerMessageClosing);
					if (innerInnerMsg != null) result.Append(' ').Append(innerInnerMsg);
				}
			}
			else // записать сообщение текущей исключения
			{
				// Trailing periods are trimmed and then exactly one is added back. For non-blank
				// messages, "Save failed." with inner "Disk full" becomes "Save failed. (Disk
				// full.)".
				var exceptionMsg = exception.Message.ToNullIfWhiteSpace(true)?.TrimEnd('.');
				if (exceptionMsg != null) result.Append(exceptionMsg).Append('.');
				var innerExceptionMsg = exception.InnerException?.GetSingleMessage(null, innerMessageOpening, innerMessageClosing);
				if (innerExceptionMsg != null)
				{
					// When the exception has no message of its own, the inner text is appended as
					// it is, with no space and no brackets.
					if (exceptionMsg != null)
					{
						result.Append(' ');
						if (innerMessageOpening != null) result.Append(innerMessageOpening);
					}
					result.Append(innerExceptionMsg);
					if (exceptionMsg != null && innerMessageClosing != null) result.Append(innerMessageClosing);
				}
			}
			return result.ToString().ToNullIfWhiteSpace(true);
		}

		/// <summary>
		/// Records the runtime type of instanceObject by passing it to the Type overload, which
		/// records that type's FullName; a null instance gives a null type name. The caller
		/// attributes fill methodName, codeFilePath and codeLineNumber unless the caller passes
		/// them.
		/// </summary>
		public static TException AddDiagnosticData<TException>(this TException exception,
			object instanceObject, object methodArgs = null, string methodTypeName = null, object userData = null,
			[CallerMemberName] string methodName = null, [CallerFilePath] string codeFilePath = null, [CallerLineNumber] int? codeLineNumber = null,
			string diagnosticDataKey = "diagnosticData")
			where TException : Exception => AddDiagnosticData(exception,
				instanceObject?.GetType(), methodArgs, methodTypeName, userData, methodName, codeFilePath, codeLineNumber, diagnosticDataKey);

		public static TException AddDiagnosticData<TException>(this TException exception,
			Type instanceType, object methodArgs = null, string methodTypeName = null, object userData = null,
			[CallerMemberName] string methodName = null, [CallerFilePath] string codeFilePath = null, [CallerLineNumber] int? codeLineNumber = null,
			string diagnosticDataKey = "diagnosticData")
			where TException : Exception => AddDiagnosticData(exception,
				instanceType?.FullName, methodArgs, methodTypeName, userData, methodName, codeFilePath, codeLineNumber, diagnosticDataKey);

		public static TException AddDiagnosticData<TException>(this TException exception,
			string instanceTypeName = null, object methodArgs = null, string methodTypeName = null, object userData = null,
			[CallerMemberName] string methodName = null, [CallerFilePath] string codeFilePath = null, [CallerLineNumber] int? codeLineNumber = null,
			string diagnosticDataKey = "diagnosticData")
			where TException : Exception
		{
			// A null exception is returned as null, so the call can be chained on a possibly null
			// value.
			if (exception != null)
			{
				var diagData = new ExceptionDiagnosticData
				{
					InstanceTypeName = instanceTypeName,
					MethodTypeName = methodTypeName,
					MethodName = methodName,
					MethodArgs = methodArgs,
					UserData = userData,
					CodeFilePath = codeFilePath,
					CodeLineNumber = codeLineNumber
				};
				var existingData = exception.Data[diagnosticDataKey];
				// The first record is stored directly. A second one replaces it with a
				// List<object> holding both, and later records are added to that list because it
				// is an ICollection<object>.
				if (existingData != null)
				{
					if (existingData is ICollection<object> collection)
						collection.Add(diagData);
					else
						exception.Data[diagnosticDataKey] = new List<object>(2) { existingData, diagData };
				}
				else exception.Data[diagnosticDataKey] = diagData;
			}
			return exception;
		}

		private class ExceptionDiagnosticData
		{
			public string InstanceTypeName { get; set; }
			public string MethodTypeName { get; set; }
			public string MethodName { get; set; }
			public object MethodArgs { get; set; }
			public object UserData { get; set; }
			public string CodeFilePath { get; set; }
			public int? CodeLineNumber { get; set; }
		}
	}
}
