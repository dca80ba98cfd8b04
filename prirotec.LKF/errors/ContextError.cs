/*
 * Represents one error entry as an array of string values. The values come either from the fields
 * the owning list requested or from splitting the raw error text at '|'. Only the first form keeps
 * a link to its list. Through that link, GetValueForErrorField can map a field number to its
 * column position. In the raw form that lookup always returns null.
 */
using System;
using System.Linq;

namespace prirotec.LKF.errors
{
	public class ContextError
	{
		private string[] _values;

		private ContextErrorObjectList _objectList;

		/// <summary>
		/// One value is read per requested field, so _values[i] belongs to errorFields[i].
		/// </summary>
		internal ContextError(ContextWithData context, ContextErrorObjectList objectList, uint errorIndex, int[] errorFields)
		{
			this._objectList = objectList;
			this._values = new string[errorFields.Length];
			for (int index = 0; index < errorFields.Length; index++)
			{
				this._values[index] = context.CD.GetErrorField(errorIndex, (uint)errorFields[index]);
			}
		}

		/// <summary>
		/// Raw form: "A|B||C" gives four values, with "" at index 2. No object list is kept.
		/// </summary>
		internal ContextError(ContextWithData context, uint errorIndex)
		{
			this._values = context.CD.GetError(errorIndex).Split('|');
		}

		/// <summary>
		/// Returns null for an index outside the values rather than throwing.
		/// </summary>
		public string this[int index]
		{
			get
			{
				if (index >= 0 && index < this._values.Length)
				{
					return _values[index];
				}
				return null;
			}
		}

		/// <summary>
		/// Returns null when the error has no list or the field was not requested. Otherwise it
		/// returns the value at that field's column.
		/// </summary>
		public string GetValueForErrorField(int errorField)
		{
			if (this._objectList == null)
			{
				return null;
			}

			int position = this._objectList.PositionForErrorField(errorField);
			if (position < 0)
			{
				return null;
			}

			return this._values[position];
		}

		public string GetValueForErrorField(ContextErrorField errorField)
		{
			if (this._objectList == null)
			{
				return null;
			}

			int position = this._objectList.PositionForErrorField(errorField);
			if (position < 0)
			{
				return null;
			}

			return this._values[position];
		}

		/// <summary>
		/// Rejoins the values; for a raw error with the default separator this rebuilds the split
		/// text.
		/// </summary>
		public string GetLine(string separator = "|")
		{
			if (_values != null)
			{
				return String.Join(separator, _values);
			}
			return null;
		}

		public override string ToString()
		{
			return GetLine() ?? String.Empty;
		}
	}
}
