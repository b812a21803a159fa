/*
 * Reads a KB description from an XML file, turns its Transaction and Group elements into model
 * objects, and copies its Settings and Instance elements into separate documents. It looks up the
 * delete-attribute-values rules template by name, hands it the instance and the path of its
 * Procedure element, and writes the rendered output.
 */
namespace Example
{
	using System;
	using System.IO;
	using System.Xml;
	using Artech.Architecture.Common.Objects;
	using Artech.Genexus.Common.Objects;
	using Artech.Packages.Patterns.Objects;
	using Artech.Template.Base;
	using Artech.TemplateEngine;

	/// <summary>
	/// Does the host's part: builds the model from a KB file, hands the template its instance and
	/// element, and renders it on standard output.
	/// </summary>
	public class Program
	{
		public static void Main( string[] args )
		{
			XmlDocument kb = new XmlDocument();
			kb.Load( args[0] );
			Render( kb, Console.Out );
		}

		public static void Render( XmlDocument kb, TextWriter writer )
		{
			KBModel model = new KBModel();
			// The Key attribute is split on commas, so Key='CompanyId,CustomerId' gives the two
			// key attributes CompanyId and CustomerId, in that order.
			foreach( XmlElement xTransaction in kb.SelectNodes( "/KB/Transaction" ) )
				model.Objects.Add( new Transaction { Model = model, Name = xTransaction.GetAttribute( "Name" ), KeyAttributes = xTransaction.GetAttribute( "Key" ).Split( ',' ) } );
			foreach( XmlElement xGroup in kb.SelectNodes( "/KB/Group" ) )
				model.Objects.Add( new Group { Model = model, Name = xGroup.GetAttribute( "Name" ) } );
			// Each copy becomes a standalone document, so later XPath queries start at /Settings
			// or /Instance rather than /KB.
			model.PatternSettings = Document( kb.SelectSingleNode( "/KB/Settings" ) );
			PatternInstance instance = new PatternInstance { Model = model, PatternPart = new PatternBasePart( Document( kb.SelectSingleNode( "/KB/Instance" ) ) ) };

			ITemplateInterface template = (ITemplateInterface)TemplatesClassesFactory.GetTemplateInstance( "ValuesDeleteAttributeValuesProcedureRules" );
			template.PropertiesObject["Instance"] = instance;
			// PXOAVInstance.GetElement resolves this path against the instance document.
			template.PropertiesObject["Element"] = new PatternInstanceElement { InternalPath = "/Instance/Procedure" };
			template.RenderCode( writer );
		}

		private static XmlDocument Document( XmlNode node )
		{
			XmlDocument document = new XmlDocument();
			// ImportNode makes a deep copy owned by the new document, because a node from kb
			// cannot be appended to another document directly.
			document.AppendChild( document.ImportNode( node, true ) );
			return document;
		}
	}
}
