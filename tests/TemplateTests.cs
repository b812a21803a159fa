/*
 * Checks the template factory's name lookup, and renders the parm rule end to end through
 * Example.Program.Render against an inline KB. Each theory row varies only the Definition and
 * Classes elements and gives the parameter text expected before the fixed trailing
 * &OAVAttributeId.
 */
namespace Tests
{
	using System.IO;
	using System.Xml;
	using Artech.TemplateEngine;
	using Xunit;

	public class TemplateTests
	{
		[Fact]
		public void FactoryGivesTheTemplateForItsOwnNameOnly()
		{
			Assert.IsType<ValuesDeleteAttributeValuesProcedureRules>( TemplatesClassesFactory.GetTemplateInstance( "ValuesDeleteAttributeValuesProcedureRules" ) );
			// A name that is only a prefix of a known template gives null, not a near match.
			Assert.Null( TemplatesClassesFactory.GetTemplateInstance( "ValuesDeleteAttributeValuesProcedure" ) );
		}

		/// <summary>
		/// The first row's CustomerAttClass and CustomerAttId are the prefix Customer plus the Att,
		/// Class and Id suffixes from the settings. Without a Definition, the second row falls back
		/// to the OAVAttributeClass system attribute. The third row's unknown transaction adds no
		/// key variables.
		/// </summary>
		[Theory]
		[InlineData( "<Definition Transaction='Customer' AttributesPrefix='Customer' SubtypeGroup='CustomerSubtypes' /><Classes><Class Name='Person' /><Class Name='Company' /></Classes>", "in: &CompanyId, in: &CustomerId, in: &CustomerAttClass, in: &CustomerAttId, " )]
		[InlineData( "<Classes><Class Name='Person' /></Classes>", "in: &OAVAttributeClass, " )]
		[InlineData( "<Definition Transaction='Missing' AttributesPrefix='Customer' SubtypeGroup='CustomerSubtypes' />", "in: &CustomerAttId, " )]
		public void RendersTheParmRule( string definitionAndClasses, string parms )
		{
			XmlDocument kb = new XmlDocument();
			kb.LoadXml( "<KB><Transaction Name='Customer' Key='CompanyId,CustomerId' /><Transaction Name='CustomerValue' Key='CustomerValueId' /><Group Name='CustomerSubtypes' />"
				+ "<Settings><Suffixes DefinitionAttributes='Att' DefinitionId='Id' DefinitionClass='Class' /><SystemAttributes SystemObjectOAVAttributeClass='OAVAttributeClass' /></Settings>"
				+ "<Instance>" + definitionAndClasses + "<Values Transaction='CustomerValue' /><Procedure Name='DeleteAttributeValues' DefinitionId='True' /></Instance></KB>" );
			StringWriter writer = new StringWriter();
			Example.Program.Render( kb, writer );
			// The expected text uses \r\n line endings and ends with a blank line, so the rendered
			// output must match byte for byte.
			Assert.Equal( "<Part type=\"Rules\">\r\n\t<Source><![CDATA[parm(" + parms + "in: &OAVAttributeId);]]>\r\n\t</Source>\r\n</Part>\r\n\r\n", writer.ToString() );
		}
	}
}
