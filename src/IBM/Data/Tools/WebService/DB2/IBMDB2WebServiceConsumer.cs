using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.WebService.Common;

namespace IBM.Data.Tools.WebService.DB2
{
	/// <summary> DB2 provider class that maps DB2 data types to the
	/// data types used in DADX files and XSD (XML Schema Definition)
	/// </summary>
	internal class VSIBMWebServiceConsumerDB2:IBMWebServiceConsumer
	{
		public VSIBMWebServiceConsumerDB2(VSConnection connection):base(connection)
		{
		}
		
		/// <summary> Return DADX SQL data type information   
		/// <param name="sqlType">SQL data type
		/// </param>
		/// <returns> DADX SQL datatype
		/// </returns>
		/// </summary>
		public override String GetDadxSqlType(String sqlType)
		{
			// Fallback returned when sqlType is null or empty, or when the mapping throws, since
			// the empty catch discards every exception.
			String sReturn = "VARCHAR"; 
			try
			{
				if(sqlType != null && sqlType.Length > 0)
				{
					sReturn = DadxUtil.mapResultSetDataType(sqlType);
				}
			}
			catch
			{
			}

			return sReturn;
		}	

		/// <summary> Return XSD data type information   
		/// <param name="sqlType">SQL data type
		/// </param>
		/// <returns> XSD datatype
		/// </returns>
		/// </summary>
		public override String GetXsdType(String sqlType)
		{
			// Same rule as GetDadxSqlType: null, empty or failing types yield this default instead
			// of an exception.
			String sReturn = "xsd:String"; 
			try
			{
				if(sqlType != null && sqlType.Length > 0)
				{
					sReturn = DadxUtil.mapDB2TypeToXmlType(sqlType);
				}
			}
			catch
			{
			}

			return sReturn;
		}	
	}
}
