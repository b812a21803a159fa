/*
 * Turns a pattern instance's XML and the KB's pattern settings into typed objects that a template
 * reads. PXOAVInstance.Load parses the Definition, Values and Classes elements and looks up the
 * named transactions and group in the model. GetElement wraps whichever instance node an element
 * path selects. GlobalOAVConfig keeps the settings in a static field, so FromXml must run before
 * Suffix or SystemAttribute is called on Config. GlobalOAV builds rule parameter text from a
 * transaction's keys.
 */
namespace PuntoExe.Patterns.PXOAV
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;
	using Artech.Architecture.Common.Objects;
	using Artech.Genexus.Common.Objects;
	using Artech.Packages.Patterns.Objects;

	public class DefinitionElement
	{
		public Transaction ParentTransaction;
		public Group SubtypeGroup;
		public string AttributesPrefix;
	}

	public class ValuesElement
	{
		public Transaction ParentTransaction;
	}

	public class InstanceElement
	{
		public XmlNode Node;
	}

	public class ProcedureElement : InstanceElement
	{
	}

	public class PXOAVInstance
	{
		/// <summary>
		/// Stays null when the instance has no Definition element, and DktOAVParameters checks for
		/// this.
		/// </summary>
		public DefinitionElement Definition;
		public ValuesElement Values = new ValuesElement();
		public List<string> Classes = new List<string>();
		private XmlDocument m_Document;

		/// <summary>
		/// Reads the instance's XML; Definition stays null where it has none, and the transactions
		/// and group are looked up by name in the instance's model.
		/// </summary>
		public static PXOAVInstance Load( PatternInstance instance )
		{
			PXOAVInstance oav = new PXOAVInstance();
			oav.m_Document = ((PatternBasePart)instance.PatternPart).ToXmlDocument();
			XmlElement xDefinition = (XmlElement)oav.m_Document.SelectSingleNode( "/Instance/Definition" );
			if( xDefinition != null )
			{
				oav.Definition = new DefinitionElement();
				// Find returns null when no object has this name, as happens in the test row whose
				// Transaction is 'Missing'.
				oav.Definition.ParentTransaction = Find<Transaction>( instance.Model, xDefinition.GetAttribute( "Transaction" ) );
				oav.Definition.SubtypeGroup = Find<Group>( instance.Model, xDefinition.GetAttribute( "SubtypeGroup" ) );
				oav.Definition.AttributesPrefix = xDefinition.GetAttribute( "AttributesPrefix" );
			}
			// A Values element is required: without one, xValues is null and the next line throws
			// NullReferenceException.
			XmlElement xValues = (XmlElement)oav.m_Document.SelectSingleNode( "/Instance/Values" );
			oav.Values.ParentTransaction = Find<Transaction>( instance.Model, xValues.GetAttribute( "Transaction" ) );
			// Class names are kept in document order, and duplicates are kept too.
			foreach( XmlElement xClass in oav.m_Document.SelectNodes( "/Instance/Classes/Class" ) )
				oav.Classes.Add( xClass.GetAttribute( "Name" ) );
			return oav;
		}

		/// <summary>
		/// The type filter means that a Group named like a Transaction never matches
		/// Find&lt;Transaction&gt;. The name comparison is exact and case-sensitive.
		/// </summary>
		private static T Find<T>( KBModel model, string name ) where T : KBObject
		{
			return model.Objects.OfType<T>().FirstOrDefault( obj => obj.Name == name );
		}

		/// <summary>
		/// The new() constraint lets the method build the typed element itself. Node is null when
		/// the path selects nothing.
		/// </summary>
		public T GetElement<T>( PatternInstanceElement element ) where T : InstanceElement, new()
		{
			T typed = new T();
			typed.Node = m_Document.SelectSingleNode( element.InternalPath );
			return typed;
		}
	}

	public class PXOAVSettings
	{
		private XmlDocument m_Document;

		public static PXOAVSettings Get( KBModel model )
		{
			PXOAVSettings settings = new PXOAVSettings();
			settings.m_Document = model.PatternSettings;
			return settings;
		}

		public XmlDocument ToXmlDocument()
		{
			return m_Document;
		}
	}

	public class GlobalOAVConfig
	{
		/// <summary>
		/// Shared process-wide, and replaced on each FromXml call. It stays null until the first
		/// call.
		/// </summary>
		public static GlobalOAVConfig Config;
		private XmlDocument m_Settings;

		public static void FromXml( PXOAVSettings settings )
		{
			Config = new GlobalOAVConfig();
			Config.m_Settings = settings.ToXmlDocument();
		}

		/// <summary>
		/// baseName followed by the suffix that Settings/Suffixes gives this name.
		/// </summary>
		public string Suffix( string name, string baseName )
		{
			// With Suffixes DefinitionId='Id', Suffix("DefinitionId", "Customer") gives
			// "CustomerId".
			return baseName + Setting( "Suffixes", name );
		}

		public string SystemAttribute( string name )
		{
			return Setting( "SystemAttributes", name );
		}

		private string Setting( string group, string name )
		{
			// A missing attribute yields an empty string from GetAttribute, whereas a missing
			// group element throws NullReferenceException.
			return ((XmlElement)m_Settings.SelectSingleNode( "/Settings/" + group )).GetAttribute( name );
		}
	}

	public class GlobalOAV
	{
		/// <summary>
		/// Each key attribute of the transaction as an in variable, in order: "in: &amp;A, in: &amp;B".
		/// </summary>
		public static string ParmInTrnKeysAsVariables( Transaction transaction )
		{
			// A transaction whose keys are CompanyId and CustomerId gives "in: &CompanyId, in:
			// &CustomerId". An empty key array gives an empty string.
			return string.Join( ", ", transaction.KeyAttributes.Select( key => "in: &" + key ) );
		}
	}

	public class DktOAVParameters
	{
		public bool HasDefinitionId;

		/// <summary>
		/// The id parameter is named from the definition, so it is asked for only where the instance
		/// has one.
		/// </summary>
		public DktOAVParameters( PXOAVInstance instance, XmlNode element )
		{
			// The comparison is exact, so DefinitionId='true' counts as false. The cast throws if
			// element is not an XmlElement.
			HasDefinitionId = instance.Definition != null && ((XmlElement)element).GetAttribute( "DefinitionId" ) == "True";
		}
	}
}

namespace PuntoExe.Patterns.PXOAV.Helpers
{
	using System.Collections.Generic;

	public class InstanceHelper
	{
		public static bool HasClasses( List<string> classes )
		{
			return classes.Count > 0;
		}
	}
}

namespace PuntoExe.Patterns.PXTools.Helper
{
	using System.Xml;

	public class GlobalConfigGeneral
	{
		/// <summary>
		/// Static, so every reader shares the last document passed to FromXml.
		/// </summary>
		public static XmlDocument Settings;

		public static void FromXml( XmlDocument settings )
		{
			Settings = settings;
		}
	}
}
