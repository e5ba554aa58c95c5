/*
 * Serializable base exception for data access operations; the mapper, provider and gateway
 * exceptions derive from it, so catching it catches all three.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// An exception class for MP2003.NET data access operations(dictionaries).
	/// </summary>
   [Serializable]
   public class MPDataAccessException : MPException
	{
		/// <summary>
		/// Serialization constructor, required so the exception can be rebuilt when it crosses a
		/// serialization boundary.
		/// </summary>
		public MPDataAccessException(SerializationInfo si, StreamingContext ctx) : base(si, ctx)
		{}
		public MPDataAccessException() : base(){}
		public MPDataAccessException(string message) : base(message){}
		public MPDataAccessException(string message, Exception innerException) : base(message, innerException){}
	}
}
