/*
 * Serializable exception for data mapper failures, derived from MPDataAccessException so general
 * data access handlers also catch it.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// An exception class for the MP2003.NET data mapper.
	/// </summary>
   [Serializable]
   public class MPDataMapperException : MPDataAccessException
	{
		/// <summary>
		/// Serialization constructor, required so the exception can be rebuilt when it crosses a
		/// serialization boundary.
		/// </summary>
		public MPDataMapperException(SerializationInfo si, StreamingContext ctx) : base(si, ctx)
		{}
		public MPDataMapperException() : base(){}
		public MPDataMapperException(string message) : base(message){}
		public MPDataMapperException(string message, Exception innerException) : base(message, innerException){}
	}
}
