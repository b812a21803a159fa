// Stand-in for the host program's SDK (the Artech.* namespaces), which can't be had here: only the
// members that the template, the pattern's classes and the example call, holding what the host hands them.
namespace Artech.Genexus { }
namespace Artech.Helper { }
namespace Artech.Common.Diagnostics { }
namespace Artech.Packages.Patterns.Diagnostics { }

namespace Artech.Template.Base
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	public class Template
	{
		protected void Write( TextWriter writer, object text )
		{
			writer.Write( text );
		}
	}

	public interface ITemplateInterface
	{
		PropertyTable PropertiesObject { get; set; }
		void RenderCode( TextWriter writer );
	}

	public interface ITemplateInfoInterface
	{
	}

	public interface IMainTemplateInterface
	{
	}

	public class PropertySpec
	{
		public string Name;
		public Type Type;

		public PropertySpec( string name, Type type )
		{
			Name = name;
			Type = type;
		}
	}

	public class PropertyTable
	{
		public List<PropertySpec> Properties = new List<PropertySpec>();
		private Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public object this[ string name ]
		{
			get { return m_Values.GetValueOrDefault( name ); }
			set { m_Values[name] = value; }
		}
	}
}

namespace Artech.Architecture.Common.Objects
{
	using System.Collections.Generic;
	using System.Xml;

	public class KBModel
	{
		public List<KBObject> Objects = new List<KBObject>();
		public XmlDocument PatternSettings;
	}

	public class KBObject
	{
		public KBModel Model;
		public string Name;
	}

	public class KBObjectPart
	{
	}
}

namespace Artech.Genexus.Common.Objects
{
	using Artech.Architecture.Common.Objects;

	public class Transaction : KBObject
	{
		public string[] KeyAttributes;
	}

	public class Group : KBObject
	{
	}
}

namespace Artech.Genexus.Common
{
	public enum PartType
	{
		Rules
	}
}

namespace Artech.Packages.Patterns.Objects
{
	using System.Xml;
	using Artech.Architecture.Common.Objects;

	public class PatternInstance : KBObject
	{
		public KBObjectPart PatternPart;
	}

	public class PatternBasePart : KBObjectPart
	{
		private XmlDocument m_Document;

		public PatternBasePart( XmlDocument document )
		{
			m_Document = document;
		}

		public XmlDocument ToXmlDocument()
		{
			return m_Document;
		}
	}

	public class PatternInstanceElement
	{
		public string InternalPath;
	}
}
