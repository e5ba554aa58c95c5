/*
 * Serializable exception for controller operations, derived from MPException.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.ControllerManagement
{
	/// <summary>
	/// An exception class for the MP2003.NET controller operations.
	/// </summary>
   [Serializable]
   public class MPControllerException : MPException
	{
		/// <summary>
		/// Serialization constructor, needed so the exception can be rebuilt when it crosses a
		/// serialization boundary.
		/// </summary>
		public MPControllerException(SerializationInfo si, StreamingContext ctx) : base(si, ctx)
		{}
		public MPControllerException() : base(){}
		public MPControllerException(string message) : base(message){}
		public MPControllerException(string message, Exception innerException) : base(message, innerException){}
	}
}
