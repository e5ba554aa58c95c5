/*
 * Serializable exception for gateway failures, derived from MPDataAccessException so general data
 * access handlers also catch it.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// An exception class for the MP2003.NET gateway.
	/// </summary>
   [Serializable]
   public class MPGatewayException : MPDataAccessException
	{
		/// <summary>
		/// Serialization constructor, required so the exception can be rebuilt when it crosses a
		/// serialization boundary.
		/// </summary>
		public MPGatewayException(SerializationInfo si, StreamingContext ctx) : base(si, ctx)
		{}
		public MPGatewayException() : base(){}
		public MPGatewayException(string message) : base(message){}
		public MPGatewayException(string message, Exception innerException) : base(message, innerException){}
	}
}
