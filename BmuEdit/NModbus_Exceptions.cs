namespace BmuEdit
{
	using System.IO;//Stream, SerialPort, SerialDataReceivedHandler, SerialDataReceivedEventArgs
	using System; 

	/// <summary>
	/// Descendant class for a required exception thrown upon slave or transmission errors.
	/// </summary>
	public class ModBusException : IOException
	{
		public readonly int ExceptionCode; 

		public ModBusException(int code)
		{
			this.ExceptionCode = code;
		}

	}

	/// <summary>
	/// Thrown when a variable is attempted to be read that is not defined.
	/// </summary>
	public class NoSuchVariableException : ApplicationException
	{
		public NoSuchVariableException(string s) : base(s)
		{
		}
	}


	/// <summary>
	/// Thrown when attempting to read a function that doesn't exist
	/// </summary>
	public class NoSuchFunctionException : ApplicationException
	{
		public NoSuchFunctionException(string s) : base(s)
		{
		}
	}
}
