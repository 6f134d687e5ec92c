using IBM.Data.Tools.Provider.Common;
using System.Xml.Serialization;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	/// <summary>
	/// A plain holder of build settings for server-side routines, serialized through
	/// DataConnZ.Options. Every value is a free-form string that may be null, and none is checked
	/// or parsed here.
	/// </summary>
	public class zOptions
	{
		private string _CompileOptions;
		private string _PreCompileOptions;
		private string _BindOptions;
		private string _ownerCopyOwner;
		private string _PreLinkOptions;
		private string _LinkOptions;
		private string _BuildUtilityList;
		private string _BuildUtility;
		private string _runTimeOptions;
		private string _externalUtility;
		private string _stayResident;
		private string _WLMEnv;

		/// <summary>
		/// Run Time Options
		/// </summary>
		public string RunTimeOptions
		{
			get 
			{
				return _runTimeOptions;
			}
			set 
			{
				_runTimeOptions = value;
			}
		}

		/// <summary>
		/// WLM ENV
		/// </summary>
		public string WLMEnv
		{
			get 
			{
				return _WLMEnv;
			}
			set 
			{
				_WLMEnv = value;
			}
		}

		/// <summary>
		/// External Utility
		/// </summary>
		public string ExternalUtility
		{
			get 
			{
				return _externalUtility;
			}
			set 
			{
				_externalUtility = value;
			}
		}

		/// <summary>
		/// Stay Resident
		/// </summary>
		public string StayResident
		{
			get 
			{
				return _stayResident;
			}
			set 
			{
				_stayResident = value;
			}
		}

		/// <summary>
		/// Owner Copy Owner
		/// </summary>
		[XmlElement("BUILD_OWNER")]
		public string BuildOwner
		{
			// Stored under the field _ownerCopyOwner but exposed as BuildOwner; its XML element
			// is named BUILD_OWNER.
			get 
			{
				return _ownerCopyOwner;
			}
			set 
			{
				_ownerCopyOwner = value;
			}
		}

			/// <summary>
		/// PreCompile Options
		/// </summary>
		[XmlElement("PRECOMPILER_OPTIONS")]
		public string PreCompileOptions
		{
			get 
			{
				return _PreCompileOptions;
			}
			set 
			{
				_PreCompileOptions = value;
			}
		}
		/// <summary>
		/// Compile Options
		/// </summary>
		[XmlElement("COMPILER_OPTIONS")]
		public string CompileOptions
		{
			get 
			{
				return _CompileOptions;
			}
			set 
			{
				_CompileOptions = value;
			}
		}

		/// <summary>
		/// Pre Link Options
		/// </summary>
		[XmlElement("PRELINK_OPTIONS")]
		public string PreLinkOptions
		{
			get 
			{
				return _PreLinkOptions;
			}
			set 
			{
				_PreLinkOptions = value;
			}
		}
		/// <summary>
		/// Link Options
		/// </summary>
		[XmlElement("LINK_OPTIONS")]
		public string LinkOptions
		{
			get 
			{
				return _LinkOptions;
			}
			set 
			{
				_LinkOptions = value;
			}
		}
		/// <summary>
		/// Bind Options
		/// </summary>
		[XmlElement("BIND_OPTIONS")]
		public string BindOptions
		{
			get 
			{
				return _BindOptions;
			}
			set 
			{
				_BindOptions = value;
			}
		}
		/// <summary>
		/// Build Utility List
		/// </summary>
		public string BuildUtilityList
		{
			// Kept as a single string, not a collection, so any list format is left to the callers
			// that set and read it.
			get 
			{
				return _BuildUtilityList;
			}
			set 
			{
				_BuildUtilityList = value;
			}
		}
		/// <summary>
		/// Build Utility 
		/// </summary>
		[XmlElement("BUILD_UTILITY")]
		public string BuildUtility
		{
			get 
			{
				return _BuildUtility;
			}
			set 
			{
				_BuildUtility = value;
			}
		}
	}
}
