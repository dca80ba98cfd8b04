/*
 * Immutable copy of one error entry of a stay. Its type and facility come from the first two
 * characters of the error code.
 */
using System;

namespace prirotec.LKF
{
	public class AufenthaltError
	{
		internal AufenthaltError(Aufenthalt aufenthalt,c.LKFAufenthaltError error)
		{
			ErrorCode = error.Code;
			ErrorText = error.Text;
			Value = error.Value;
			Satzart = error.SATZART;
			ABTFC = error.ABTFC;
			FucoAufNr = error.FucoAufNr;
			Akzeptierbar = error.Acceptable.StartsWith("J");
			ChildIdent = error.CHILDIdent;

			// Each character's code is cast to the enum, so ErrorCode needs at least two
			// characters.
			ErrorType = (ErrorType)ErrorCode[0];
			ErrorFacility = (ErrorFacility)ErrorCode[1];
			// Massnahme stays null for any other type.
			if (ErrorType == ErrorType.Warning || ErrorType == ErrorType.Info) {
				Massnahme = error.Massnahme;
			}
		}
		public ErrorType		ErrorType { get; }
		public ErrorFacility    ErrorFacility { get; }
		public string           ABTFC { get; }
		public string			FucoAufNr { get; }
		public string			ChildIdent { get; }
		public string			ErrorText { get; }
		public string			ErrorCode { get; }
		public string			Massnahme { get; }
		public string			Satzart { get; }
		public string			Value { get; }
		public bool				Akzeptierbar { get; }
	}
}
