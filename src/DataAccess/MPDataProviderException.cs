/*
 * Serializable exception for data provider failures, derived from MPDataAccessException so general
 * data access handlers also catch it.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// An exception class for the data provider operations.
	/// </summary>
   [Serializable]
   public class MPDataProviderException : MPDataAccessException
	{
		/// <summary>
		/// Serialization constructor, required so the exception can be rebuilt when it crosses a
		/// serialization boundary.
		/// </summary>
		public MPDataProviderException(SerializationInfo si, StreamingContext ctx) : base(si, ctx)
		{}
		public MPDataProviderException() : base(){}
		public MPDataProviderException(string message) : base(message){}
		public MPDataProviderException(string message, Exception innerException) : base(message, innerException){}
	}
}
