/*
 * Pairs a log text with its severity: info, warning or error.
 */
using UnityEngine;


namespace InControl
{
	public enum LogMessageType
	{
		Info,
		Warning,
		Error
	}


	public struct LogMessage
	{
		public string text;
		public LogMessageType type;
	}
}
