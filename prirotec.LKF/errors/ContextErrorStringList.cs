/*
 * Fetches each error matching the flags as one plain string from GetError. The field list only
 * affects the format set by the base constructor, which shapes the text.
 */
using System.Collections.Generic;

namespace prirotec.LKF.errors
{
	public class ContextErrorStringList : ContextErrorList
	{
		private List<string> _errorLines;

		public ContextErrorStringList(ContextWithData context, ContextErrorFlags flags, ContextErrorField[] fields) : base(context, flags, fields)
		{
			// The count returned by the filter bounds the indices read below.
			var count = context.CD.SetErrorFilter((uint)flags);

			this._errorLines = new List<string>();
			for (uint index = 0; index < count; index++)
			{
				this._errorLines.Add(context.CD.GetError(index));
			}
		}

		public ContextErrorStringList(ContextWithData context, ContextErrorFlags flags, int[] fields) : base(context, flags, fields)
		{
			var count = context.CD.SetErrorFilter((uint)flags);

			this._errorLines = new List<string>();
			for (uint index = 0; index < count; index++)
			{
				this._errorLines.Add(context.CD.GetError(index));
			}
		}

		public int ErrorCount => _errorLines.Count;

		public IEnumerable<string> Errors => _errorLines;
	}
}
