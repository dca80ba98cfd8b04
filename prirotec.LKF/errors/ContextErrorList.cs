/*
 * Base for the error lists: it stores the category flags and tells the context how to format
 * errors before a subclass reads them. Because the base constructor runs first, the format is
 * always set before the subclass applies its filter and fetches entries. With no fields, the raw
 * format 6 is chosen. Otherwise format 0 is chosen together with the field numbers, whose order
 * becomes the column order. The static masks and the Standard field list give callers ready-made
 * arguments.
 */
using System;

namespace prirotec.LKF.errors
{
	public class ContextErrorList
	{
		private ContextErrorFlags _flags;
		/// <summary>
		/// Null means the raw format is active; subclasses test this to decide how entries are
		/// read.
		/// </summary>
		protected int[] _errorFields;

		/// <summary>
		/// Combined, AllErrors is 0x7F, AllWarnings 0x7F00 and All 0x207F7F.
		/// </summary>
		public static readonly ContextErrorFlags AllErrors = ContextErrorFlags.errorGeneral | ContextErrorFlags.errorMBDS | ContextErrorFlags.errorIntScor | ContextErrorFlags.errorKasKore | ContextErrorFlags.errorGG | ContextErrorFlags.errorBericht | ContextErrorFlags.errorAntiInfectiva;
		public static readonly ContextErrorFlags AllWarnings = ContextErrorFlags.warningGeneral | ContextErrorFlags.warningMBDS | ContextErrorFlags.warningIntScor | ContextErrorFlags.warningKasKore | ContextErrorFlags.warningGG | ContextErrorFlags.warningBericht | ContextErrorFlags.warningAntiInfectiva;
		public static readonly ContextErrorFlags AllInfos = ContextErrorFlags.infoMBDS;
		public static readonly ContextErrorFlags All = AllErrors | AllWarnings | AllInfos;

		/// <summary>
		/// The array order is the column order that field-based errors are read in.
		/// </summary>
		public static readonly ContextErrorField[] Standard = new ContextErrorField[] { ContextErrorField.kanr, ContextErrorField.aufnr, ContextErrorField.gebdat, ContextErrorField.geschl, ContextErrorField.aufdat, ContextErrorField.entdat, ContextErrorField.abtfc, ContextErrorField.satzart, ContextErrorField.feldLang, ContextErrorField.code, ContextErrorField.text150char };

		protected ContextErrorList(ContextWithData context, ContextErrorFlags flags, ContextErrorField[] fields)
		{
			this._flags = flags;

			// A null array and an empty array both select the raw format.
			if (fields == null || fields.Length == 0)
			{
				this._errorFields = null;

				context.CD.SetErrorFormat(6 /*FMT_PARSE_RAW*/);
			}
			else
			{
				// Each enum value is converted to its number, and the number array is what the
				// context receives.
				this._errorFields = new int[fields.Length];
				for (int i = 0; i < fields.Length; i++)
				{
					this._errorFields[i] = (int)fields[i];
				}

				context.CD.SetErrorFormat(0 /*FMT_PARSE_FIELD*/, this._errorFields);
			}
		}

		/// <summary>
		/// Same as the enum overload, except the field numbers are copied as given.
		/// </summary>
		protected ContextErrorList(ContextWithData context, ContextErrorFlags flags, int[] fields)
		{
			this._flags = flags;

			if (fields == null || fields.Length == 0)
			{
				this._errorFields = null;

				context.CD.SetErrorFormat(6 /*FMT_PARSE_RAW*/);
			}
			else
			{
				this._errorFields = new int[fields.Length];

				// A private copy, so later changes to the caller's array do not shift the stored
				// columns.
				System.Array.Copy(fields, this._errorFields, fields.Length);

				context.CD.SetErrorFormat(0 /*FMT_PARSE_FIELD*/, this._errorFields);
			}
		}
	}
}
