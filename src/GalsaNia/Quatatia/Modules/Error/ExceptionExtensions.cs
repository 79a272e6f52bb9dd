using System;
using System.Text;

namespace GalsaNia.Quatatia.Modules.Error
{
	/// <summary>
	/// Text of an exception for error reports: type, message and stack trace of it and of each
	/// inner exception.
	/// </summary>
	public static class ExceptionExtensions
	{
		public static string GetFormatted( this Exception exception )
		{
			var text = new StringBuilder();
			for ( Exception current = exception; current != null; current = current.InnerException )
			{
				if ( current != exception )
				{
					text.Append( "\r\n--- inner: " );
				}
				text.Append( current.GetType().Name ).Append( ": " ).Append( current.Message );
				if ( current.StackTrace != null )
				{
					text.Append( "\r\n" ).Append( current.StackTrace );
				}
			}
			return text.ToString();
		}
	}
}
