/*
 * Fetches all errors matching the flags as ContextError objects. SetErrorFilter, called after the
 * base constructor has set the format, returns the count. Each index is then read in turn. When
 * fields were given, a map from field number to column position is built first. Each error keeps a
 * reference back to this list so it can resolve fields by number.
 */
using System.Collections.Generic;

namespace prirotec.LKF.errors
{
	public class ContextErrorObjectList : ContextErrorList
	{
		private Dictionary<int, int> _positions;

		private List<ContextError> _errors;

		public ContextErrorObjectList(ContextWithData context, ContextErrorFlags flags, ContextErrorField[] fields) : base(context, flags, fields)
		{
			this.Create(context, flags);
		}

		public ContextErrorObjectList(ContextWithData context, ContextErrorFlags flags, int[] fields) : base(context, flags, fields)
		{
			this.Create(context, flags);
		}

		private void Create(ContextWithData context, ContextErrorFlags flags)
		{
			// The filter must be set before reading, since the indices 0 to count-1 refer to the
			// filtered entries.
			var count = context.CD.SetErrorFilter((uint)flags);

			this._errors = new List<ContextError>();

			if (this._errorFields != null)
			{
				var position = 0;
				this._positions = new Dictionary<int, int>();
				foreach (var field in this._errorFields)
				{
					// If a field appears twice, the later position wins: {2,3,2} maps field 2 to
					// column 2.
					_positions[field] = position++;
				}

				for (uint index = 0; index < count; index++)
				{
					this._errors.Add(new ContextError(context, this, index, this._errorFields));
				}
			}
			else
			{
				for (uint index = 0; index < count; index++)
				{
					this._errors.Add(new ContextError(context, index));
				}
			}
		}

		/// <summary>
		/// Returns -1 when the raw format is in use or the field was not requested.
		/// </summary>
		public int PositionForErrorField(int errorField)
		{
			if (_positions != null && this._positions.TryGetValue(errorField, out int position))
			{
				return position;
			}
			return -1;
		}

		public int PositionForErrorField(ContextErrorField errorField)
		{
			if (_positions != null && this._positions.TryGetValue((int)errorField, out int position))
			{
				return position;
			}
			return -1;
		}

		public int ErrorCount => this._errors.Count;

		public IEnumerable<ContextError> Errors => this._errors;
	}
}
