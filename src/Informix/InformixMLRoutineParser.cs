/*
 * Builds one regular expression, by string concatenation in static field initializers, for the
 * header of an Informix CREATE [DBA] PROCEDURE or FUNCTION statement. It covers the routine name,
 * a parenthesized parameter list (optional direction, type, precision/scale, default) and an
 * optional RETURNS or RETURNING column list. Small fragments for whitespace, keywords, type names
 * and precision parts are composed into parameter and return-column patterns, and
 * INFORMIX_ML_ROUTINE_STRING strings those together. Named groups such as DBOName, ParameterName,
 * ParameterType, Precision, Scale, ColumnType and ColumnName carry the captured pieces. Static
 * initializers run in textual order, so a field that referred to one declared below it would
 * concatenate null, which adds nothing to the pattern.
 */
using System;
using System.Text.RegularExpressions;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	/// <summary>
	/// Regular expression patterns for the multi-line CREATE PROCEDURE/FUNCTION statement
	/// </summary>
	internal class InformixMLRoutineParser
	{
		#region Regex string variables

		#region Generic construction variables 

		/// <summary>
		/// Multiple whitespace characters
		/// </summary>
		internal static string MULTIPLE_WHITESPACE_STRING = @"[\s]+";

		/// <summary>
		/// 0 or more whitespace
		/// </summary>
		internal static string OPTIONAL_WHITESPACE_STRING = @"[\s]*";

		/// <summary>
		/// Opening parenthesis
		/// </summary>
		internal static string OPENING_PAREN_STRING = OPTIONAL_WHITESPACE_STRING + @"\(";

		/// <summary>
		/// Closing parenthesis
		/// </summary>
		internal static string CLOSING_PAREN_STRING = OPTIONAL_WHITESPACE_STRING + @"\)";

		/// <summary>
		/// Empty Gobble group followed by any run of periods and newlines
		/// </summary>
		internal static string ANY_UNKNOWN_BLOCK_STRING = "(?<Gobble>)[.\\n]*";

		#endregion

		#region Required keywords and phrases 

		/// <summary>
		/// Required CREATE keyword and subsequent whitespace
		/// </summary>
		internal static string CREATE_KEYWORD_STRING = @"(?i)create" + MULTIPLE_WHITESPACE_STRING;

		/// <summary>
		/// Optional string that indicates the object is being created in the Informix DBA schema
		/// </summary>
		internal static string OPTIONAL_DBA_SCHEMA_STRING = @"((?i)dba" + MULTIPLE_WHITESPACE_STRING + "){0,1}";

		/// <summary>
		/// Required PROCEDURE keyword and subsequent whitespace
		/// </summary>
		internal static string PROCEDURE_STRING = @"(?i)procedure" + MULTIPLE_WHITESPACE_STRING;

		/// <summary>
		/// Required FUNCTION keyword and subsequent whitespace
		/// </summary>
		internal static string FUNCTION_STRING = @"(?i)function" + MULTIPLE_WHITESPACE_STRING;

		/// <summary>
		/// Required PROCEDURE or FUNCTION keyword and subsequent whitespace
		/// </summary>
		internal static string PROCEDURE_OR_FUNCTION_STRING = "(?:" + PROCEDURE_STRING + "|" + FUNCTION_STRING + ")";

		#endregion

		#region Variables related to name of the routine

		/// <summary>
		/// Required routine name, any string greapable combo of DB qualifier, Schema, or Name     
		/// </summary>
		internal static string DB2_IFX_QUALIFIED_ROUTINE_NAME_STRING = @"(?<DBOName>[\S]+)";

		#endregion

		#region Variables related to parameters

		/// <summary>
		/// Optional OUT keyword string     
		/// </summary>
		internal static string OUT_NON_CAPT_STRING = @"((?i)out)";

		/// <summary>
		/// Optional INOUT keyword string     
		/// </summary>
		internal static string OUT_INOUT_CAPT_STRING = @"((?i)inout)";

		/// <summary>
		/// Optional OUT or INOUT keyword and subsequent whitespace     
		/// </summary>
		internal static string OUT_OR_INOUT_STRING = OPTIONAL_WHITESPACE_STRING + @"(?<ParamDirection>" + OUT_NON_CAPT_STRING + MULTIPLE_WHITESPACE_STRING + "|" + OUT_INOUT_CAPT_STRING + @"[\s]){0,1}";
      
      /// <summary>
      /// Names must start with a letter or underscore, and later characters may also be digits or
      /// dollar signs. For example, total_1$ matches but 1total does not.
      /// </summary>
      internal static string PARAM_NAME_STRING = @"[_a-zA-Z][_a-zA-Z0-9\$]*";

      /// <summary>
      /// This is greedy but backtracks, so in "DEFAULT 5, y INTEGER" it first takes "5," and then
      /// gives the comma back to the list separator.
      /// </summary>
      internal static string GENERIC_VALUE_STRING = @"[\S]+";

		/// <summary>
		/// String that matches a literal value as a default for a parameter, variable, or other language item
		/// </summary>
		internal static string INFORMIX_ML_REPLACEMENT_DEF_STRING = @"((?i)default)";
		/// <summary>
		/// At least one whitespace character must separate the type from DEFAULT, e.g. " DEFAULT 0
		/// ".
		/// </summary>
		internal static string INFORMIX_ML_REPLACEMENT_DEF_VALUE_STRING = 
			MULTIPLE_WHITESPACE_STRING + INFORMIX_ML_REPLACEMENT_DEF_STRING + MULTIPLE_WHITESPACE_STRING + GENERIC_VALUE_STRING + OPTIONAL_WHITESPACE_STRING;

      /// <summary>
      /// This is the same as the single-value form but with two whitespace-separated tokens after
      /// DEFAULT. In OPTIONAL_DEFAULT_VALUE the single-token form is tried first, then this one,
      /// then the empty branch, so OptionalDefaultValue always succeeds, possibly with an empty
      /// capture.
      /// </summary>
      internal static string INFORMIX_ML_REPLACEMENT_CLASSID_STRING_VALUE_STRING = 
         MULTIPLE_WHITESPACE_STRING + INFORMIX_ML_REPLACEMENT_DEF_STRING + MULTIPLE_WHITESPACE_STRING + GENERIC_VALUE_STRING + MULTIPLE_WHITESPACE_STRING + GENERIC_VALUE_STRING + OPTIONAL_WHITESPACE_STRING;

		/// <summary>
		/// Optional default value for paramater
		/// </summary>
		internal static string OPTIONAL_DEFAULT_VALUE = @"(?<OptionalDefaultValue>" + INFORMIX_ML_REPLACEMENT_DEF_VALUE_STRING + "|" + INFORMIX_ML_REPLACEMENT_CLASSID_STRING_VALUE_STRING + "|)";

		#endregion

		#region Character Strings
		internal static string INFORMIX_ML_UDT_DATE = "DATE";
		/// <summary>
		/// CHAR is listed before CHARACTER, so the engine takes CHAR first and reaches CHARACTER or
		/// CHARACTER VARYING only when what follows forces it to backtrack.
		/// </summary>
		internal static string INFORMIX_ML_UDT_CHARACTER = "CHAR|CHARACTER(" + MULTIPLE_WHITESPACE_STRING + "VARYING)?|LVARCHAR|NCHAR|NVARCHAR|VARCHAR";
		/// <summary>
		/// DOUBLE must be followed by whitespace and PRECISION. DECIMAL is listed before DEC, so
		/// the full word is tried first.
		/// </summary>
		internal static string INFORMIX_ML_UDT_NUMERIC = "DECIMAL|DEC|NUMERIC|MONEY|SMALLINT|INTEGER|INT8|INT8|BIGINT|SERIAL|SERIAL8|BIGSERIAL|BFLOAT|DOUBLE" + MULTIPLE_WHITESPACE_STRING + "PRECISION|SMALLFLOAT|REAL";
		/// <summary>
		/// Both forms need REFERENCES and whitespace, followed by BYTE or by the text type name
		/// taken from VSDataType.SQL_TYPE_TEXT.
		/// </summary>
		internal static string INFORMIX_ML_UDT_TEXT = @"(?i)REFERENCES" + MULTIPLE_WHITESPACE_STRING + "BYTE|REFERENCES" + MULTIPLE_WHITESPACE_STRING + IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_TEXT;
		internal static string INFORMIX_ML_UDT_LARGE_OBJECT = "BLOB|CLOB";
		internal static string INFORMIX_ML_UDT_REMAINING = INFORMIX_ML_UDT_LARGE_OBJECT + "|" + INFORMIX_ML_UDT_TEXT;
		#endregion

		#region Table and Column Strings

		/// <summary>
		/// All three capture under the same name as the routine name. .NET allows the repeat, adds
		/// each match to DBOName's Captures, and Group.Value returns the last one. In "create
		/// procedure myproc(a INTEGER)", the routine-name DBOName first grabs "myproc(a" and
		/// backtracks to "myproc" so the opening parenthesis can match.
		/// </summary>
		internal static string TABLE_TYPE_STRING = @"(?<DBOName>[\S]+)";

		internal static string COLUMN_TYPE_STRING = @"(?<DBOName>[\S]+)";

		internal static string TABLE_COLUMN_TYPE_STRING = @"(?<DBOName>[\S]+)";

		internal static string LIKE_TABLE_TYPE_STRING = @"(?i)LIKE" + MULTIPLE_WHITESPACE_STRING + TABLE_TYPE_STRING + "." + COLUMN_TYPE_STRING;

		internal static string LIKE_TABLE_COLUMN_TYPE_STRING = @"(?i)LIKE" + MULTIPLE_WHITESPACE_STRING + TABLE_COLUMN_TYPE_STRING + "." + TABLE_TYPE_STRING + "." + COLUMN_TYPE_STRING;

		#endregion

		#region Precision, Scale and Subtype strings

		internal static string PRECISION_STRING = @"(?<Precision>\d+)";

		internal static string SCALE_STRING = @"(?<Scale>\d+)";

		/// <summary>
		/// A single number in parentheses with optional spaces, e.g. "( 10 )", captures Precision
		/// 10.
		/// </summary>
		internal static string PRECISION_ONLY_STRING = OPENING_PAREN_STRING + OPTIONAL_WHITESPACE_STRING + PRECISION_STRING + OPTIONAL_WHITESPACE_STRING + CLOSING_PAREN_STRING;

		internal static string SCALE_ONLY_STRING = OPENING_PAREN_STRING + OPTIONAL_WHITESPACE_STRING + SCALE_STRING + OPTIONAL_WHITESPACE_STRING + CLOSING_PAREN_STRING;

		/// <summary>
		/// "(10,2)" gives Precision 10 and Scale 2, and whitespace may surround the comma and
		/// precede the closing parenthesis.
		/// </summary>
		internal static string PRECISION_AND_SCALE_STRING = OPENING_PAREN_STRING + OPTIONAL_WHITESPACE_STRING + PRECISION_STRING + OPTIONAL_WHITESPACE_STRING + "," + OPTIONAL_WHITESPACE_STRING + SCALE_STRING + CLOSING_PAREN_STRING;

		internal static string GENERIC_PRECISION_PART = "(" + PRECISION_ONLY_STRING + "){0,1}";

		internal static string GENERIC_SCALE_PART = "(?:" + SCALE_ONLY_STRING + "){0,1}";

		/// <summary>
		/// The precision-only branch is tried first. On "(10,2)" it fails at the comma, and the
		/// precision-and-scale branch matches instead.
		/// </summary>
		internal static string OPTIONAL_PRECISION_OR_SCALE_STRING = @"(?<PrecisionOrPrecisionScale>" + OPTIONAL_WHITESPACE_STRING + PRECISION_ONLY_STRING + "|" + PRECISION_AND_SCALE_STRING + "){0,1}";
		#endregion

		#region Datetime, Interval and complex types

		/// <summary>
		/// These unit names are written in upper case, but every use follows (?i), so "year" or
		/// "Year" match too.
		/// </summary>
		internal static string DBMS_DATE_ITEM = @"(?:YEAR|MONTH|DAY|HOUR|MINUTE|SECOND|FRACTION)";

		/// <summary>
		/// "DATETIME YEAR TO FRACTION(3)" captures Scale 3 from the optional part after the second
		/// unit.
		/// </summary>
		internal static string INFORMIX_ML_DATE_TIME = @"(?i)(datetime" + MULTIPLE_WHITESPACE_STRING + DBMS_DATE_ITEM + MULTIPLE_WHITESPACE_STRING + @"TO" + MULTIPLE_WHITESPACE_STRING + DBMS_DATE_ITEM + OPTIONAL_WHITESPACE_STRING + GENERIC_SCALE_PART + ")";

		/// <summary>
		/// "INTERVAL DAY(5) TO SECOND" captures Precision 5 after the first unit. Both the
		/// precision part and the trailing scale part are optional.
		/// </summary>
		internal static string INFORMIX_ML_INTERVAL = 
		   @"(?i)(interval" + MULTIPLE_WHITESPACE_STRING + 
		   DBMS_DATE_ITEM      + OPTIONAL_WHITESPACE_STRING + 
		   GENERIC_PRECISION_PART + OPTIONAL_WHITESPACE_STRING + 
		   @"TO"         + MULTIPLE_WHITESPACE_STRING + 
		   DBMS_DATE_ITEM + OPTIONAL_WHITESPACE_STRING + 
		   GENERIC_SCALE_PART + ")";

		/// <summary>
		/// DATETIME is tried before INTERVAL, and they begin with different keywords, so at most
		/// one can match at a given position.
		/// </summary>
		internal static string INFORMIX_ML_DATE_TIME_INTERVAL = "(?:" + INFORMIX_ML_DATE_TIME + "|" + INFORMIX_ML_INTERVAL + ")";

		/// <summary>
		/// The "(?:" opens a non-capturing group around the alternatives, so no colon is
		/// expected before the first alternative.
		/// </summary>
		internal static string ML_GENERIC_TYPE_STRING_SINGLE_ITEM = @"(?<SingleUnitType>(?i)(?:" + INFORMIX_ML_UDT_CHARACTER + "|" + INFORMIX_ML_UDT_NUMERIC + "|" + INFORMIX_ML_UDT_REMAINING + "|" + LIKE_TABLE_TYPE_STRING + "|" + LIKE_TABLE_COLUMN_TYPE_STRING + "|" + INFORMIX_ML_UDT_DATE + "|BOOLEAN))";
		
		/// <summary>
		/// Wraps one single-unit type and its optional precision/scale in a Type group. The
		/// parameter and return-column patterns splice those pieces in directly instead of using
		/// this field.
		/// </summary>
		internal static string ML_GENERIC_TYPE_STRING = @"(?<Type>" + ML_GENERIC_TYPE_STRING_SINGLE_ITEM + OPTIONAL_PRECISION_OR_SCALE_STRING + ")";
		#endregion

		#region Parameter strings

      /// <summary>
      /// Optional leading whitespace lets the name follow a direction keyword or a comma with any
      /// spacing. A double quote around the name is matched but is not part of ParameterName.
      /// </summary>
      internal static string PARAMATER_NAME_STRING = OPTIONAL_WHITESPACE_STRING + @"("")?(?<ParameterName>" + PARAM_NAME_STRING + @")("")?";

		/// <summary>
		/// Whitespace must separate name and type. For example, "total DECIMAL(10,2)" gives
		/// ParameterName total, ParameterType DECIMAL, Precision 10 and Scale 2.
		/// </summary>
		internal static string PARAMATER_TYPE_WITH_POSSIBLE_PRECISION_OR_SCALE_STRING = MULTIPLE_WHITESPACE_STRING + @"(?i)(?<ParameterType>" + INFORMIX_ML_DATE_TIME_INTERVAL + "|" + ML_GENERIC_TYPE_STRING_SINGLE_ITEM + ")" + OPTIONAL_PRECISION_OR_SCALE_STRING;
		
		/// <summary>
		/// In "inout total DECIMAL(10,2)", ParamDirection captures "inout " together with the
		/// single whitespace character that follows it.
		/// </summary>
		internal static string INFORMIX_ML_PARAMETER_STRING = @"(?<Parameter>" + OUT_OR_INOUT_STRING + PARAMATER_NAME_STRING + PARAMATER_TYPE_WITH_POSSIBLE_PRECISION_OR_SCALE_STRING + OPTIONAL_DEFAULT_VALUE + ")";
		
		/// <summary>
		/// The outer * lets an empty list "()" match, in which case RoutineParameterList does not
		/// succeed. Each further parameter needs a comma with any whitespace around it, and every
		/// parameter's groups collect their Captures in order.
		/// </summary>
		internal static string INFORMIX_ML_PARAMATER_LIST_STRING = @"(?<RoutineParameterList>" + INFORMIX_ML_PARAMETER_STRING + "(" + OPTIONAL_WHITESPACE_STRING + "," + OPTIONAL_WHITESPACE_STRING + INFORMIX_ML_PARAMETER_STRING + ")*)*";
		#endregion

		#region Return Column strings

		internal static string RETURNS_STRING = @"(?i)returns";

		internal static string RETURNING_STRING = @"(?i)returning";

		/// <summary>
		/// "returning" fails the RETURNS alternative at its seventh letter and then matches the
		/// RETURNING one. Either keyword must be followed by whitespace.
		/// </summary>
		internal static string RETURNS_RETURNING_STRING = OPTIONAL_WHITESPACE_STRING + "(?:" + RETURNS_STRING + "|" + RETURNING_STRING + ")" + MULTIPLE_WHITESPACE_STRING;

      internal static string RETURN_COLUMN_NAME_STRING = @"(?<ColumnName>" + PARAM_NAME_STRING + ")";
      
		/// <summary>
		/// No whitespace is required before the column type, because RETURNS_RETURNING_STRING and
		/// the list separator already absorb it.
		/// </summary>
		internal static string RETURN_COLUMN_TYPE_WITH_POSSIBLE_PRECISION_OR_SCALE_STRING = @"(?i)(?<ColumnType>" + INFORMIX_ML_DATE_TIME_INTERVAL + "|" + ML_GENERIC_TYPE_STRING_SINGLE_ITEM + ")" + OPTIONAL_PRECISION_OR_SCALE_STRING;
		
		/// <summary>
		/// "INTEGER AS total" captures ColumnType INTEGER and ColumnName total. Without AS, the
		/// column has no ColumnName capture.
		/// </summary>
		internal static string COLUMN_ALIAS_STRING = "(" + MULTIPLE_WHITESPACE_STRING + "(?i)as" + MULTIPLE_WHITESPACE_STRING + RETURN_COLUMN_NAME_STRING + "){0,1}";
				
		internal static string INFORMIX_ML_RETURN_COLUMN_STRING = @"(?<ReturnColumn>" + RETURN_COLUMN_TYPE_WITH_POSSIBLE_PRECISION_OR_SCALE_STRING + COLUMN_ALIAS_STRING + ")";
		
		/// <summary>
		/// "RETURNING INTEGER, CHAR(10)" yields two ReturnColumn captures, and the second one adds
		/// Precision 10.
		/// </summary>
		internal static string RETURN_COLUMN_LIST_STRING = 
			@"(?<ReturnColumnList>" + INFORMIX_ML_RETURN_COLUMN_STRING + OPTIONAL_WHITESPACE_STRING + "(," + OPTIONAL_WHITESPACE_STRING + INFORMIX_ML_RETURN_COLUMN_STRING + OPTIONAL_WHITESPACE_STRING + ")*)*";
		
		/// <summary>
		/// The clause is optional and the assembled routine pattern has no end anchor, so a header
		/// without RETURNS still matches and any body text after it stays outside the match.
		/// CREATE_KEYWORD_STRING opens with a top-level (?i), so the whole routine pattern is
		/// case-insensitive.
		/// </summary>
		internal static string RETURN_CLAUSE_STRING = @"(?<ReturnClause>" + RETURNS_RETURNING_STRING + RETURN_COLUMN_LIST_STRING + "){0,1}";

		#endregion

		/// <summary>
		/// Multi line regex that will select the different parts of the Informix CREATE PROCEDURE/FUNCTION statement
		/// </summary>
		internal static string INFORMIX_ML_ROUTINE_STRING = 
			CREATE_KEYWORD_STRING          + OPTIONAL_DBA_SCHEMA_STRING + 
			PROCEDURE_OR_FUNCTION_STRING +
			DB2_IFX_QUALIFIED_ROUTINE_NAME_STRING      + 
			OPENING_PAREN_STRING           +
			INFORMIX_ML_PARAMATER_LIST_STRING    +
			CLOSING_PAREN_STRING           + RETURN_CLAUSE_STRING;

		#endregion
	}
}
